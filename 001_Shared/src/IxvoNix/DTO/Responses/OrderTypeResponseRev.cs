/*
 * A reply listing order types as prompt items; Types starts as an empty list.
 */
using System.Collections.Generic;
using IxvoNix.DTO.Responses.Base;
using Shared.WebApi.Objects;

namespace IxvoNix.DTO.Responses
{
    public class OrderTypeResponseRev : Response
    {
        public List<TypePromptItem> Types { get; set; } = new List<TypePromptItem>();
    }
}
