namespace Shared.Scanners.Scandit.Services
{
    /// <summary>
    /// Messages of the camera scanner, registered in DependencyService.
    /// </summary>
    public interface IMessageService
    {
    }
}
