/*
 * Asks the service which print formats apply to a user's customers and order types, with one post
 * to the Print/Formats route, and returns the service's response.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;
using Shared.Ordering.Auxiliary;
using Shared.Setup.Config;
using Shared.WebApi.Base;
using Type = Shared.Ordering.Auxiliary.Type;

namespace Shared.WebApi
{
    /// <summary>
    /// The print formats from the service; null when the service cannot be reached.
    /// </summary>
    public class WebApiPrint : WebApiClient
    {
        public WebApiPrint() : base(30000, -1)
        {
        }

        /// <summary>
        /// Through the alias above, types are the ordering Type, not System.Type; they go out as
        /// the request's OrderTypes.
        /// </summary>
        public async Task<PrintResponse> Formats(User user, List<Customer> customers, List<Type> types)
        {
            var result = await Post<PrintResponse>(url + "/Print/Formats", new PrintRequest { User = user, Customers = customers, OrderTypes = types });
            return result.Value;
        }
    }
}
