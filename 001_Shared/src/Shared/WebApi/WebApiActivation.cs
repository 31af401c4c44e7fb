using System.Threading.Tasks;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;
using Shared.Setup;
using Shared.WebApi.Base;

namespace Shared.WebApi
{
    /// <summary>
    /// Activates the device; null when the service cannot be reached.
    /// </summary>
    public class WebApiActivation : WebApiClient
    {
        public WebApiActivation(Settings settings) : base(30000, -1)
        {
        }

        public async Task<ActivateResponseRev> Activate(ActivateRequest request)
        {
            var result = await Post<ActivateResponseRev>(url + "/Activation/Activate", request);
            return result.Value;
        }
    }
}
