using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;
using Shared.Ordering.Auxiliary;
using Shared.Setup;
using Shared.Setup.Config;
using Shared.WebApi.Base;
using Type = Shared.Ordering.Auxiliary.Type;

namespace Shared.WebApi
{
    /// <summary>
    /// AR details from the service; null when the service cannot be reached.
    /// </summary>
    public class WebApiAR : WebApiClient
    {
        public WebApiAR(Settings settings) : base(30000, -1)
        {
        }

        public async Task<ARDetailResponse> Detail(User user, List<Customer> customers, List<Type> types)
        {
            var result = await Post<ARDetailResponse>(url + "/AR/Detail", new ARDetailRequest { User = user, Customers = customers, OrderTypes = types });
            return result.Value;
        }
    }
}
