/*
 * Declares the device services that shared code reads: app version parts, screen size and density
 * figures, identifiers, and calls to check for updates, show the update page or launch another
 * app.
 */
using System.Threading.Tasks;
using Shared.Setup.Config;

namespace Shared.ServiceInterfaces
{
    public interface IDevice
    {
        string Version { get; }
        int Major { get; }
        int Minor { get; }
        int Build { get; }
        object AppContext { get; }
        int SDK { get; }
        int DisplayWidth { get; }
        int DisplayHeight { get; }
        int AbsoluteWidth { get; }
        int AbsoluteHeight { get; }
        float Density { get; }
        float NativeScale { get; }
        float ScaledDensity { get; }
        string DeviceId { get; }
        string CarrierName { get; }

        Task<DeviceVersionInfo> GetLatestVersion();
        void ShowUpdatePage();
        void LaunchApp(string packageName);
    }
}
