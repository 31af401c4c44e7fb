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
    /// Order data from the service; null when the service cannot be reached.
    /// </summary>
    public class WebApiOrder : WebApiClient
    {
        public WebApiOrder(Settings settings) : base(30000, -1)
        {
        }

        public async Task<OrderParameterResponseRev> Parameters(User user, List<Customer> customers, List<Type> types)
        {
            var result = await Post<OrderParameterResponseRev>(url + "/Order/Parameters", new OrderParameterRequest { User = user, Customers = customers, OrderTypes = types });
            return result.Value;
        }

        public async Task<CustomerResponseRev> Customers(User user)
        {
            var result = await Post<CustomerResponseRev>(url + "/Order/Customers", new CustomerRequest { User = user });
            return result.Value;
        }

        public async Task<OrderTypeResponseRev> Types(User user, List<Customer> customers)
        {
            var result = await Post<OrderTypeResponseRev>(url + "/Order/Types", new OrderTypeRequest { User = user, Customers = customers });
            return result.Value;
        }

        public async Task<OrderMetaResponse> Meta(User user, List<Customer> customers, List<Type> types)
        {
            var result = await Post<OrderMetaResponse>(url + "/Order/Meta", new OrderMetaRequest { User = user, Customers = customers, OrderTypes = types });
            return result.Value;
        }
    }
}
