/*
 * Implements the member-less IMessageService interface with an empty class.
 */
namespace Shared.Scanners.Scandit.Services
{
    public class MessageService : IMessageService
    {
    }
}
