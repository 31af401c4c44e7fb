using System.Collections.Generic;
using IxvoNix.DTO.Responses.Base;
using Shared.Ordering.Auxiliary;

namespace IxvoNix.DTO.Responses
{
    /// <summary>
    /// The instructions (meta fields) of the order's customers and types.
    /// </summary>
    public class OrderMetaResponse : Response
    {
        public List<Instruction> Instructions { get; set; } = new List<Instruction>();
    }
}
