using Shared.Setup.Config;
using Shared.WebApi.Objects;

namespace IxvoNix.DTO.Requests
{
    /// <summary>
    /// An order for the service to batch, check or finish.
    /// </summary>
    public class SendRequest
    {
        public User User { get; set; }
        public OrderPackage Order { get; set; }
    }
}
