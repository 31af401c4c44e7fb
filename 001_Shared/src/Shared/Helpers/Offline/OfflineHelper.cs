/*
 * Manages offline data for the current user through WebApiOfflineV2 and OfflineDownloadPopup.
 * Request asks the server to build data for the given customers and then opens the download popup.
 * IsDataNew and IsDataAvailable check the server's offline data timestamp. Refresh opens the popup
 * without sending a new request, and both Request and Refresh return to the root page when the
 * popup reports OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Shared.Setup;
using Shared.WebApi.Objects;
using Xamarin.Forms;


namespace Shared.Helpers.Offline
{
    public class OfflineHelper
    {
        Settings settings;
        SettingsReader settingsReader;
        INavigation navigation;

        public OfflineHelper(INavigation navigation, Settings settings)
        {
            this.navigation = navigation;
            this.settings = settings;
            // SettingsReader supplies the offline URL and the age threshold used by the checks
            // below.
            this.settingsReader = new SettingsReader(settings);
        }

        public async Task<Boolean> Request(List<String> customers)
        {
            await General.LoadingPage.Show("requesting offline data creation");
            
            WebApi.WebApiOfflineV2 api = new WebApi.WebApiOfflineV2();
            // The timestamp is read before the new request, so it describes the data that existed
            // before this call.
            DateTime? previousOfflineDateTime = await api.GetOfflineDataDateTime(settings.User, settingsReader.OfflineURL);
            await api.RequestOfflineData(settings.User, customers);

            await General.LoadingPage.Hide();

            if (previousOfflineDateTime.HasValue)
            {
                previousOfflineDateTime = previousOfflineDateTime.Value.AddSeconds(1); // add one second to allow for comparing the difference to now
            }

            // Passes the customer count and the adjusted earlier timestamp, or null when the
            // server reported none.
            Boolean okPressed = await ViewPopups.Offline.OfflineDownloadPopup.Show(new ViewPopups.Offline.OfflineDownloadPopup.OfflineDownloadParameters(settings.User, customers.Count, true, previousOfflineDateTime, true));
            if (okPressed)
            {
                await navigation.PopToRootAsync(false);
                return true;
            }

            // Reached only when OK was not pressed, so this always returns false.
            return okPressed;
        }


        /// <summary>
        /// With no server time the result is false, and with no local time it is true. Otherwise
        /// the server data must be newer by at least OfflineOldAgeMinutes. For example, with a
        /// threshold of 30, local 10:00 and server 10:20 give false.
        /// </summary>
        public async Task<Boolean> IsDataNew()
        {
            WebApi.WebApiOfflineV2 api = new WebApi.WebApiOfflineV2();
            DateTime? newDateTime = await api.GetOfflineDataDateTime(settings.User, settingsReader.OfflineURL);
            
            DateTime? old = settings.Offline.PreviousDataDateTime;

            if (!newDateTime.HasValue)
                return false;

            if (!old.HasValue && newDateTime.HasValue)
                return true;

            // The comparison is strict, so equal timestamps give false even with a threshold of 0.
            if (newDateTime.Value.CompareTo(old.Value) > 0)
            {
                int oldAgeMinutes = settingsReader.OfflineOldAgeMinutes;
                if (newDateTime.Value.Subtract(old.Value).TotalMinutes >= oldAgeMinutes)
                    return true;
            }

            return false;
        }

        public async Task<Boolean> IsDataAvailable()
        {
            WebApi.WebApiOfflineV2 api = new WebApi.WebApiOfflineV2();
            DateTime? newDateTime = await api.GetOfflineDataDateTime(settings.User, settingsReader.OfflineURL);
            // Any server timestamp counts as available; its age is not checked.
            if (newDateTime.HasValue)
                return true;

            return false;
        }

        public async Task<Boolean> Refresh()
        {
            // Unlike Request, no creation request is sent; the popup gets a count of 1 and no
            // earlier timestamp.
            Boolean okPressed = await ViewPopups.Offline.OfflineDownloadPopup.Show(new ViewPopups.Offline.OfflineDownloadPopup.OfflineDownloadParameters(settings.User, 1, false, null, false));
            if (okPressed)
            {
                await navigation.PopToRootAsync(false);
                return true;
            }

            return okPressed;
        }
    }
}
