using Shared.Setup.Config;

namespace IxvoNix.DTO.Requests
{
    /// <summary>
    /// Asks for the customers the user may order for.
    /// </summary>
    public class CustomerRequest
    {
        public User User { get; set; }
    }
}
