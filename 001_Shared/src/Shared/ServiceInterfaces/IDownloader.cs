namespace Shared.ServiceInterfaces
{
    /// <summary>
    /// Platform service that downloads a url to a file; it throws when the download fails.
    /// </summary>
    public interface IDownloader
    {
        void Download(string url, string filePath);
    }
}
