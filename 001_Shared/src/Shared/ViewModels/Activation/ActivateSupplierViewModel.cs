/*
 * Drives the activation page. activateMethod first requires a supplier code, then posts a request
 * with the trimmed code and user id and the device's id and version behind the busy screen. An
 * error status puts the response's message into Message and stops. Otherwise it builds a User from
 * the result and asks any prompt the response carries. It then writes supplier, configuration and
 * user into the shared settings, saves them, and restarts the app's start flow.
 */
using System;
using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;
using Shared.Commands;
using Shared.ServiceInterfaces;
using Shared.Setup.Config;
using Shared.Setup.Config.Properties;
using Shared.ViewModels.Base;
using Shared.WebApi;
using Xamarin.Forms;

namespace Shared.ViewModels.Activation
{
    /// <summary>
    /// Activates the device for a supplier's user. On success the supplier, configuration and user
    /// are stored and the start flow runs again; otherwise the reason shows on the page.
    /// </summary>
    public class ActivateSupplierViewModel : BaseViewModel
    {
        private string message;

        /// <summary>
        /// This starts from the brand's supplier code, so the field can appear prefilled.
        /// </summary>
        public string SupplierCode { get; set; } = App.Brand.SupplierCode;
        public string UserId { get; set; }

        public string Message
        {
            get { return message; }
            set { message = value; NotifyPropertyChanged(); }
        }

        public TapCommand ActivateCommand { get; set; }

        public ActivateSupplierViewModel(INavigation navigation) : base(navigation)
        {
            ActivateCommand = new TapCommand(activateMethod, tapThresholdMillis: 1000);
        }

        private async void activateMethod()
        {
            // A blank or whitespace-only code stops here, before any request is sent.
            if (string.IsNullOrWhiteSpace(SupplierCode))
            {
                Message = "Please enter your supplier code.";
                return;
            }

            IDevice device = DependencyService.Get<IDevice>();

            await ShowWaitScreen("Activating...");
            ActivateResponseRev response = await new WebApiActivation(settings).Activate(new ActivateRequest
            {
                SupplierCode = SupplierCode.Trim(),
                UserId = UserId?.Trim(),
                DeviceId = device.DeviceId,
                Version = device.Version
            });
            await HideWaitScreen();

            // A null response is swapped for ActivateResponseRev.NullResponse, so the status check
            // below needs no null guard.
            response = response ?? ActivateResponseRev.NullResponse();

            if (response.Status == IxvoNix.DTO.Responses.Base.Status.Error)
            {
                Message = response.Message;
                return;
            }

            // The user is built before the prompt so that the prompt's answer can be added to its
            // properties. The trimmed code is stored, not the raw one.
            User user = new User
            {
                SupplierCode = SupplierCode.Trim(),
                DeviceId = device.DeviceId,
                InstallId = response.Result?.InstallId,
                Application = response.Result?.Application,
                Version = device.Version
            };
            if (response.Result != null)
                user.Properties.AddRange(response.Result.Properties);

            if (response.Prompt != null)
            {
                string answer = await Application.Current.MainPage.DisplayPromptAsync("Activation", response.Prompt.Text);
                // Cancelling the prompt abandons activation. Nothing is saved and Message is left
                // unchanged.
                if (answer == null)
                    return;

                user.Properties.Add(new Property { Key = response.Prompt.Key, Value = answer });
            }

            settings.Supplier = response.Supplier;
            // A missing configuration becomes an empty UserConfiguration rather than null.
            settings.Configuration = response.Configuration ?? new UserConfiguration();
            settings.User = user;
            // The activated flag is set alongside the other fields, and a single Save writes all
            // of them together.
            settings.Activated = true;
            settings.Save();

            App.Customizer?.PostActivateActions();

            // The start flow runs again on the current App instance, which now reads the activated
            // settings.
            new ApplicationEntry().Start((App)Application.Current);
        }
    }
}
