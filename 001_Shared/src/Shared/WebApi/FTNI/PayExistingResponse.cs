namespace Shared.WebApi.FTNI
{
    /// <summary>
    /// StatusFlag is "Approved" for a payment made; otherwise Message says why not.
    /// </summary>
    public class PayExistingResponse
    {
        public string StatusFlag { get; set; }
        public string Message { get; set; }
        public decimal Amount { get; set; }
    }
}
