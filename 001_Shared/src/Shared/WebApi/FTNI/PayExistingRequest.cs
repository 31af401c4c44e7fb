/*
 * Asks to pay the selected invoices a given amount on a date, from one customer's saved bank
 * account.
 */
using System;
using System.Collections.Generic;

namespace Shared.WebApi.FTNI
{
    public class PayExistingRequest
    {
        public long EPayCustomerId { get; set; }
        public long EPayBankId { get; set; }
        public DateTime PayDate { get; set; }
        public decimal Amount { get; set; }
        public List<Invoice> SelectedInvoices { get; set; }
    }
}
