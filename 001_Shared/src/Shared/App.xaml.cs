/*
 * Boots the app: the constructor stores the brand and customizer in static properties, subscribes
 * to connection events, loads the XAML, starts AppCenter, initializes the Honeywell scanner and
 * hands control to ApplicationEntry. The lifecycle overrides set the page background from the OS
 * theme and then broadcast OnStart, OnSleep or OnResume through MessagingCenter. An incoming deep
 * link is kept in the static StartProperties, which StartWithUrlRequest reports. On iOS, a link
 * that arrives long after launch also reruns ApplicationEntry.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using P42.Utils;

namespace Shared
{
    using Scandit   = Scanners.Scandit;
    using Data;
    using ViewModels;
    using Connectivity;
    using Microsoft.AppCenter;
    using Microsoft.AppCenter.Analytics;
    using Microsoft.AppCenter.Crashes;
    using Shared.ServiceInterfaces;
    using Shared.Customization;
    using Shared.AppLinking;

    public partial class App : Application
    {
        /// <summary>
        /// These names are sent with the App as sender, and subscribers must use the exact same
        /// strings to receive the lifecycle events.
        /// </summary>
        public class MessageKeys 
        {
            public const string OnStart = "OnStart";
            public const string OnSleep = "OnSleep";
            public const string OnResume = "OnResume";
        }

        public static IBrand Brand{ get { return _brand; } }
        public static Shared.Customization.ICustomizer Customizer { get { return _customizer; } }
        private static IBrand _brand;
        private static Shared.Customization.ICustomizer _customizer;

        private Shared.ServiceInterfaces.IFileSystem FileSystem
        {
            get
            {
                return DependencyService.Get<Shared.ServiceInterfaces.IFileSystem>();
            }
        }

        public static double ScreenWidth;
        public static double ScreenHeight;

        private DateTime applicationLaunchDateTime;

        public static Shared.AppLinking.AppLinkProperties StartProperties;

        Scanners.HoneywellScanner scanner = new Scanners.HoneywellScanner();

        public App(IBrand brand, Shared.Customization.ICustomizer customizer = null)
        {

            var debugInfo = Shared.Data.M4Debugging.Read();

            // These are stored before ApplicationEntry.Start below, so the static Brand and
            // Customizer are already set when it runs.
            _brand = brand;
            _customizer = customizer;

            ConnectionV2.Subscribe(onConnectionStateUpdated, onModeChanged);

            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            // This loads the XAML resources, including the "pageStyle" style that setTheme later
            // edits.
            InitializeComponent();

            var androidKey = brand.AppCenterKeyAndroid;
            var iosKey = brand.AppCenterKeyIOS;

            // A failure to start AppCenter is swallowed, so startup continues without analytics or
            // crash reporting.
            try
            {
                AppCenter.Start($"android={androidKey};ios={iosKey};",
                typeof(Analytics), typeof(Crashes));
            }
            catch
            {

            }

            scanner.Initialize();
            var applicationEntry = new ApplicationEntry();
            applicationEntry.Start(this);
            
            // This is taken after ApplicationEntry.Start returns, and OnAppLinkRequestReceived
            // measures its 30 second window from this moment.
            applicationLaunchDateTime = DateTime.Now;

            DependencyService.Register<Shared.Scanners.Scandit.Services.IMessageService,Shared.Scanners.Scandit.Services.MessageService>();
        }



        /// <summary>
        /// OnAppLinkRequestReceived is called when app is started with a link
        /// the link isn't catched with the start method, so this calls the start
        /// again when too much time has elapsed since the start
        /// </summary>
        /// <param name="uri"></param>
        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            StartProperties = new AppLinkProperties(uri);
            base.OnAppLinkRequestReceived(uri);
            // ios does not reset the application when with a universal url, android does
            if (Device.RuntimePlatform == Device.iOS)
            {
                // For example, a link arriving 45 seconds after launch reruns ApplicationEntry,
                // while one arriving at 10 seconds does not.
                if ( DateTime.Now.Subtract(applicationLaunchDateTime).TotalSeconds > 30)
                {
                    var applicationEntry = new ApplicationEntry();
                    applicationEntry.Start(this);

                }
            }
        }



        public static bool StartWithUrlRequest
        {
            get
            {
                // This is true once any app link has been received, since nothing here clears
                // StartProperties.
                return (StartProperties != null) ? true : false;
            }
        }

        private async void onConnectionStateUpdated(bool successful)
        {
        }

        private async void onModeChanged()
        {
            // The last entry of the navigation stack is the page on top, and its view model is
            // asked to refresh the header.
            Page currentPage = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Last();
            if (currentPage.BindingContext is Shared.ViewModels.Base.BaseViewModel)
                (currentPage.BindingContext as Shared.ViewModels.Base.BaseViewModel).NotifyHeaderChanges();
        }

        protected override async void OnStart()
        {
            // Handle when your app starts
            var requestedTheme =  Current.RequestedTheme;
            
                setTheme(requestedTheme);

            // The message is sent after the theme is applied, so subscribers already see the
            // updated page style.
            MessagingCenter.Send(this, MessageKeys.OnStart);
            
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            MessagingCenter.Send(this, MessageKeys.OnSleep);
        }

        protected override async void OnResume()
        {
            // Handle when your app resumes

            var requestedTheme =  Current.RequestedTheme;
            
                setTheme(requestedTheme);

            MessagingCenter.Send(this, MessageKeys.OnResume);

        }

        /// <summary>
        /// Changes the BackgroundColor setter of the shared "pageStyle" in place: Light gives
        /// white, while Dark or Unspecified give black.
        /// </summary>
        private void setTheme(OSAppTheme theme)
        {
            var style = Resources["pageStyle"] as Style;
            var setter = style.Setters.FirstOrDefault(x => x.Property.PropertyName == "BackgroundColor");
            
            if (theme == OSAppTheme.Light)
                setter.Value = Color.White;
            else
                setter.Value = Color.Black;

        }

        /// <summary>
        /// Makes the same edit keyed on the app's own Theme enum: Light gives white and any other
        /// value gives black.
        /// </summary>
        private void setTheme(Theme theme)
        {
            var style = Resources["pageStyle"] as Style;
            var setter = style.Setters.FirstOrDefault(x => x.Property.PropertyName == "BackgroundColor");
            if (theme == Theme.Light)
                setter.Value = Color.White;
            else
                setter.Value = Color.Black;

        }

    }
}
