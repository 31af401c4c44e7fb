using System.Threading.Tasks;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses.Base;
using Shared.Data;
using Shared.Setup.Config;
using Shared.WebApi.Base;

namespace Shared.WebApi
{
    /// <summary>
    /// Submits an order's button and scan counts; the reply is not needed.
    /// </summary>
    public class WebApiStats : WebApiClient
    {
        public WebApiStats() : base(30000, -1)
        {
        }

        public async Task Submit(User user, Stats stats)
        {
            await Post<Response>(url + "/Stats", new StatsRequest { User = user, Stats = stats });
        }
    }
}
