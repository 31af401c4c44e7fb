namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// A customer an order is for. Customers are matched on Number.
    /// </summary>
    public class Customer
    {
        public string Number { get; set; }
        public string Name { get; set; }
    }
}
