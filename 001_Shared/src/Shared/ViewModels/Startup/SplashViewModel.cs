/*
 * Runs the app's startup sequence behind the splash screen and then picks the first real page. The
 * constructor fires the async init, which applies pending settings and database updates, rebuilds
 * and restarts the background sync queue from the local database, applies theme resources, and
 * then routes by activation state: activated devices get telemetry properties, a connectivity
 * check, asset download and log upload before the dashboard or header page; other devices get a
 * permission prompt and the supplier activation page. Each step first appends a label to the
 * shared startupTrace, so when anything throws, the safe-mode page can show how far startup got
 * and which step failed.
 */
using Microsoft.AppCenter;
using Shared.Background.Factories;
using Shared.Background.Tasks;
using Shared.Connectivity;
using Shared.Data.Repositories;
using Shared.Helpers.Assets;
using Shared.Mapping;
using Shared.Ordering.Containers;
using Shared.Ordering.Elements;
using Shared.Ordering.Headers;
using Shared.Permissions;
using Shared.Resources;
using Shared.ServiceInterfaces;
using Shared.Setup;
using Shared.Setup.Config;
using Shared.ViewModels.Base;
using Shared.Views.Activation;
using Shared.Views.Dashboards;
using Shared.Views.Headers;
using Shared.Views.Help;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;
using IxvoNix.DTO.Enums;

namespace Shared.ViewModels.Startup
{
    public class SplashViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so it is shared by every SplashViewModel; init clears it on each run. Each label
        /// is added before its step runs, so after an exception the last entry names the step that
        /// was in progress.
        /// </summary>
        public static List<string> startupTrace = new List<string>();

        public string Version => this.settings.User.Version;

        /// <summary>
        /// Picks the first logo available: the configured client logo file, but only when the brand
        /// enables it and the file exists on disk; otherwise the brand's own logo; otherwise the
        /// embedded default image.
        /// </summary>
        public ImageSource Logo
        {
            get
            {
                SettingsReader reader = new SettingsReader(Settings.Instance);

                if (App.Brand.UseProcedureLogo)
                {
                    string image = reader.ClientLogo;

                    IFileSystem fileSystem = DependencyService.Get<IFileSystem>();

                    if (fileSystem.FileExists(image))
                    {
                        return new FileImageSource { File = image };
                    }
                }

                ImageSource imageSource = App.Brand.GetLogo();

                if (imageSource != null)
                {
                    return imageSource;
                }

                return ImageSource.FromResource("Shared.Resources.Images.logo.png");
            }
        }

        /// <summary>
        /// Falls back in order: the brand's client name, then the name in saved settings (read only
        /// when Settings.Instance is not null), then the "clientName" resource. An empty string
        /// counts as missing at each stage.
        /// </summary>
        public string ClientName
        {
            get
            {
                string name = App.Brand.ClientName;

                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }

                if (Settings.Instance != null)
                {
                    SettingsReader reader = new SettingsReader(Settings.Instance);
                    name = reader.ClientName;
                }

                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }

                return ResourceContainer.Get<string>("clientName");
            }
        }

        public string CustomSplashText => App.Brand.CustomSplashText;


        public SplashViewModel(INavigation navigation) : base(navigation)
        {
            this.navigation = navigation;

            this.init();
        }

        /// <summary>
        /// When the app was started by a URL request, every pause shrinks to 1 ms, so delay(2000)
        /// waits 1 ms instead of two seconds and startup reaches the target page quickly.
        /// </summary>
        private async Task delay(int millis)
        {
            if (!App.StartWithUrlRequest)
            {
                await Task.Delay(millis);
            }
            else
            {
                await Task.Delay(1);
            }
        }

        /// <summary>
        /// Async void, so the constructor does not wait for it and nothing outside sees its
        /// failures; every exception inside the try is routed to the safe-mode screen instead.
        /// </summary>
        private async void init()
        {
            await this.delay(10);
            // The clear sits outside the try, and "starting" is the first thing added inside it,
            // so the trace always has at least one entry when the catch runs.
            startupTrace.Clear();

            try
            {
                startupTrace.Add("starting");

                SettingsUpdateMapper settingsUpdateMapper = new SettingsUpdateMapper();
                startupTrace.Add("checking new settings");

                // Settings and database updates only run when the mapper reports that no new
                // settings exist; each then runs only if its mapper says it is required, with
                // settings updated before the database.
                if (!settingsUpdateMapper.NewSettingsExist)
                {
                    if (settingsUpdateMapper.Required)
                    {
                        startupTrace.Add("updating new settings");
                        settingsUpdateMapper.Update();
                    }

                    DatabaseUpdateMapper databaseUpdateMapper = new DatabaseUpdateMapper();

                    if (databaseUpdateMapper.Required)
                    {
                        startupTrace.Add("updating database");
                        await databaseUpdateMapper.Update();
                    }
                }

                startupTrace.Add("stopping background task handler");

                // Stops a handler left running from an earlier start before its queue is touched,
                // passing 10000 as the stop argument.
                if (BackgroundTaskHandler.IsRunning)
                {
                    await BackgroundTaskHandler.Stop(10000);
                }

                startupTrace.Add("clearing background task handler");

                // Emptying the queue means that, once initBackgroundTasks runs, it holds only what
                // the database currently marks as needing sync.
                if (BackgroundTaskHandler.TasksInQueue)
                {
                    BackgroundTaskHandler.Clear();
                }

                startupTrace.Add("initializing resource container");

                // The resource container is initialized before initResources writes theme values
                // into the application's resources.
                ResourceContainer.Init(Xamarin.Forms.Application.Current.Resources);

                startupTrace.Add("initializing resources");
                this.initResources();

                await delay(1000);

                startupTrace.Add("initializing background task handler");
                // The factory receives the settings before any task is queued or the handler is
                // started.
                BackgroundTaskFactory.Initialize(this.settings);

                startupTrace.Add("initializing background tasks");
                initBackgroundTasks();

                startupTrace.Add("starting background tasks");
                // The handler starts only after every pending record has been enqueued.
                BackgroundTaskHandler.Start();

                await delay(2000);

                // Only an activated device continues to the main app; all others go to supplier
                // activation.
                if (settings.Activated)
                {
                    startupTrace.Add("loading settings reader");

                    SettingsReader reader = new SettingsReader(settings);

                    try
                    {
                        /**
                         * Custom app center properties for device specific data
                         */
                        startupTrace.Add("constructing custom app center properties");
                        // Attaches client, supplier, user and device identifiers to the App Center
                        // session; the empty catch means a failure here never stops startup.
                        CustomProperties properties = new CustomProperties();
                        properties.Set("Client", reader.ClientName);
                        properties.Set("Supplier Code", settings.User.SupplierCode);

                        // Property keys are matched case-insensitively here, so "UserId" or
                        // "USERID" both match; a missing key leaves the value null.
                        string userId = settings.User.Properties.FirstOrDefault(x => x.Key.ToLower() == "userid")?.Value;
                        string userType = settings.User.Properties.FirstOrDefault(x => x.Key.ToLower() == "usertype")?.Value;

                        properties.Set("User Id", userId);
                        properties.Set("User Type", userType);
                        properties.Set("Device Id", settings.User.DeviceId);
                        properties.Set("Install Id", settings.User.InstallId);

                        startupTrace.Add("submitting custom app center properties");
                        AppCenter.SetCustomProperties(properties);
                    }
                    catch
                    {
                    }

                    // Offline mode is forced before the connection is initialized and assessed, so
                    // the assessment already sees the device as offline.
                    if (reader.OfflineMode == OfflineModes.Always)
                    {
                        settings.IsOffline = true;
                    }

                    startupTrace.Add("launching home screen");
                    ConnectionV2.Initialize(settings);
                    await ConnectionV2.Assess(false, true, true);

                    // When the assessment reports that settings were updated, this method sets no
                    // page and leaves the splash showing.
                    if (!ConnectionV2.SettingsUpdated)
                    {
                        // The files the configuration lists are renewed when changed, also right after
                        // activation, which starts here too; then the offline log is uploaded.
                        startupTrace.Add("retrieving assets");
                        // Assets are downloaded before the offline log is uploaded, and both
                        // finish before any page is shown.
                        await new AssetHelper(settings).Download();
                        await uploadLogFiles();

                        if (reader.HomeScreen == "dashboard")
                        {
                            // When link actions are not allowed, properties from a start link are
                            // discarded and the plain dashboard opens.
                            if (!reader.AllowLinkActions)
                            {
                                App.StartProperties = null;
                            }

                            if (App.StartProperties != null)
                            {
                                // The header container is populated first so the lookup can find
                                // an existing header before creating one.
                                HeaderContainer.Populate(settings);
                                await App.StartProperties.FindOrCreateAssociatedHeader();

                                if (App.StartProperties.Header == null)
                                {
                                    App.Current.MainPage = new NavigationPage(new DashboardView(null));
                                }
                                else
                                {
                                    // A clone is passed because the shared StartProperties is set
                                    // to null right after.
                                    App.Current.MainPage = new NavigationPage(new DashboardView(App.StartProperties.Clone()));
                                }

                                // Cleared so the start link is acted on only once; the return
                                // skips the plain dashboard below.
                                App.StartProperties = null;
                                return;
                            }

                            App.Current.MainPage = new NavigationPage(new DashboardView(null));
                        }
                        else
                        {
                            // Any home screen setting other than "dashboard" opens the header
                            // list.
                            App.Current.MainPage = new NavigationPage(new HeaderView());
                        }
                    }
                }
                else
                {
                    startupTrace.Add("checking permissions");
                    PermissionHandler permissionHandler = new PermissionHandler();
                    // Permissions are requested before the activation page appears.
                    await permissionHandler.CheckAndPrompt();

                    startupTrace.Add("loading supplier screen");
                    App.Current.MainPage = new NavigationPage(new ActivateSupplierView()); // navigate to activiate suppiler screen
                }
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the safe-mode screen, together with the trace
                // gathered so far.
                this.showSafeModeScreen(ex.Message, startupTrace);
            }
        }

        /// <summary>
        /// Sends the offline log, if one exists, under a per-user name and then removes both local
        /// copies. The catch keeps any failure from reaching init, so startup goes on.
        /// </summary>
        private async Task uploadLogFiles()
        {
            try
            {
                IFileSystem fileSystem = DependencyService.Get<IFileSystem>();

                // Unlike init, the "UserId" key must match exactly here; if it is missing, the
                // name starts with an underscore.
                string userId = settings.User.Properties.FirstOrDefault(x => x.Key == "UserId")?.Value;

                string localFile = fileSystem.Path + "/offlinelog.txt";

                string timestamp = DateTime.Now.ToString("yyyyMMddhhmmss");
                // The copy is named user id, underscore, a fourteen-digit stamp from the local
                // clock, then "_offlinelog.txt", so uploads from the same user stay apart.
                string namedFile = fileSystem.Path + "/" + userId + "_" + timestamp + "_offlinelog.txt";

                if (fileSystem.FileExists(localFile))
                {
                    fileSystem.Copy(localFile, namedFile);

                    SettingsReader reader = new SettingsReader(this.settings);

                    // The target folder is the client name with spaces turned into underscores.
                    string url = "ftp://" + "logs.example" + "/" + reader.ClientName.Replace(" ", "_");

                    string user = "<FTP_USER>";
                    string pass = "<FTP_PASSWORD>";

                    await Task.Delay(250);

                    DependencyService.Get<IFtpWebRequest>().Upload(url, namedFile, user, pass, "");

                    // Both files are deleted after Upload returns; if Copy or Upload throws, the
                    // catch skips these deletes and the files stay.
                    fileSystem.Delete(localFile);
                    fileSystem.Delete(namedFile);
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
        }

        /// <summary>
        /// Builds the error text as one trace label per line followed by the exception message,
        /// waits two seconds, then replaces the main page with the safe-mode view, passing the text
        /// and the last step started.
        /// </summary>
        private async void showSafeModeScreen(string message, List<string> trace)
        {
            StringBuilder builder = new StringBuilder();

            foreach (string line in trace)
            {
                builder.AppendLine(line);
            }

            builder.AppendLine(message);

            await Task.Delay(2000);
            App.Current.MainPage = new NavigationPage(new PageSafeView(true, builder.ToString(), trace.Last()));
        }

        /// <summary>
        /// Applies brand resources, then overrides theme values from saved settings. The brand
        /// flags are read before ApplyResources, and when settings is null only the brand resources
        /// apply.
        /// </summary>
        private void initResources()
        {
            bool useProcedureBackgroundColors = App.Brand.UseProcedureBackgroundColors;
            bool useProcedureLogo = App.Brand.UseProcedureLogo;

            App.Brand.ApplyResources();

            if (settings == null)
            {
                return;
            }

            SettingsReader reader = new SettingsReader(settings);

            ResourceContainer.Init(Xamarin.Forms.Application.Current.Resources);
            ResourceContainer.Set("clientName", reader.ClientName);

            // The client logo resource is set only when the brand uses procedure logos and the
            // file exists.
            if (useProcedureLogo && fileSystem.FileExists(reader.ClientLogo))
            {
                ResourceContainer.Set("clientLogo", reader.ClientLogo);
            }

            if (useProcedureBackgroundColors)
            {
                // Null setting values are skipped, so the brand's resource for that key stays in
                // place.
                if (reader.BackcolorDark != null) ResourceContainer.Set("colorBackgroundDark", reader.BackcolorDark);
                if (reader.BackcolorLight != null) ResourceContainer.Set("colorBackgroundLight", reader.BackcolorLight);
            }

            if (reader.InputSelectedBackground != null) ResourceContainer.Set("colorInputSelectedBackground", reader.InputSelectedBackground);
            if (reader.FontcolorDark != null) ResourceContainer.Set("fontDark", reader.FontcolorDark);
            if (reader.FontcolorLight != null) ResourceContainer.Set("fontLight", reader.FontcolorLight);
            if (reader.UOM1Color != null) ResourceContainer.Set("colorUom1", reader.UOM1Color);
            if (reader.UOM2Color != null) ResourceContainer.Set("colorUom2", reader.UOM2Color);
            if (reader.UOM3Color != null) ResourceContainer.Set("colorUom3", reader.UOM3Color);
            if (reader.ComponentBackcolor != null) ResourceContainer.Set("componentBackcolor", reader.ComponentBackcolor);
            if (reader.ComponentForecolor != null) ResourceContainer.Set("componentForecolor", reader.ComponentForecolor);
            if (reader.ComponentText != null) ResourceContainer.Set("componentText", reader.ComponentText);
            if (reader.PrebookBackcolor != null) ResourceContainer.Set("prebookBackcolor", reader.PrebookBackcolor);
            if (reader.PrebookForecolor != null) ResourceContainer.Set("prebookForecolor", reader.PrebookForecolor);
            if (reader.PrebookText != null) ResourceContainer.Set("prebookText", reader.PrebookText);
            if (reader.HistoryBackcolor != null) ResourceContainer.Set("historyBackcolor", reader.HistoryBackcolor);
            if (reader.HistoryForecolor != null) ResourceContainer.Set("historyForecolor", reader.HistoryForecolor);
            if (reader.HistoryText != null) ResourceContainer.Set("historyText", reader.HistoryText);
        }

        /// <summary>
        /// Rebuilds the background sync queue from local storage. Records marked deleted that no
        /// longer need sync are purged, together with their children, and records that still need
        /// sync are enqueued, each parent before its own children.
        /// </summary>
        private void initBackgroundTasks()
        {
            startupTrace.Add("creating repositories");
            Repository<Order> repo = new Repository<Order>();
            Repository<Item> itemRepo = new Repository<Item>();

            startupTrace.Add("getting all orders");
            List<Order> orders = repo.Get();

            startupTrace.Add("checking orders");

            foreach (Order order in orders)
            {
                startupTrace.Add("checking if deleted");

                // A deleted order that is already synced is removed with all its items, and the
                // loop skips to the next order.
                if (order.Deleted && !order.RequiresSync)
                {
                    repo.Delete(order);
                    itemRepo.Delete(x => x.ParentID == order.ID);
                    continue;
                }

                startupTrace.Add("checking for sync");

                // A deleted order still pending sync falls through here and is queued, so its
                // deletion can still be sent.
                if (order.RequiresSync)
                {
                    // we don't set RequiredSync here
                    BackgroundTaskHandler.Enqueue(order);
                }

                startupTrace.Add("getting order items");

                List<Item> items = itemRepo.Get(x => x.ParentID == order.ID);

                startupTrace.Add("looping on items");

                // Items are walked from last to first. Each one gets its Order reference set
                // before it is checked or queued.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    Item item = items[i];
                    item.Order = order;

                    startupTrace.Add("checking item delete");

                    // Item purges follow the same rule as orders: deleted and already synced means
                    // removed rather than queued.
                    if (item.Deleted && !item.RequiresSync)
                    {
                        itemRepo.Delete(item);
                        continue;
                    }

                    startupTrace.Add("checking item sync");

                    if (item.RequiresSync)
                    {
                        BackgroundTaskHandler.Enqueue(item);
                    }
                }
            }

            startupTrace.Add("creating ar repos");
            Repository<AR> arRepo = new Repository<AR>();
            Repository<Payment> arPaymentRepo = new Repository<Payment>();

            startupTrace.Add("getting all ar");
            List<AR> ars = arRepo.Get();

            foreach (AR ar in ars)
            {
                startupTrace.Add("checking ar deleted");

                // AR records and their payments follow the same purge-or-queue rules as orders and
                // items.
                if (ar.Deleted && !ar.RequiresSync)
                {
                    arRepo.Delete(ar);
                    arPaymentRepo.Delete(x => x.ParentID == ar.ID);
                    continue;
                }

                startupTrace.Add("checking ar sync");

                if (ar.RequiresSync)
                {
                    BackgroundTaskHandler.Enqueue(ar);
                }

                startupTrace.Add("getting ar payments");

                List<Payment> payments = arPaymentRepo.Get(x => x.ParentID == ar.ID);

                for (int i = payments.Count - 1; i >= 0; i--)
                {
                    Payment arPayment = payments[i];
                    // The payment's AR reference is set before it is checked or queued.
                    arPayment.AR = ar;

                    startupTrace.Add("checking ar delete");

                    if (arPayment.Deleted && !arPayment.RequiresSync)
                    {
                        arPaymentRepo.Delete(arPayment);
                        continue;
                    }

                    startupTrace.Add("checking ar sync");

                    if (arPayment.RequiresSync)
                    {
                        BackgroundTaskHandler.Enqueue(arPayment);
                    }
                }
            }

            startupTrace.Add("creating favorite repos");
            Repository<Ordering.Favorites.Favorite> favoriteRepo = new Repository<Ordering.Favorites.Favorite>();

            startupTrace.Add("getting favorites");
            List<Ordering.Favorites.Favorite> dbFavorites = favoriteRepo.Get();

            startupTrace.Add("looping on favorites");

            // Favorites are only queued when they need sync; none are purged here.
            foreach (Ordering.Favorites.Favorite dbFav in dbFavorites)
            {
                startupTrace.Add("checking favorite sync");

                if (dbFav.RequiresSync)
                {
                    BackgroundTaskHandler.Enqueue(dbFav);
                }
            }
        }
    }
}
