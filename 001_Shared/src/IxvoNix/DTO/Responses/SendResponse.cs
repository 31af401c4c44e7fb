using System.Collections.Generic;
using IxvoNix.DTO.Responses.Base;
using Shared.Ordering.Auxiliary;

namespace IxvoNix.DTO.Responses
{
    /// <summary>
    /// The service's answer to a batch, a check (its Alerts) or a finish (its ConfirmationNumber).
    /// </summary>
    public class SendResponse : Response
    {
        public string ConfirmationNumber { get; set; }
        public List<Alert> Alerts { get; set; } = new List<Alert>();
    }
}
