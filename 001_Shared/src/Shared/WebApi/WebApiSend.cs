using System.Threading.Tasks;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;
using IxvoNix.DTO.Responses.Base;
using Shared.Ordering.Headers;
using Shared.Setup.Config;
using Shared.WebApi.Base;
using Shared.WebApi.Objects;

namespace Shared.WebApi
{
    /// <summary>
    /// Sends orders and stored records to the service. A reply that never came reads as a failure
    /// (Status 0, no alerts).
    /// </summary>
    public class WebApiSend : WebApiClient
    {
        public WebApiSend() : base(60000, -1)
        {
        }

        public Task<SendResponse> Batch(User user, Order order)
        {
            return send("/Send/Batch", user, order);
        }

        public Task<SendResponse> CheckOrder(User user, Order order)
        {
            return send("/Send/Check", user, order);
        }

        public Task<SendResponse> Finish(User user, Order order)
        {
            return send("/Send/Finish", user, order);
        }

        /// <summary>
        /// Posts one record of a kind (Order, Item, AR, Payment, Favorite); true once the service
        /// has stored it.
        /// </summary>
        public async Task<bool> Sync(User user, string kind, string parentKey, object package)
        {
            var result = await Post<Response>(url + "/Sync/" + kind, new SyncRequest { User = user, ParentKey = parentKey, Package = package });
            return result.Value?.Status == Status.Success;
        }

        private async Task<SendResponse> send(string route, User user, Order order)
        {
            var result = await Post<SendResponse>(url + route, new SendRequest { User = user, Order = new OrderPackage(order) });
            return result.Value ?? new SendResponse();
        }
    }
}
