/*
 * A reply carrying browsable items; BrowsableItems stays null unless the reply sets it.
 */
using IxvoNix.DTO.Responses.Base;
using Shared.WebApi.Objects;

namespace IxvoNix.DTO.Responses
{
    public class ItemBrowseResponse : Response
    {
        public BrowsableItems BrowsableItems { get; set; }
    }
}
