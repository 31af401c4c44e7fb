/*
 * Fetches what an order is set up from: customers, order types, order parameters, header
 * instructions and a customer's AR detail. These come from the service, or from the matching
 * downloaded procedure when Settings.Instance.IsOffline is set. Offline, each procedure gets at
 * most one value: the first order type for parameters and instructions, the first customer for AR
 * detail, and nothing for customers and types. Online, the requests carry the user and, apart from
 * Customers, the full lists given. Every method returns null when the reply or the procedure
 * result is missing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;
using IxvoNix.DTO.Responses.Base;
using Shared.Dashboard;
using Shared.Ordering.Auxiliary;
using Shared.Setup;
using Shared.Setup.Config;
using Shared.WebApi.Base;
using Shared.WebApi.Objects;
using Shared.WebApi.Offline.DB;
using Type = Shared.Ordering.Auxiliary.Type;

namespace Shared.WebApi
{
    /// <summary>
    /// Order data from the service (customers, types, parameters, instructions and an AR record's
    /// details from the downloaded procedures while offline); null when the service cannot be
    /// reached.
    /// </summary>
    public class WebApiOrder : WebApiClient
    {
        public WebApiOrder(Settings settings) : base(30000, -1)
        {
        }

        public async Task<OrderParameterResponseRev> Parameters(User user, List<Customer> customers, List<Type> types)
        {
            if (Settings.Instance.IsOffline)
            {
                // Only the first type's value reaches the procedure, null when types is empty;
                // customers are not passed offline.
                var results = OfflineCall.Run("Order/Parameters", user, new ClientOfflineProperty("@ordertype", types.FirstOrDefault()?.Value));
                return results == null ? null : new OrderParameterResponseRev
                {
                    Status = Status.Success,
                    Parameters = results.Rows<Parameter>("orderparameters"),
                    Shortcuts = results.Rows<Shortcut>("shortcuts"),
                    Totals = results.Rows<Total>("totals"),
                    DashboardItems = results.Rows("dashboarditems").Select(x => new DashboardItem(x)).ToList()
                };
            }

            var result = await Post<OrderParameterResponseRev>(url + "/Order/Parameters", new OrderParameterRequest { User = user, Customers = customers, OrderTypes = types });
            return result.Value;
        }

        public async Task<CustomerResponseRev> Customers(User user)
        {
            if (Settings.Instance.IsOffline)
            {
                var results = OfflineCall.Run("Order/Customers", user);
                return results == null ? null : new CustomerResponseRev
                {
                    Status = Status.Success,
                    Customers = results.Rows<Customer>("customers"),
                    Parameters = new ItemBrowseParameters { Collection = results.Rows("listparameters").Select(x => new ItemBrowseParameter(x)).ToList() },
                    Filters = new ItemBrowseFilters { Collection = results.Rows("filters").Select(x => new ItemBrowseFilter(x)).ToList() },
                    Sorts = new ItemBrowseSorts { Collection = results.Rows<ItemBrowseSort>("sorts") }
                };
            }

            var result = await Post<CustomerResponseRev>(url + "/Order/Customers", new CustomerRequest { User = user });
            return result.Value;
        }

        public async Task<OrderTypeResponseRev> Types(User user, List<Customer> customers)
        {
            if (Settings.Instance.IsOffline)
            {
                var results = OfflineCall.Run("Order/Types", user);
                // Each ordertypes row becomes a Type wrapped in a TypePromptItem, the element type
                // the reply's Types list holds.
                return results == null ? null : new OrderTypeResponseRev { Status = Status.Success, Types = results.Rows<Type>("ordertypes").Select(x => new TypePromptItem { Type = x }).ToList() };
            }

            var result = await Post<OrderTypeResponseRev>(url + "/Order/Types", new OrderTypeRequest { User = user, Customers = customers });
            return result.Value;
        }

        public async Task<OrderMetaResponse> Meta(User user, List<Customer> customers, List<Type> types)
        {
            if (Settings.Instance.IsOffline)
            {
                var results = OfflineCall.Run("Order/Meta", user, new ClientOfflineProperty("@ordertype", types.FirstOrDefault()?.Value));
                // Instructions are chosen by the first order type alone, so offline two customers
                // with the same type get the same header fields.
                return results == null ? null : new OrderMetaResponse { Status = Status.Success, Instructions = results.Rows<Instruction>("instructions") };
            }

            var result = await Post<OrderMetaResponse>(url + "/Order/Meta", new OrderMetaRequest { User = user, Customers = customers, OrderTypes = types });
            return result.Value;
        }

        public async Task<ARDetailResponse> Detail(User user, List<Customer> customers, List<Type> types)
        {
            if (Settings.Instance.IsOffline)
            {
                // Offline, AR detail covers only the first customer and ignores types. Rows of
                // customers become ARHeader and rows of invoices become ARInvoice, each through
                // its own constructor.
                var results = OfflineCall.Run("AR/Detail", user, new ClientOfflineProperty("@customer", customers.FirstOrDefault()?.Number));
                return results == null ? null : new ARDetailResponse
                {
                    Status = Status.Success,
                    Headers = results.Rows("customers").Select(x => new ARHeader(x)).ToList(),
                    Invoices = results.Rows("invoices").Select(x => new ARInvoice(x)).ToList()
                };
            }

            var result = await Post<ARDetailResponse>(url + "/AR/Detail", new ARDetailRequest { User = user, Customers = customers, OrderTypes = types });
            return result.Value;
        }
    }
}
