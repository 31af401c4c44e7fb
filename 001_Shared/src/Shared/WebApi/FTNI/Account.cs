namespace Shared.WebApi.FTNI
{
    /// <summary>
    /// A customer's saved bank account; the payment sends EPayBankId as a number.
    /// </summary>
    public class Account
    {
        public string EPayBankId { get; set; }
        public string BankName { get; set; }
        public string AccountMask { get; set; }
        public string ABANumber { get; set; }
    }
}
