using System.Collections.Generic;
using IxvoNix.DTO.Responses.Base;
using Shared.Helpers.Printing;

namespace IxvoNix.DTO.Responses
{
    /// <summary>
    /// The label and receipt formats the order's customers and types may print with.
    /// </summary>
    public class PrintResponse : Response
    {
        public List<LabelFormat> LabelFormats { get; set; } = new List<LabelFormat>();
        public List<ReceiptFormat> ReceiptFormats { get; set; } = new List<ReceiptFormat>();
    }
}
