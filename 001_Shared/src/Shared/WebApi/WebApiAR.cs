using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;
using IxvoNix.DTO.Responses.Base;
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
    /// AR details from the service (from the downloaded procedure while offline); null when the
    /// service cannot be reached.
    /// </summary>
    public class WebApiAR : WebApiClient
    {
        public WebApiAR(Settings settings) : base(30000, -1)
        {
        }

        public async Task<ARDetailResponse> Detail(User user, List<Customer> customers, List<Type> types)
        {
            if (Settings.Instance.IsOffline)
            {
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
