// The phone's stand-in: what Xamarin.Forms.Platform.Android's Forms.Init sets up for Xamarin.Forms
// (platform services, device info, animation ticker, system styles), here on the Host's UI thread.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    sealed class HostPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly UiThread ui;

        public HostPlatformServices(UiThread ui) => this.ui = ui;

        public bool IsInvokeRequired => !ui.IsCurrent;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(action);

        public Ticker CreateTicker() => new HostTicker(ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            http.GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Throws NotSupportedException in this stub, whereas Android returns an isolated storage
        /// store for the app.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// Only logs the URI in this stub; Android opens it in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => HostPlatform.Log("[open] " + uri);

        // A timer due within 2 s, started by an action's work, counts as that action's work until it
        // first fires, so that Screen.WaitIdle waits for it.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var flow = ui.IsCurrent ? SynchronizationContext.Current as UiThread.Flow : null;
            bool pending = flow != null && interval <= TimeSpan.FromSeconds(2);
            if (pending)
                flow.OperationStarted();
            SynchronizationContext context = flow ?? (SynchronizationContext)ui;
            Timer timer = null;
            timer = new Timer(_ => context.Post(__ =>
            {
                if (pending)
                {
                    pending = false;
                    flow.OperationCompleted();
                }
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }, null), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => HostPlatform.Log("[quit]");

        /// <summary>
        /// Every view measures at most 100 by 20 in this stub, whatever it holds; Android measures
        /// the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(100, widthConstraint), Math.Min(20, heightConstraint)));
    }

    /// <summary>Drives Xamarin.Forms animations: a 16 ms timer that signals on the UI thread.</summary>
    sealed class HostTicker : Ticker
    {
        readonly UiThread ui;
        Timer timer;

        public HostTicker(UiThread ui) => this.ui = ui;

        protected override void EnableTimer() =>
            timer = new Timer(_ => ui.Post(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>A phone-sized portrait screen at density 3.</summary>
    sealed class HostDeviceInfo : DeviceInfo
    {
        public HostDeviceInfo() => CurrentOrientation = DeviceOrientation.Portrait;
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>The platform's Device.Styles (TitleStyle, BodyStyle, ...).</summary>
    sealed class HostSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey,
                Device.Styles.BodyStyleKey, Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey,
                Device.Styles.ListItemDetailTextStyleKey })
                dictionary[key] = new Style(typeof(Label));
            return dictionary;
        }
    }
}
