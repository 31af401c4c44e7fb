using System.Threading.Tasks;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;
using Shared.Setup;
using Shared.Setup.Config;
using Shared.WebApi.Base;

namespace Shared.WebApi
{
    /// <summary>
    /// Asks the service for the device's status; null when the service cannot be reached.
    /// </summary>
    public class WebApiPing : WebApiClient
    {
        public WebApiPing(Settings settings) : base(10000, -1)
        {
        }

        public async Task<StatusResponse> CheckStatus(User user)
        {
            var result = await Post<StatusResponse>(url + "/Ping/Status", new StatusRequest { User = user });
            return result.Value;
        }
    }
}
