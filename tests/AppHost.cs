using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Host;
using Shared.Background.Tasks;
using Shared.Data;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Containers;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Architects;
using Shared.Setup.Config.Properties;
using Shared.Setup;
using Xunit;
using Type = Shared.Ordering.Auxiliary.Type;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the app on the Host's platform stand-in over a fresh data folder. The app keeps its
    /// settings, database, queue and headers in static state, so each start clears them first, as a
    /// new process would.
    /// </summary>
    public static class AppHost
    {
        public static string NewDataFolder()
        {
            return Path.Combine(Path.GetTempPath(), "elranex4-tests", Guid.NewGuid().ToString("N"));
        }

        public static void Init(string dataFolder, string serviceUrl = "http://127.0.0.1:9")
        {
            Environment.SetEnvironmentVariable("ELRANEX4_SERVICE_URL", serviceUrl);
            HostPlatform.Init(dataFolder);
            Settings.Instance = null;
            Database.Instance = null;
            BackgroundTaskHandler.Clear();
            HeaderContainer.All.Clear();
        }

        /// <summary>A service that is down: each connection is closed unanswered; tried is set once path is asked.</summary>
        public static string Down(string path, ManualResetEventSlim tried)
        {
            var down = new TcpListener(IPAddress.Loopback, 0);
            down.Start();
            new Thread(() =>
            {
                while (true)
                    using (var client = down.AcceptTcpClient())
                        if (new StreamReader(client.GetStream()).ReadLine()?.Contains(path) == true)
                            tried.Set();
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + ((IPEndPoint)down.LocalEndpoint).Port;
        }

        /// <summary>
        /// Stores the settings of a device activated for the sample supplier.
        /// </summary>
        public static void Activate(string homeScreen, params (string Key, string Value)[] properties)
        {
            var settings = Settings.Instance;
            settings.Activated = true;
            settings.User.SupplierCode = "ELTETIA17";
            settings.User.DeviceId = "test-device";
            settings.Configuration.Properties.Add(new Property { Key = "HomeScreen", Value = homeScreen });
            foreach (var property in properties)
                settings.Configuration.Properties.Add(new Property { Key = property.Key, Value = property.Value });
            settings.Save();
        }

        public static Order NewOrder(string customerNumber, string customerName)
        {
            var order = new Order(Settings.Instance.User, new HeaderArchitect());
            order.Customers.Add(new Customer { Number = customerNumber, Name = customerName });
            order.Types.Add(new Type { Key = "1", Value = "REG", Description = "Regular" });
            order.Save(true);
            return order;
        }

        public static Screen Start(string dataFolder, string serviceUrl = "http://127.0.0.1:9")
        {
            Init(dataFolder, serviceUrl);
            return HostPlatform.Start();
        }

        /// <summary>
        /// Starts the app over dataFolder and activates it as user on ActivateSupplierView; home is
        /// the page then shown.
        /// </summary>
        public static Screen Activated(string dataFolder, string serviceUrl, string user = "rep1", string home = "Shared.Views.Headers.HeaderView")
        {
            var screen = Start(dataFolder, serviceUrl);
            Assert.True(screen.WaitFor("ActivateSupplierView"), screen.Text);
            screen.Enter("entryUserId", user);
            screen.Tap("ACTIVATE");
            Assert.True(screen.WaitFor(home), screen.Text);
            return screen;
        }

        /// <summary>
        /// A new user of the dashboard home (rep3) makes an order of type for customer, whose
        /// dashboard is then shown.
        /// </summary>
        public static Screen Dashboard(string serviceUrl, string customer, string type = "Regular order", string folder = null)
        {
            var screen = Activated(folder ?? NewDataFolder(), serviceUrl, "rep3", "ActiveDashboardViewV2");
            Create(screen, customer, type, "TAP TO CREATE NEW");
            Assert.True(screen.WaitFor("Shared.Views.Dashboards.OrderDashboardView"), screen.Text);
            return screen;
        }

        /// <summary>
        /// Creates an order as the rep does: start (NEW), the customer, then the type.
        /// </summary>
        public static void Create(Screen screen, string customer, string type, string start = "NEW")
        {
            screen.Tap(start);
            Assert.True(screen.WaitFor("CustomerBrowseView"), screen.Text);
            screen.Tap(customer);
            Assert.True(screen.WaitFor(type), screen.Text);
            screen.Tap(type);
        }
    }
}
