/*
 * Base of every screen's view model. At construction it captures the shared Settings, the page's
 * navigation and the platform file system, and it wires the Back and Slideout commands to virtual
 * methods that subclasses override. The header and menu strings are virtual getters recomputed on
 * each read, so NotifyHeaderChanges re-announces them after the state behind them changes. Alerts
 * go to the main page and the busy screen goes to LoadingPage. CheckForApplicationUpdate compares
 * the device's version with the latest one the device reports.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Shared.Commands;
using Shared.Connectivity;
using Shared.Controls.Panels;
using Shared.General;
using Shared.Helpers.Offline;
using Shared.ServiceInterfaces;
using Shared.Setup;
using Shared.Setup.Config;
using Xamarin.Forms;

namespace Shared.ViewModels.Base
{
    /// <summary>
    /// Base of the screens' view models: the settings, navigation and file system, the header and
    /// slideout menu, back, alerts and the busy screen.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected Settings settings;
        protected INavigation navigation;
        protected IFileSystem fileSystem;

        public event PropertyChangedEventHandler PropertyChanged;

        public TapCommand BackCommand { get; set; }
        public TapCommand SlideoutCommand { get; set; }

        public BaseViewModel(INavigation navigation)
        {
            this.navigation = navigation;
            this.settings = Settings.Instance;
            this.fileSystem = DependencyService.Get<IFileSystem>();

            BackCommand = new TapCommand(BackMethod, tapThresholdMillis: 1000);
            // The lambda forwards the tap's parameter, which SlideoutAction matches against the
            // menu entry's text.
            SlideoutCommand = new TapCommand(async obj => await SlideoutAction(obj), tapThresholdMillis: 1000);
        }

        public virtual string PrimaryHeaderDisplayString
        {
            get
            {
                // Falls back to the brand's client name when the settings give none.
                return new SettingsReader(settings).ClientName ?? App.Brand.ClientName;
            }
        }

        public virtual string SecondaryHeaderDisplayString
        {
            get
            {
                return "";
            }
        }

        public virtual string SlideoutHeaderString
        {
            get
            {
                return settings.IsOffline ? "OFFLINE" : "MENU";
            }
        }

        public virtual ObservableCollection<HamburgerMenuItem> HamburgerMenuItems
        {
            get
            {
                // Returns a new empty collection on each read. Screens that have a menu override
                // this.
                return new ObservableCollection<HamburgerMenuItem>();
            }
        }

        /// <summary>
        /// What the screen's print actions print; none by default.
        /// </summary>
        public virtual object PrintableObject => null;

        /// <summary>
        /// Runs before the screen goes home; nothing by default.
        /// </summary>
        public virtual async Task BeforeHomeAction()
        {
        }

        public virtual void BackMethod()
        {
            // The pop is not awaited, so BackMethod returns before the page has left.
            navigation.PopAsync();
        }

        public virtual void ViewAppearing(bool firstAppearance)
        {
        }

        /// <summary>
        /// Runs the slideout entries every screen shares: switching offline mode and the update
        /// check.
        /// </summary>
        public virtual async Task SlideoutAction(object obj)
        {
            // The text is lowercased before matching, so "Check for update" matches in any casing.
            // A null obj matches no case.
            switch (obj?.ToString().ToLower())
            {
                case OfflineOptionHelper.GoOffline:
                case OfflineOptionHelper.GoOnline:
                    // The flag is true only when the text equals GoOffline exactly. It is saved
                    // before ConnectionV2 is told of the mode change.
                    settings.IsOffline = obj.ToString() == OfflineOptionHelper.GoOffline;
                    settings.Save();
                    ConnectionV2.ReportModeChange();
                    break;
                case "check for update":
                    // Passing false marks this as a manual check, so an up-to-date result is still
                    // reported to the user.
                    await CheckForApplicationUpdate(false);
                    break;
            }
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name when no name is passed.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void NotifyHeaderChanges()
        {
            // These four values are computed, so nothing else raises change events for them.
            NotifyPropertyChanged(nameof(PrimaryHeaderDisplayString));
            NotifyPropertyChanged(nameof(SecondaryHeaderDisplayString));
            NotifyPropertyChanged(nameof(SlideoutHeaderString));
            NotifyPropertyChanged(nameof(HamburgerMenuItems));
        }

        public Task ShowWaitScreen(string text)
        {
            return LoadingPage.Show(text);
        }

        public Task HideWaitScreen()
        {
            return LoadingPage.Hide();
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, cancel);
        }

        /// <summary>
        /// Compares the installed version with the newest published one and offers the update
        /// page. An automatic check says nothing when the app is current.
        /// </summary>
        public async Task CheckForApplicationUpdate(bool automatic)
        {
            IDevice device = DependencyService.Get<IDevice>();
            DeviceVersionInfo latest = await device.GetLatestVersion();

            // A null latest version counts as up to date. Any inequality between the two versions,
            // not only a newer one, leads to the update offer.
            if (latest == null || latest.Version == device.Version)
            {
                if (!automatic)
                    await DisplayAlert("Up To Date", "You have the latest version (" + device.Version + ").", "Okay");
                return;
            }

            // The dialog returns true only for the Update button, and only then is the platform
            // update page shown.
            if (await DisplayAlert("Update Available", "Version " + latest.Version + " is available.", "Update", "Later"))
                device.ShowUpdatePage();
        }
    }
}
