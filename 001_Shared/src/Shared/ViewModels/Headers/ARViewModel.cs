/*
 * Loads and edits one AR record. On first appearance it fetches the customer's AR headers and
 * invoices from the order web API, while the entry fields start from the record's stored amounts.
 * Saving parses the text fields back onto the record, saves it and pops the screen.
 */
using System;
using System.Collections.Generic;
using Shared.Commands;
using Shared.Ordering.Headers;
using Shared.ViewModels.Base;
using Shared.WebApi;
using Shared.WebApi.Objects;
using Xamarin.Forms;

namespace Shared.ViewModels.Headers
{
    /// <summary>
    /// An AR record's screen: the customer's AR details and open invoices from the service, and the
    /// cash, check amount and check number the rep collected, saved to the record and queued to send.
    /// </summary>
    public class ARViewModel : BaseViewModel
    {
        private AR ar;

        public List<ARHeader> Details { get; set; } = new List<ARHeader>();
        public List<ARInvoice> Invoices { get; set; } = new List<ARInvoice>();
        public string Message { get; set; }
        public string Cash { get; set; }
        public string Check { get; set; }
        public string CheckNumber { get; set; }
        public TapCommand SaveCommand { get; set; }

        public override string PrimaryHeaderDisplayString { get => ar.HumanRedableId; }
        public override string SecondaryHeaderDisplayString { get => "AR"; }

        public ARViewModel(INavigation navigation, AR ar) : base(navigation)
        {
            this.ar = ar;
            // Amounts are shown with two decimals; for example, 12.5 shows as "12.50".
            Cash = ar.Cash.ToString("F2");
            Check = ar.Check.ToString("F2");
            CheckNumber = ar.CheckNumber;
            SaveCommand = new TapCommand(saveMethod, tapThresholdMillis: 1000);
        }

        public override void ViewAppearing(bool firstAppearance)
        {
            // Details are fetched only once; returning to the screen keeps what was already
            // loaded.
            if (firstAppearance)
                populateDetails();

            base.ViewAppearing(firstAppearance);
        }

        private async void populateDetails()
        {
            await ShowWaitScreen("loading AR details...");

            var response = await new WebApiOrder(settings).Detail(settings.User, ar.Customers, ar.Types);
            // On failure, Details and Invoices stay as they were (empty at first). Message takes
            // the service's text, or the fallback when no response came back.
            if (response != null && response.Status == IxvoNix.DTO.Responses.Base.Status.Success)
            {
                Details = response.Headers;
                Invoices = response.Invoices;
            }
            else
                Message = response?.Message ?? "Sorry, but we were unable to retrieve the AR details.";

            // Raised for all properties so the lists and Message rebind together.
            NotifyPropertyChanged(null);
            await HideWaitScreen();
        }

        /// <summary>
        /// An amount that is not a number is kept as 0.
        /// </summary>
        private async void saveMethod()
        {
            // TryParse reads the decimal separator from the device's current culture.
            float.TryParse(Cash, out float cash);
            float.TryParse(Check, out float check);
            ar.Cash = cash;
            ar.Check = check;
            ar.CheckNumber = CheckNumber;
            // The save happens before PopAsync, so the values are already on the record when the
            // previous screen reappears.
            ar.Save(true);

            await navigation.PopAsync(false);
        }
    }
}
