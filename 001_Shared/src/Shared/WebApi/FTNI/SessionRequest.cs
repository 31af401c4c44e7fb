/*
 * Carries the user's name, password and device ID to open a session.
 */
namespace Shared.WebApi.FTNI
{
    public class SessionRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string DeviceId { get; set; }
    }
}
