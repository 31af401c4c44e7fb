namespace Shared.Customization
{
    /// <summary>
    /// A deployment's replacement for a step of the app, handed out by ICustomizer.
    /// </summary>
    public interface ICustomPreOfflineDownload
    {
    }
}
