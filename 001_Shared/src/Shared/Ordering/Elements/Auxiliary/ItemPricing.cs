namespace Shared.Ordering.Elements.Auxiliary
{
    /// <summary>
    /// An item's extended SRP, cost and savings.
    /// </summary>
    public class ItemPricing
    {
        public float SRP { get; set; }
        public float Cost { get; set; }
        public float Savings { get; set; }
    }
}
