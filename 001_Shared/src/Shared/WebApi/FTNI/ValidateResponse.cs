/*
 * Holds the service's answer to a validation check as the IsActive flag.
 */
namespace Shared.WebApi.FTNI
{
    public class ValidateResponse
    {
        public bool IsActive { get; set; }
    }
}
