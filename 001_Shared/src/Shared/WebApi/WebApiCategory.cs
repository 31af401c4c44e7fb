/*
 * Gets an order's item categories from the service or, when Settings.Instance.IsOffline is set,
 * from the downloaded "Category" procedure; it also asks the service to delete a category. Both
 * online calls build their request in one helper, which sends the user with the order's key,
 * customers and types. The offline path sends only the deepest category's ID, as @parent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;
using IxvoNix.DTO.Responses.Base;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.Setup.Config;
using Shared.WebApi.Base;
using Shared.WebApi.Objects;
using Shared.WebApi.Offline.DB;

namespace Shared.WebApi
{
    /// <summary>
    /// The supplier's item categories for an order (from the downloaded procedure while offline);
    /// null when the service cannot be reached.
    /// </summary>
    public class WebApiCategory : WebApiClient
    {
        public WebApiCategory(Settings settings) : base(30000, -1)
        {
        }

        /// <summary>
        /// The categories under the path (the top ones for an empty path).
        /// </summary>
        public async Task<CategoryResponseRev> Get(User user, Order order, List<Category> path)
        {
            if (Settings.Instance.IsOffline)
            {
                // Only the last category of the path reaches the procedure: for a path A > B,
                // @parent is B's ID, and an empty path passes an empty string.
                var results = OfflineCall.Run("Category", user, new ClientOfflineProperty("@parent", path.LastOrDefault()?.ID ?? ""));
                return results == null ? null : new CategoryResponseRev
                {
                    Status = Status.Success,
                    CategorySet = results.Rows<CategorySet>("browseparameters").Single(),
                    Categories = results.Rows<Category>("categories")
                };
            }

            var result = await Post<CategoryResponseRev>(url + "/Category", request(user, order, path));
            return result.Value;
        }

        public async Task<bool> Delete(User user, Order order, Category category)
        {
            var result = await Post<Response>(url + "/Category/Delete", request(user, order, new List<Category> { category }));
            // A missing reply counts as failure; any status other than Error counts as success.
            return result.Value != null && result.Value.Status != Status.Error;
        }

        private static CategoryRequest request(User user, Order order, List<Category> categories)
        {
            return new CategoryRequest { User = user, ActiveOrderKey = order.Key, Customers = order.Customers, OrderTypes = order.Types, Categories = categories };
        }
    }
}
