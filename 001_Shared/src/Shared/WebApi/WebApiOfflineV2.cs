using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoNix.DTO.Responses;
using IxvoNix.DTO.Responses.Base;
using Shared.Setup.Config;
using Shared.WebApi.Base;
using Shared.WebApi.Offline.Assets;

namespace Shared.WebApi
{
    /// <summary>
    /// The offline data service: the request to build the user's data on the service, and, at the
    /// offline url the configuration names, the time it was built and the sets to download.
    /// </summary>
    public class WebApiOfflineV2 : WebApiClient
    {
        public WebApiOfflineV2() : base(30000, -1)
        {
        }

        /// <summary>
        /// Null when no data was built or the service cannot be reached.
        /// </summary>
        public async Task<DateTime?> GetOfflineDataDateTime(User user, string offlineUrl)
        {
            var result = await Post<OfflineDateTimeResponse>(offlineUrl + "/DateTime", new { User = user });
            return result.Value?.DataDateTime;
        }

        public Task RequestOfflineData(User user, List<string> customers)
        {
            return Post<Response>(url + "/Offline/Request", new { User = user, Customers = customers });
        }

        /// <summary>
        /// Null when the service cannot be reached or has no data for the user.
        /// </summary>
        public async Task<List<OfflineAssetSet>> GetOfflineAssetSets(User user, string offlineUrl)
        {
            var result = await Post<OfflineAssetResponse>(offlineUrl + "/Assets", new { User = user });
            return result.Value?.Status == Status.Success ? result.Value.Sets : null;
        }

        public Task ReportOfflineCallLogs(User user, List<string> lines)
        {
            return Post<Response>(url + "/Offline/Log", new { User = user, Lines = lines });
        }
    }
}
