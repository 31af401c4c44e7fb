using IxvoNix.DTO.Responses;
using System.Threading.Tasks;
using Shared.Setup;
using Shared.ViewModels.Base;
using Shared.Views.Startup;
using Shared.WebApi;
using Xamarin.Forms;

namespace Shared.ViewModels.Status
{
    public class StatusDisabledViewModel : BaseViewModel
    {
        public StatusDisabledViewModel(INavigation navigation) : base(navigation)
        {
            this.navigation = navigation;

            this.checkDisabledStatus();
        }

        /// <summary>
        /// Polls every two seconds until the server reports the device neither disabled nor locally
        /// set. While no supplier code is set, no check is made, and an unanswered check waits for the
        /// next one; either way the loop keeps waiting.
        /// </summary>
        private async void checkDisabledStatus()
        {
            while (true)
            {
                await Task.Delay(2000);

                if (!string.IsNullOrEmpty(this.settings.User.SupplierCode))
                {
                    WebApiPing webApiPing = new WebApiPing(this.settings);

                    StatusResponse response = await webApiPing.CheckStatus(this.settings.User);

                    if (response != null && !response.LocallySet && !response.Disabled) break;
                }
            }

            // Reached only through the break above, so the status check has passed.
            Settings.Instance.IsDisabled = false;
            Settings.Instance.Save();

            App.Current.MainPage = new StartupSplashView();
        }
    }
}
