/*
 * A reply of item details; the list starts empty, so a reply without it gives an empty list, not
 * null.
 */
using System.Collections.Generic;
using IxvoNix.DTO.Responses.Base;
using Shared.Ordering.Elements.Auxiliary;

namespace IxvoNix.DTO.Responses
{
    public class ItemDetailResponseRev : Response
    {
        public List<ItemDetail> ItemDetails { get; set; } = new List<ItemDetail>();
    }
}
