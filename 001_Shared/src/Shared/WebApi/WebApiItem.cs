using System.Threading.Tasks;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.Setup.Config;
using Shared.WebApi.Base;
using Shared.WebApi.Objects;

namespace Shared.WebApi
{
    /// <summary>
    /// Items from the service for an order's customers and types; null when the service cannot
    /// be reached.
    /// </summary>
    public class WebApiItem : WebApiClient
    {
        public WebApiItem(Settings settings) : base(30000, -1)
        {
        }

        public async Task<ItemBrowseResponse> Browse(User user, Order order, BrowseRequestParameters parameters)
        {
            var result = await Post<ItemBrowseResponse>(url + "/Item/Browse", new ItemBrowseRequest
            {
                User = user,
                ActiveOrderKey = order.Key,
                Customers = order.Customers,
                OrderTypes = order.Types,
                Parameters = parameters
            });
            return result.Value;
        }

        public async Task<ItemSearchResponseRev> Search(User user, Order order, Filter filter, string value = "")
        {
            var result = await Post<ItemSearchResponseRev>(url + "/Item/Search", new ItemSearchRequest
            {
                User = user,
                ActiveOrderKey = order.Key,
                Customers = order.Customers,
                OrderTypes = order.Types,
                Filter = filter,
                Value = value
            });
            return result.Value;
        }
    }
}
