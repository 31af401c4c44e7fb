/*
 * Invoice lookup result, where each entry in Results wraps its own list of invoices.
 */
using System.Collections.Generic;

namespace Shared.WebApi.FTNI
{
    public class InvoiceResponse
    {
        public List<InvoiceResult> Results { get; set; }
    }

    public class InvoiceResult
    {
        public List<Invoice> Invoices { get; set; }
    }
}
