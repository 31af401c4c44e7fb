/*
 * An invoice as exchanged with the payment service: its open balance, the amount to pay on it, its
 * dates, a status flag and reason texts.
 */
using System;

namespace Shared.WebApi.FTNI
{
    public class Invoice
    {
        public string InvoiceNumber { get; set; }
        public decimal OpenAmount { get; set; }
        public decimal PaymentAmount { get; set; }
        public DateTime InvoiceDate { get; set; }
        public DateTime DueDate { get; set; }
        public string StatusFlag { get; set; }
        public string Reason { get; set; }
        public string OtherReason { get; set; }
    }
}
