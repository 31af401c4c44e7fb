/*
 * Shows a popup that finds offline data on the service, optionally polling until a new enough
 * build exists, and lists its asset sets. It then downloads their files into the Offline folder
 * under the device file system path. Show pushes the popup, starts the lookup without awaiting it,
 * and awaits a TaskCompletionSource that close completes. The polling loop checks that source, so
 * closing the popup stops the polling. The downloaded set list and the data time are saved in
 * Settings only after every file has downloaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Shared.ServiceInterfaces;
using Shared.Setup;
using Shared.Setup.Config;
using Shared.WebApi;
using Shared.WebApi.Offline.Assets;
using Xamarin.Forms;

namespace Shared.ViewPopups.Offline
{
    /// <summary>
    /// Waits, when asked, until the service has built newer offline data, lists the sets to
    /// download with their sizes and last downloads, and downloads them into {data}/Offline/.
    /// OK closes it with true, CANCEL with false.
    /// </summary>
    public class OfflineDownloadPopup : PopupPage
    {
        /// <summary>
        /// Holds the immutable inputs read by start: who asks, the count shown in the waiting text,
        /// and the poll and download-all switches.
        /// </summary>
        public class OfflineDownloadParameters
        {
            /// <summary>
            /// waitForData waits until the service's data time is after notBefore (any time when
            /// null); downloadAll downloads every set at once instead of on DOWNLOAD.
            /// </summary>
            public OfflineDownloadParameters(User user, int customerCount, bool waitForData, DateTime? notBefore, bool downloadAll)
            {
                User = user;
                CustomerCount = customerCount;
                WaitForData = waitForData;
                NotBefore = notBefore;
                DownloadAll = downloadAll;
            }

            public User User { get; }
            public int CustomerCount { get; }
            public bool WaitForData { get; }
            public DateTime? NotBefore { get; }
            public bool DownloadAll { get; }
        }

        private OfflineDownloadParameters parameters;
        /// <summary>
        /// Completed only by close; Show awaits it, and start's loop stops once it is done.
        /// </summary>
        private TaskCompletionSource<bool> closed = new TaskCompletionSource<bool>();
        private Settings settings = Settings.Instance;
        private WebApiOfflineV2 api = new WebApiOfflineV2();
        private string offlineUrl;
        private DateTime? dataDateTime;
        /// <summary>
        /// Set by start and then read by downloadSets; it stays null when the service has no data,
        /// and DOWNLOAD is then never shown.
        /// </summary>
        private List<OfflineAssetSet> sets;
        private Label status = new Label();
        private ListView list = new ListView { HasUnevenRows = true };
        private Button download = new Button { Text = "DOWNLOAD", IsVisible = false };
        private Button ok = new Button { Text = "OK", IsVisible = false };

        /// <summary>
        /// Private, so callers go through Show, which also starts the lookup.
        /// </summary>
        private OfflineDownloadPopup(OfflineDownloadParameters parameters)
        {
            this.parameters = parameters;
            offlineUrl = new SettingsReader(settings).OfflineURL;

            list.ItemTemplate = new DataTemplate(() =>
            {
                Label description = new Label { FontAttributes = FontAttributes.Bold };
                description.SetBinding(Label.TextProperty, nameof(OfflineAssetSet.Description));
                Label size = new Label();
                size.SetBinding(Label.TextProperty, nameof(OfflineAssetSet.FileSizeString));
                Label last = new Label();
                last.SetBinding(Label.TextProperty, nameof(OfflineAssetSet.LastDownloadString));
                return new ViewCell { View = new StackLayout { Children = { description, size, last } } };
            });

            Button cancel = new Button { Text = "CANCEL" };
            cancel.Clicked += (s, e) => close(false);
            ok.Clicked += (s, e) => close(true);
            download.Clicked += async (s, e) => await downloadSets();

            Content = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = 12,
                VerticalOptions = LayoutOptions.Center,
                Children = { new Label { Text = "OFFLINE DATA", FontAttributes = FontAttributes.Bold }, status, list, download, ok, cancel }
            };
        }

        /// <summary>
        /// start is async void and not awaited, so Show returns only when CANCEL or OK closes the
        /// popup.
        /// </summary>
        public static async Task<bool> Show(OfflineDownloadParameters parameters)
        {
            OfflineDownloadPopup popup = new OfflineDownloadPopup(parameters);
            await PopupNavigation.Instance.PushAsync(popup, false);
            popup.start();
            return await popup.closed.Task;
        }

        private async void start()
        {
            status.Text = parameters.WaitForData ? "building the offline data for " + parameters.CustomerCount + " customer(s)..." : "looking for offline data...";
            // Asks the service for its data time every 2 seconds until the condition below holds
            // or the popup is closed.
            while (!closed.Task.IsCompleted)
            {
                dataDateTime = await api.GetOfflineDataDateTime(parameters.User, offlineUrl);
                // Without WaitForData the loop ends after one query, even when no time comes back.
                // Otherwise it needs a time after NotBefore: with NotBefore at 10:00, a data time
                // of 9:55 keeps polling and 10:05 breaks.
                if (!parameters.WaitForData || (dataDateTime.HasValue && (!parameters.NotBefore.HasValue || dataDateTime > parameters.NotBefore)))
                    break;
                await Task.Delay(2000);
            }
            // The popup was cancelled while polling, so nothing more is fetched or shown.
            if (closed.Task.IsCompleted)
                return;

            // No data time means nothing to list, and this skips the set query.
            sets = dataDateTime.HasValue ? await api.GetOfflineAssetSets(parameters.User, offlineUrl) : null;
            if (sets == null)
            {
                status.Text = "no offline data is available";
                return;
            }

            foreach (OfflineAssetSet set in sets)
                set.LastDownload = settings.Offline.Sets.FirstOrDefault(x => x.Type == set.Type)?.LastDownload;
            list.ItemsSource = sets;
            status.Text = "offline data of " + dataDateTime.Value.ToString("MM/dd/yyyy hh:mm tt");

            // With DownloadAll no button is needed and the download starts at once; otherwise the
            // user starts it with DOWNLOAD.
            if (parameters.DownloadAll)
                await downloadSets();
            else
                download.IsVisible = true;
        }

        /// <summary>
        /// Downloads every file of every set; the sets and the data time are stored only when all
        /// downloads succeeded.
        /// </summary>
        private async Task downloadSets()
        {
            // Hidden while downloading so a second tap cannot start a parallel run; a failure
            // shows it again.
            download.IsVisible = false;
            IFileSystem fileSystem = DependencyService.Get<IFileSystem>();
            IDownloader downloader = DependencyService.Get<IDownloader>();
            try
            {
                foreach (OfflineAssetSet set in sets)
                {
                    status.Text = "downloading " + set.Description + "...";
                    foreach (OfflineAsset asset in set.Assets)
                        await Task.Run(() => downloader.Download(asset.Url, fileSystem.Path + "/Offline/" + Path.GetFileName(new Uri(asset.Url).AbsolutePath)));
                    // This is only set in memory; it reaches the settings only if every later set
                    // also succeeds.
                    set.LastDownload = DateTime.Now;
                }
            }
            catch (Exception e)
            {
                // On any failure nothing is saved, and DOWNLOAD returns for a retry of all the
                // sets. Sets finished before the failure keep their new LastDownload in memory.
                status.Text = "the download failed: " + e.Message;
                download.IsVisible = true;
                return;
            }

            // The stored list is replaced by the downloaded sets, and PreviousDataDateTime by the
            // data time they came from.
            settings.Offline.Sets = sets;
            settings.Offline.PreviousDataDateTime = dataDateTime;
            settings.Save();

            status.Text = "the offline data is downloaded";
            ok.IsVisible = true;
        }

        /// <summary>
        /// TrySetResult, not SetResult, so a second close after completion does nothing instead of
        /// throwing.
        /// </summary>
        private async void close(bool result)
        {
            await PopupNavigation.Instance.PopAsync(false);
            closed.TrySetResult(result);
        }
    }
}
