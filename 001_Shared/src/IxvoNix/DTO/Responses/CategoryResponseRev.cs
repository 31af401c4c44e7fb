/*
 * A reply with a category set and its categories; Categories starts empty, so a reply without it
 * gives an empty list.
 */
using System.Collections.Generic;
using IxvoNix.DTO.Responses.Base;
using Shared.Ordering.Auxiliary;

namespace IxvoNix.DTO.Responses
{
    public class CategoryResponseRev : Response
    {
        public CategorySet CategorySet { get; set; }
        public List<Category> Categories { get; set; } = new List<Category>();
    }
}
