namespace Shared.WebApi.FTNI
{
    /// <summary>
    /// The payment service's customer; CustomerId is the supplier's customer number.
    /// </summary>
    public class EPayCustomer
    {
        public string CustomerId { get; set; }
        public long EPayCustomerId { get; set; }
    }
}
