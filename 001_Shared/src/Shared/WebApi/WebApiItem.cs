/*
 * Browses, looks up and searches items. Each method chooses at call time between the service and a
 * downloaded offline procedure according to Settings.Instance.IsOffline. Online, every request
 * carries the user and the order's key, customers and types. Offline, the private offline helper
 * appends the first customer's number and the first type's value to the call's own parameters, and
 * the procedure's named tables are read back into the same response types the service returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;
using IxvoNix.DTO.Responses.Base;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.Setup.Config;
using Shared.WebApi.Base;
using Shared.WebApi.Objects;
using Shared.WebApi.Offline.DB;

namespace Shared.WebApi
{
    /// <summary>
    /// Items from the service for an order's customers and types (from the downloaded procedures
    /// while offline); null when the service cannot be reached.
    /// </summary>
    public class WebApiItem : WebApiClient
    {
        /// <summary>
        /// The lookup's timeout in milliseconds; 0 leaves the client's own.
        /// </summary>
        public int lookupTimeoutOverride;

        public WebApiItem(Settings settings) : base(30000, -1)
        {
        }

        public async Task<ItemBrowseResponse> Browse(User user, Order order, BrowseRequestParameters parameters)
        {
            if (Settings.Instance.IsOffline)
            {
                // Keywords are joined with commas, so ["red","large"] becomes "red,large". Text is
                // trimmed, and a null Text becomes an empty string.
                var results = offline("Item/Browse", user, order, new ClientOfflineProperty("@keywords", string.Join(",", parameters.Keywords)), new ClientOfflineProperty("@text", parameters.Text?.Trim() ?? ""));
                return results == null ? null : new ItemBrowseResponse
                {
                    Status = Status.Success,
                    BrowsableItems = new BrowsableItems
                    {
                        Items = results.Rows<ItemDetail>("items"),
                        Parameters = new ItemBrowseParameters { Collection = results.Rows("browseparameters").Select(x => new ItemBrowseParameter(x)).ToList() },
                        Filters = new ItemBrowseFilters { Collection = results.Rows("browsefilters").Select(x => new ItemBrowseFilter(x)).ToList() },
                        Sorts = new ItemBrowseSorts { Collection = results.Rows<ItemBrowseSort>("browsesorts") }
                    }
                };
            }

            // Online, the parameters object is sent as given; only the offline path reads Keywords
            // and Text from it.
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

        /// <summary>
        /// The details of the item whose number, UPC or search key is the item's number;
        /// milliseconds tells the service how long the item waited for it.
        /// </summary>
        public async Task<ItemDetailResponseRev> Lookup(User user, Order order, Item item, double milliseconds)
        {
            // The timeout is set on the client itself, so it stays in force for this instance's
            // later calls too, and it is set even when the offline branch below answers without
            // the client.
            if (lookupTimeoutOverride > 0)
                client.Timeout = TimeSpan.FromMilliseconds(lookupTimeoutOverride);

            if (Settings.Instance.IsOffline)
            {
                // Offline, the item's number is passed as @value and the reply is built from the
                // procedure's items table; milliseconds is not used on this path.
                var items = offlineItems("Item/Detail", user, order, new ClientOfflineProperty("@value", item.Number));
                return items == null ? null : new ItemDetailResponseRev { Status = Status.Success, ItemDetails = items };
            }

            var result = await Post<ItemDetailResponseRev>(url + "/Item/Detail", new ItemDetailRequest
            {
                User = user,
                ActiveOrderKey = order.Key,
                Customers = order.Customers,
                OrderTypes = order.Types,
                Value = item.Number,
                Params = new LookupParameters { Millis = (int)milliseconds }
            });
            return result.Value;
        }

        public async Task<ItemSearchResponseRev> Search(User user, Order order, Filter filter, string value = "")
        {
            if (Settings.Instance.IsOffline)
            {
                // Category IDs are joined and wrapped in commas, so IDs 5 and 12 give ",5,12,". A
                // null filter or an empty category list gives an empty string.
                string categories = filter?.Categories.Count > 0 ? "," + string.Join(",", filter.Categories.Select(x => x.ID)) + "," : "";
                var results = offline("Item/Search", user, order, new ClientOfflineProperty("@categories", categories), new ClientOfflineProperty("@value", value));
                return results == null ? null : new ItemSearchResponseRev
                {
                    Status = Status.Success,
                    ItemDetails = results.Rows<ItemDetail>("items"),
                    ItemSetDisplay = results.Rows("categories").Select(x => new ItemSetDisplay(x)).FirstOrDefault()
                };
            }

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

        /// <summary>
        /// The items the call's procedure selects for the order's customer and type.
        /// </summary>
        private static List<ItemDetail> offlineItems(string call, User user, Order order, params ClientOfflineProperty[] values)
        {
            // A null result from the procedure stays null rather than becoming an empty list, so
            // callers can tell a failed run from no items.
            return offline(call, user, order, values)?.Rows<ItemDetail>("items");
        }

        private static List<SQLiteResult> offline(string call, User user, Order order, params ClientOfflineProperty[] values)
        {
            // The order's values go after the caller's. A missing customer or type gives a null
            // value, not an empty string.
            return OfflineCall.Run(call, user, values.Concat(new[]
            {
                new ClientOfflineProperty("@customer", order.Customers.FirstOrDefault()?.Number),
                new ClientOfflineProperty("@ordertype", order.Types.FirstOrDefault()?.Value)
            }).ToArray());
        }
    }
}
