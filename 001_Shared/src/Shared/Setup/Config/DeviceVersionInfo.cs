namespace Shared.Setup.Config
{
    /// <summary>
    /// The newest published version of the app, as the platform's store reports it.
    /// </summary>
    public class DeviceVersionInfo
    {
        public string Version { get; set; }
    }
}
