using Shared.ServiceInterfaces;
using Shared.Setup;
using Shared.Setup.Config;
using Xamarin.Forms;

namespace Shared.StaticConfig
{
    /// <summary>
    /// The dashboard's "updatepage": opens the platform's update page when a newer version than the
    /// installed one is published, else says the app is current.
    /// </summary>
    public class DeviceVersion
    {
        public DeviceVersion(Settings settings)
        {
        }

        public async void ShowUpdatePage()
        {
            IDevice device = DependencyService.Get<IDevice>();
            DeviceVersionInfo latest = await device.GetLatestVersion();

            if (latest == null || latest.Version == device.Version)
                await Application.Current.MainPage.DisplayAlert("Up To Date", "You have the latest version (" + device.Version + ").", "Okay");
            else
                device.ShowUpdatePage();
        }
    }
}
