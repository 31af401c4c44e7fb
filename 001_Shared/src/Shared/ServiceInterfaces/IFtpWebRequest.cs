namespace Shared.ServiceInterfaces
{
    /// <summary>
    /// Platform service that uploads a file to an FTP url.
    /// </summary>
    public interface IFtpWebRequest
    {
        void Upload(string url, string filePath, string user, string password, string remoteName);
    }
}
