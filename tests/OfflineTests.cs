/*
 * Exercises offline operation against a service running over a copied sample data folder that the
 * tests may edit. It covers downloading offline data, the data age threshold, the SQLite procedure
 * runner, asset re-download on change, and the polling of a disabled device. Offline and online
 * answers are compared by switching Settings.Instance.IsOffline around the same WebApi calls.
 * Tests that change the service's files restore them, because one copy, kept in
 * CopiedServiceFixture.Folder, serves the whole class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using ServerApp = Server.ServerApp;
using Shared.Data;
using Shared.Data.Repositories;
using Shared.Helpers.Offline;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.Setup.Config.Properties;
using Shared.WebApi;
using Shared.WebApi.Objects;
using Shared.WebApi.Offline.DB;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The service over a copy of its sample data (assets included) that a test may change.
    /// </summary>
    public class CopiedServiceFixture : ServiceFixture
    {
        /// <summary>
        /// copy() runs as the base constructor's argument, so the folder is filled before the
        /// service starts over it.
        /// </summary>
        public CopiedServiceFixture() : base(copy())
        {
        }

        /// <summary>
        /// Kept static so that tests can reach the served files, such as assets and suppliers.json,
        /// to change them.
        /// </summary>
        public static string Folder { get; private set; }

        private static string copy()
        {
            // The sample data sits in a data folder beside the server assembly; every file under
            // it, subfolders included, is copied at the same relative path.
            var source = Path.Combine(Path.GetDirectoryName(typeof(ServerApp).Assembly.Location), "data");
            Folder = AppHost.NewDataFolder();
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(Folder, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return Folder;
        }
    }

    public class OfflineTests : IClassFixture<CopiedServiceFixture>
    {
        private readonly CopiedServiceFixture service;

        public OfflineTests(CopiedServiceFixture service)
        {
            this.service = service;
        }


        [Fact]
        public void RequestedDataIsDownloadedAndAnswersOfflineAsTheServiceDoes()
        {
            var folder = AppHost.NewDataFolder();
            var screen = AppHost.Activated(folder, service.Url);
            screen.Tap("MENU");
            screen.Tap("GO OFFLINE");
            // GO OFFLINE first offers to request data for the user's customers, and the download
            // must finish before the header shows offline.
            Assert.True(screen.WaitFor("Request offline data for your 4 customers?"), screen.Text);
            screen.Tap("REQUEST");
            Assert.True(screen.WaitFor("the offline data is downloaded"), screen.Text);
            screen.Tap("OK");
            Assert.True(screen.WaitFor("[OFFLINE]"), screen.Text);

            // The new order's customers, types and parameters come from the device too.
            screen.Tap("NEW");
            Assert.True(screen.WaitFor("Harbor"), screen.Text);
            screen.Tap("Harbor");
            Assert.True(screen.WaitFor("Regular order"), screen.Text);
            screen.Tap("Regular order");
            Assert.True(screen.WaitFor("Shared.Views.Ordering.OrderView"), screen.Text);

            var order = new Repository<Order>().Get().Single();
            var api = new WebApiItem(Settings.Instance);
            foreach (var (filter, value) in new[] { (new Filter(), "soda"), (new Filter(new List<Category> { new Category("BEV") }), ""), (new Filter(new List<Category> { new Category("BEV-SODA") }), ""), (new Filter(), "") })
            {
                // Each search runs offline and then online with the same filter and text; the flag
                // is switched between the calls, and each call is compared with the other.
                Settings.Instance.IsOffline = true;
                var offline = api.Search(Settings.Instance.User, order, filter, value).Result;
                Settings.Instance.IsOffline = false;
                var online = api.Search(Settings.Instance.User, order, filter, value).Result;
                Assert.NotEmpty(online.ItemDetails);
                // Items must match in order by number, description and their single tile action's
                // text.
                Assert.Equal(online.ItemDetails.Select(x => x.Number + x.Description + x.TileActions.Single().Text), offline.ItemDetails.Select(x => x.Number + x.Description + x.TileActions.Single().Text));
                Assert.Equal(online.ItemSetDisplay?.Type, offline.ItemSetDisplay?.Type);
            }

            // So do the categories, browsing (all of its categories, its text) and the order's totals and tiles.
            var user = Settings.Instance.User;
            // Serialises the categories, two browse requests and the order's totals and tiles into
            // one JSON string, so offline and online answers compare in a single assertion.
            string answers()
            {
                var categories = new WebApiCategory(Settings.Instance);
                var top = categories.Get(user, order, new List<Category>()).Result;
                var parameters = new WebApiOrder(Settings.Instance).Parameters(user, order.Customers, order.Types).Result;
                return JsonConvert.SerializeObject(new
                {
                    top.CategorySet,
                    top.Categories,
                    beverages = categories.Get(user, order, new List<Category> { new Category("BEV") }).Result.Categories,
                    browsed = new[] { new BrowseRequestParameters { Keywords = { "BEV" } }, new BrowseRequestParameters { Keywords = { "BEV", "BEV-SODA" }, Text = "COLA" } }
                        .Select(x => api.Browse(user, order, x).Result.BrowsableItems).Select(x => new { items = x.Items.Select(i => i.Number + i.GroupLink), x.Parameters, x.Filters, x.Sorts }),
                    parameters.Totals,
                    tiles = parameters.DashboardItems.Select(x => x.Text + x.Action + x.Parameters),
                });
            }
            // The offline answers are gathered first, then the online ones, and the two strings
            // must be identical.
            Settings.Instance.IsOffline = true;
            var offlineAnswers = answers();
            Settings.Instance.IsOffline = false;
            Assert.Equal(answers(), offlineAnswers);
            // The soft drinks PDF link has to be present in the offline answers.
            Assert.Contains("soft-drinks.pdf", offlineAnswers);

            // The next start uploads the offline log under the user's name, and clears it.
            Assert.True(AppHost.Start(folder, service.Url).WaitFor("Shared.Views.Headers.HeaderView"));
            Assert.False(File.Exists(Path.Combine(folder, "offlinelog.txt")));
            // Exactly one uploaded log, named with rep1 first, must be under the folder's ftp
            // directory.
            Assert.Single(Directory.GetFiles(Path.Combine(folder, "ftp"), "rep1_*_offlinelog.txt"));
        }

        [Fact]
        public void DataIsNewOnlyWhenTheServiceDataIsOlderThanTheThreshold()
        {
            AppHost.Activated(AppHost.NewDataFolder(), service.Url);
            var settings = Settings.Instance;
            var api = new WebApiOfflineV2();
            // Requesting data for one customer makes the service build it, giving a build time to
            // measure the previous date against.
            api.RequestOfflineData(settings.User, new List<string> { "C1001" }).Wait();
            var built = api.GetOfflineDataDateTime(settings.User, new SettingsReader(settings).OfflineURL).Result.Value;
            var helper = new OfflineHelper(null, settings);

            // The sample's threshold is 1440 minutes.
            foreach (var (previous, isNew) in new (DateTime?, bool)[] { (null, true), (built.AddMinutes(-1439), false), (built.AddMinutes(-1440), true), (built, false) })
            {
                // Worked cases at 1440 minutes: no previous date counts as new, 1439 minutes older
                // is not new, exactly 1440 minutes older is new, and the same time is not new.
                settings.Offline.PreviousDataDateTime = previous;
                Assert.Equal(isNew, helper.IsDataNew().Result);
            }
        }

        /// <summary>
        /// Builds a fresh offline.sql with a table t of three rows and an empty log, writes a
        /// sub.sql that logs one entry, and runs the given procedure with the values as parameters.
        /// </summary>
        private static List<SQLiteResult> run(string procedure, params (string, string)[] values)
        {
            var folder = AppHost.NewDataFolder();
            AppHost.Init(folder);
            Directory.CreateDirectory(Path.Combine(folder, "Offline"));
            using (var db = new SQLiteConnection(Path.Combine(folder, "Offline", "offline.sql")))
            {
                db.Execute("create table t (kind, name)");
                db.Execute("create table log (entry)");
                foreach (var (kind, name) in new[] { ("a", "one"), ("a", "two"), ("b", "three") })
                    db.Execute("insert into t values (?, ?)", kind, name);
            }
            File.WriteAllText(Path.Combine(folder, "Offline", "sub.sql"), "insert into log values ('sub ran');\n");
            File.WriteAllText(Path.Combine(folder, "Offline", "main.sql"), procedure);
            var sqlProcedure = new SQLiteProcedure("main.sql");
            var results = sqlProcedure.Execute(Settings.Instance.User, values.Select(x => new ClientOfflineProperty(x.Item1, x.Item2)).ToList());
            // LastError is appended as an "error" table so that the caller reads it through the
            // same Rows helper.
            results.Add(new SQLiteResult { TableName = "error", Rows = { new Dictionary<string, object> { ["error"] = sqlProcedure.LastError } } });
            return results;
        }

        [Fact]
        public void ProcedureLinesSetTestRunAndStopAtTheFirstError()
        {
            var procedure = "-- counts the kind's rows\nparam @kind;\nset @count = select count(*) from t where kind = @kind;\nset @label = 'many';\n"
                + "if @count > 1 then;\nrun(sub.sql);\nselect @label as label, name from t where kind = @kind;\nend if;\nselect entry from log;\n";

            // Kind a counts 2, so the if-block runs sub.sql and selects both a rows labelled many,
            // and the final select returns the entry sub.sql logged.
            var many = run(procedure, ("@kind", "a"));
            Assert.Equal(new[] { "many one", "many two" }, many.Rows("t").Select(x => x["label"] + " " + x["name"]));
            Assert.Equal("sub ran", many.Rows("log").Single()["entry"]);

            // Kind b counts 1, so the block is skipped: there are no t rows and no log entry.
            var one = run(procedure, ("@kind", "b"));
            Assert.Empty(one.Rows("t"));
            Assert.Empty(one.Rows("log"));

            var failed = run("insert into log values ('first');\nselect * from missing;\ninsert into log values ('second');\nselect entry from log;\n");
            Assert.Contains("missing", (string)failed.Rows("error").Single()["error"]);
            // The error names the missing table, and the log returns no rows because the steps
            // after the failure are not run.
            Assert.Empty(failed.Rows("log"));

            // A name ends at an operator as at a space.
            Assert.Equal(new[] { "@a", "@b" }, new SQLiteLine("set @a=@b+1").Variables);
        }

        [Fact]
        public void AnAssetIsDownloadedAgainOnlyWhenItChanged()
        {
            var folder = AppHost.NewDataFolder();
            AppHost.Init(folder, service.Url);
            AssetLibrary.Reset();
            AppHost.Activate("headers");
            // The asset's URL points at the copied service's Assets path, which serves the file
            // from the assets folder.
            Settings.Instance.Configuration.Assets.Add(new Asset { Value = service.Url + "/Assets/route-map.png" });
            Settings.Instance.Save();
            var downloaded = Path.Combine(folder, "route-map.png");
            var served = Path.Combine(CopiedServiceFixture.Folder, "assets", "route-map.png");

            // Three starts: the first downloads the asset, the second, with nothing changed, does
            // not, and the third downloads again after the served file's write time moves. The
            // local copy is deleted each round so that its presence shows a download.
            foreach (var (change, expected) in new[] { (false, true), (false, false), (true, true) })
            {
                File.Delete(downloaded);
                if (change)
                    File.SetLastWriteTimeUtc(served, DateTime.UtcNow.AddMinutes(-5));
                var screen = AppHost.Start(folder, service.Url);
                Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
                Assert.Equal(expected, File.Exists(downloaded));
                // In every round the stored FileName is the last segment of the URL.
                Assert.Equal("route-map.png", Settings.Instance.Configuration.Assets.Single().FileName);
            }
        }

        [Fact]
        public void ADisabledDeviceReturnsHomeOnceTheSupplierEnablesIt()
        {
            var suppliers = Path.Combine(CopiedServiceFixture.Folder, "suppliers.json");
            var enabled = File.ReadAllText(suppliers);
            // The marker matches rep1's entry in suppliers.json; turning its Disabled value to
            // true disables the device on the service.
            var mark = "\"UserId\": \"rep1\", \"UserType\": \"rep\", \"Application\": \"Standard\", \"Disabled\": ";
            File.WriteAllText(suppliers, enabled.Replace(mark + "false", mark + "true"));
            try
            {
                // Activation lands on the disabled status page instead of the headers home.
                var screen = AppHost.Activated(AppHost.NewDataFolder(), service.Url, home: "Shared.Views.Status.StatusDisabledView");

                // A poll that finds the service down waits for the next one.
                var tried = new ManualResetEventSlim();
                // Points the app at a listener that closes each connection unanswered; tried is
                // set once a status poll arrives there, so the app is shown to keep polling.
                Environment.SetEnvironmentVariable("ELRANEX4_SERVICE_URL", AppHost.Down("/Ping/Status", tried));
                Assert.True(tried.Wait(10000));
                // Re-enabling the entry and pointing back at the service lets the next poll return
                // the app home.
                File.WriteAllText(suppliers, enabled);
                Environment.SetEnvironmentVariable("ELRANEX4_SERVICE_URL", service.Url);
                Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
                Assert.False(Settings.Instance.IsDisabled);
            }
            finally
            {
                // The file is restored even when an assertion fails, because the copied service
                // stays in use for the rest of the class.
                File.WriteAllText(suppliers, enabled);
            }
        }
    }
}
