/*
 * Carries the encrypted session token returned when a session opens.
 */
namespace Shared.WebApi.FTNI
{
    public class SessionResponse
    {
        public string EncryptedToken { get; set; }
    }
}
