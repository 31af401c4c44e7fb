using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoNix.DTO.Responses.Base;
using Shared.Setup.Config;
using Shared.WebApi.Base;

namespace Shared.WebApi
{
    /// <summary>
    /// The offline data service.
    /// </summary>
    public class WebApiOfflineV2 : WebApiClient
    {
        public WebApiOfflineV2() : base(30000, -1)
        {
        }

        public Task ReportOfflineCallLogs(User user, List<string> lines)
        {
            return Post<Response>(url + "/Offline/Log", new { User = user, Lines = lines });
        }
    }
}
