using System.IO;

namespace Shared.ServiceInterfaces
{
    /// <summary>
    /// Platform service over the app's data folder. ReadAllText gives "" for a missing file.
    /// </summary>
    public interface IFileSystem
    {
        string Path { get; }

        bool FileExists(string path);
        string ReadAllText(string path);
        void WriteAllText(string path, string text);
        void AppendLine(string path, string line);
        void Delete(string path);
        void DeleteFolder(string path);
        void Copy(string source, string destination);
        void CopyResourceToFile(string resourceId, string destination, bool overwrite);
        Stream GetStream(string path);
    }
}
