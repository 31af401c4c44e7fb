/*
 * A request body that holds only the User, for the status call.
 */
using Shared.Setup.Config;

namespace IxvoNix.DTO.Requests
{
    public class StatusRequest
    {
        public User User { get; set; }
    }
}
