using System.Collections.Generic;
using IxvoNix.DTO.Responses.Base;
using Shared.WebApi.Objects;

namespace IxvoNix.DTO.Responses
{
    /// <summary>
    /// An AR record's details as field/value pairs, and its customer's open invoices.
    /// </summary>
    public class ARDetailResponse : Response
    {
        public List<ARHeader> Headers { get; set; }
        public List<ARInvoice> Invoices { get; set; }
    }
}
