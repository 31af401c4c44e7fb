/*
 * A search reply: how to display the item set, plus item details, which start as an empty list
 * when the reply omits them.
 */
using System.Collections.Generic;
using IxvoNix.DTO.Responses.Base;
using Shared.Ordering.Elements.Auxiliary;
using Shared.WebApi.Objects;

namespace IxvoNix.DTO.Responses
{
    public class ItemSearchResponseRev : Response
    {
        public ItemSetDisplay ItemSetDisplay { get; set; }
        public List<ItemDetail> ItemDetails { get; set; } = new List<ItemDetail>();
    }
}
