// The phone's stand-in: what the Android head (MainActivity, Forms.Init, LoadApplication) does to
// start the app: Xamarin.Forms platform setup, the app's platform services, then the app itself.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using Shared.ServiceInterfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public static class HostPlatform
    {
        static Screen screen;

        /// <summary>Where the Host writes its lines (pages, [audio] ..., !! errors); tests may replace it.</summary>
        public static Action<string> Log = line => Console.WriteLine(line);

        /// <summary>The app's unhandled exceptions, in order.</summary>
        public static ConcurrentQueue<Exception> Errors { get; } = new ConcurrentQueue<Exception>();

        /// <summary>The app's data folder (IFileSystem.Path).</summary>
        public static string DataFolder { get; private set; }

        internal static UiThread Ui { get; private set; }

        /// <summary>Sets up Xamarin.Forms on the Host's UI thread and registers the app's services over dataFolder.</summary>
        public static void Init(string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder).TrimEnd('/');
            Directory.CreateDirectory(DataFolder);
            if (Ui == null)
            {
                Ui = new UiThread { Error = Report };
                Device.PlatformServices = new HostPlatformServices(Ui);
                Device.Info = new HostDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlags(Array.Empty<string>());
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new HostSystemResources());
            }
            DependencyService.RegisterSingleton<IFileSystem>(new HostFileSystem(DataFolder));
            DependencyService.RegisterSingleton<IDevice>(new HostDevice(DataFolder));
            DependencyService.RegisterSingleton<IAudio>(new HostAudio());
            DependencyService.RegisterSingleton<IBluetooth>(new HostBluetooth(DataFolder));
            DependencyService.RegisterSingleton<IDownloader>(new HostDownloader());
            DependencyService.RegisterSingleton<IFtpWebRequest>(new HostFtp(DataFolder));
        }

        /// <summary>
        /// Creates the app (ApplicationFactory().Create()), starts it on the UI thread, waits until it
        /// has settled and returns the screen. Throws what the app's constructor or OnStart throws.
        /// onChange (e.g. a printer) gets each page shown while waiting, now and later (Screen.OnChange).
        /// </summary>
        public static Screen Start(Action<string> onChange = null)
        {
            if (Ui == null)
                throw new InvalidOperationException("Call HostPlatform.Init first");
            screen?.Detach();
            var started = screen = Ui.Invoke(() => new Screen(Ui) { OnChange = onChange });
            screen.Act(() =>
            {
                var app = new ELRANEX4.ApplicationFactory().Create();
                if (Application.Current != app)
                    Application.Current = app;
                started.App = app;
                app.SendStart();
            }, true);
            return screen;
        }

        static void Report(Exception error)
        {
            while ((error is TargetInvocationException || error is AggregateException) && error.InnerException != null)
                error = error.InnerException;
            Errors.Enqueue(error);
            Log("!! " + error.Message);
        }
    }
}
