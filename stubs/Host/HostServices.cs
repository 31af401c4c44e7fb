// The phone's stand-in: the app's platform services (Shared.ServiceInterfaces) that the Android head
// registers in DependencyService: file system over the data folder, device, audio, Bluetooth
// printer, downloader and FTP upload.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Shared.ServiceInterfaces;
using Shared.Setup.Config;

namespace Host
{
    /// <summary>The app's data folder; the app builds absolute paths as Path + "/...".</summary>
    sealed class HostFileSystem : IFileSystem
    {
        public HostFileSystem(string folder) => Path = folder;

        public string Path { get; }

        string Full(string path) => System.IO.Path.IsPathRooted(path) ? path : System.IO.Path.Combine(Path, path);

        static string ForWrite(string path)
        {
            var folder = System.IO.Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            return path;
        }

        public bool FileExists(string path) => File.Exists(Full(path));

        public string ReadAllText(string path) => File.Exists(Full(path)) ? File.ReadAllText(Full(path)) : "";

        public void WriteAllText(string path, string text) => File.WriteAllText(ForWrite(Full(path)), text);

        public void AppendLine(string path, string line) =>
            File.AppendAllText(ForWrite(Full(path)), line + Environment.NewLine);

        public void Delete(string path)
        {
            if (File.Exists(Full(path)))
                File.Delete(Full(path));
        }

        public void DeleteFolder(string path)
        {
            if (Directory.Exists(Full(path)))
                Directory.Delete(Full(path), true);
        }

        public void Copy(string source, string destination) =>
            File.Copy(Full(source), ForWrite(Full(destination)), true);

        public void CopyResourceToFile(string resourceId, string destination, bool overwrite)
        {
            destination = Full(destination);
            if (!overwrite && File.Exists(destination))
                return;
            var assembly = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .FirstOrDefault(a => a.GetManifestResourceNames().Contains(resourceId));
            if (assembly == null)
                throw new FileNotFoundException("No embedded resource " + resourceId);
            using (var input = assembly.GetManifestResourceStream(resourceId))
            using (var output = File.Create(ForWrite(destination)))
                input.CopyTo(output);
        }

        public Stream GetStream(string path) => File.OpenRead(Full(path));
    }

    /// <summary>
    /// A phone-sized screen with an id and a version (host-version.txt, else 1.0.0) kept in the data
    /// folder; the latest version is the one the service publishes for the Host.
    /// </summary>
    sealed class HostDevice : IDevice
    {
        static readonly HttpClient http = new HttpClient();

        public HostDevice(string folder)
        {
            var file = System.IO.Path.Combine(folder, "host-device-id.txt");
            if (!File.Exists(file))
                File.WriteAllText(file, Guid.NewGuid().ToString("N"));
            DeviceId = File.ReadAllText(file).Trim();
            var version = System.IO.Path.Combine(folder, "host-version.txt");
            Version = File.Exists(version) ? File.ReadAllText(version).Trim() : "1.0.0";
        }

        public string Version { get; }
        public int Major => System.Version.Parse(Version).Major;
        public int Minor => System.Version.Parse(Version).Minor;
        public int Build => Math.Max(0, System.Version.Parse(Version).Build);
        public object AppContext => null;
        /// <summary>
        /// Fixed values whatever machine the Host runs on, where a phone reports its own SDK level
        /// and screen metrics.
        /// </summary>
        public int SDK => 30;
        public int DisplayWidth => 1080;
        public int DisplayHeight => 1920;
        public int AbsoluteWidth => 360;
        public int AbsoluteHeight => 640;
        public float Density => 3;
        public float NativeScale => 3;
        public float ScaledDensity => 3;
        public string DeviceId { get; }
        public string CarrierName => "Host";

        /// <summary>Null when the service cannot be reached.</summary>
        public async Task<DeviceVersionInfo> GetLatestVersion()
        {
            try
            {
                var json = await http.GetStringAsync(Environment.GetEnvironmentVariable("ELRANEX4_SERVICE_URL") + "/Device/LatestVersion?platform=Host");
                return Newtonsoft.Json.JsonConvert.DeserializeObject<DeviceVersionInfo>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// This and LaunchApp only log: no update page opens and no app starts.
        /// </summary>
        public void ShowUpdatePage() => HostPlatform.Log("[device] show update page");

        public void LaunchApp(string packageName) => HostPlatform.Log("[device] launch app " + packageName);
    }

    sealed class HostAudio : IAudio
    {
        /// <summary>
        /// Only logs the file name, where a phone would play the file; no sound is played.
        /// </summary>
        public void Play(string fullPath) => HostPlatform.Log("[audio] " + System.IO.Path.GetFileName(fullPath));
    }

    /// <summary>The Bluetooth printer: what is sent is appended to printer-NAME.txt in the data folder.</summary>
    sealed class HostBluetooth : IBluetooth
    {
        readonly string folder;

        public HostBluetooth(string folder) => this.folder = folder;

        /// <summary>
        /// The data goes to a text file rather than over Bluetooth to a printer, and the wait after
        /// it is capped at 100 ms whatever delayMillis asks for.
        /// </summary>
        public async Task SendData(string printerName, string data, int delayMillis)
        {
            var name = string.Concat((printerName ?? "").Select(c => System.IO.Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            File.AppendAllText(System.IO.Path.Combine(folder, "printer-" + name + ".txt"), data);
            await Task.Delay(Math.Max(0, Math.Min(delayMillis, 100)));
        }
    }

    sealed class HostDownloader : IDownloader
    {
        static readonly HttpClient http = new HttpClient();

        public void Download(string url, string filePath)
        {
            using (var response = http.Send(new HttpRequestMessage(HttpMethod.Get, url)))
            {
                response.EnsureSuccessStatusCode();
                var folder = System.IO.Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                using (var output = File.Create(filePath))
                    response.Content.ReadAsStream().CopyTo(output);
            }
        }
    }

    /// <summary>The FTP upload: the file is kept under ftp/ in the data folder (no network).</summary>
    sealed class HostFtp : IFtpWebRequest
    {
        readonly string folder;

        public HostFtp(string folder) => this.folder = System.IO.Path.Combine(folder, "ftp");

        /// <summary>
        /// Nothing is sent over the network: url, user, password and remoteName are ignored, and
        /// the file keeps its own name under ftp/, where an FTP upload would send it to the server
        /// at url.
        /// </summary>
        public void Upload(string url, string filePath, string user, string password, string remoteName)
        {
            Directory.CreateDirectory(folder);
            File.Copy(filePath, System.IO.Path.Combine(folder, System.IO.Path.GetFileName(filePath)), true);
        }
    }
}
