/*
 * Drives the app against the fixture's server: it seeds an AR record holding one customer and one
 * type, starts the app on the header screen, opens the customer and checks the balance and an
 * invoice line shown, then enters cash, check and check number and saves. It then checks the
 * stored record's values and that its RequiresSync flag clears.
 */
using System.Linq;
using Shared.Data.Repositories;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Xunit;
using Type = Shared.Ordering.Auxiliary.Type;

namespace Tests
{
    public class ARTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;

        public ARTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void AnARRecordOpensFromHomeWithTheServicesDetailsAndSendsTheCashAndCheck()
        {
            var folder = AppHost.NewDataFolder();
            AppHost.Init(folder, service.Url);
            AppHost.Activate("headers");
            var ar = new AR();
            ar.Customers.Add(new Customer { Number = "C1001", Name = "Harbor Street Market" });
            ar.Types.Add(new Type { Key = "9", Value = "AR", Description = "Accounts receivable" });
            ar.ForceSave();

            var screen = AppHost.Start(folder, service.Url);
            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
            screen.Tap("Harbor Street Market");
            Assert.True(screen.WaitFor("Balance: 508.95"), screen.Text);
            Assert.Contains("INV-50042  2024-05-20  $96.15", screen.Text);

            screen.Enter("entryCash", "25.50");
            screen.Enter("entryCheck", "100");
            screen.Enter("entryCheckNumber", "1042");
            screen.Tap("SAVE");

            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
            var stored = new Repository<AR>().Get().Single();
            // Comparing one tuple checks all three stored fields in a single assertion; 25.50
            // typed in the entry is expected back as the float 25.5.
            Assert.Equal((25.5f, 100f, "1042"), (stored.Cash, stored.Check, stored.CheckNumber));
            // Reloads the record up to 100 times, 100 ms apart (about ten seconds), stopping once
            // RequiresSync is false; the assertion after the loop fails if it never clears.
            for (int i = 0; i < 100 && new Repository<AR>().Get().Single().RequiresSync; i++)
                System.Threading.Thread.Sleep(100);
            Assert.False(new Repository<AR>().Get().Single().RequiresSync);
        }
    }
}
