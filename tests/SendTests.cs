/*
 * Checks sending, deleting, printing, order instructions and background sync through the Host,
 * comparing each local record with the service's own record from serverOrder. storeOrder keeps one
 * data folder in a field, so a test that calls it twice gets both orders in one folder and
 * activates only once. Orders are stored before AppHost.Start, so the app loads them as it starts.
 * serverOrder posts an order key to /Send/Status and returns the JSON root, which the tests read
 * for the confirmation number, the items and the sync flags.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Host;
using Shared.Data.Repositories;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Ordering.Senders;
using Shared.Setup;
using Xunit;

namespace Tests
{
    public class SendTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;
        /// <summary>
        /// Null until the first storeOrder call; xUnit builds a new instance for each test, so each
        /// test starts a folder of its own.
        /// </summary>
        private string folder;

        public SendTests(ServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// An activated device (background send) with one order of an item, stored before the app starts.
        /// </summary>
        private Order storeOrder(string customerNumber, string customerName)
        {
            folder ??= AppHost.NewDataFolder();
            AppHost.Init(folder);
            // Activates with the background send method only on the first call; a second order in
            // the same folder reuses that activation.
            if (!Settings.Instance.Activated)
                AppHost.Activate("headers", ("SendMethod", "background"));
            var order = AppHost.NewOrder(customerNumber, customerName);
            var item = new Item(order, "10010") { Qty = 2, UOM = 1 };
            // Details are set in place, so the item has a description and price without a lookup.
            item.Details = new ItemDetail { Number = "10010", Description = "Cola 12 oz can, 24 pack", UPC1 = "012345100101", SRP1 = 12.99f, Cost1 = 8.4f };
            item.Save();
            return order;
        }

        /// <summary>
        /// Returns null once the order record is removed, as the delete test checks.
        /// </summary>
        private static Order stored(Order order) => new Repository<Order>().Get(x => x.ID == order.ID).SingleOrDefault();

        private JsonElement serverOrder(string key)
        {
            var body = JsonSerializer.Serialize(new { User = new { SupplierCode = "ELTETIA17" }, OrderKey = key });
            // The reply is read synchronously with Result; the root element is returned unchecked.
            var reply = new HttpClient().PostAsync(service.Url + "/Send/Status", new StringContent(body, Encoding.UTF8, "application/json")).Result;
            return JsonDocument.Parse(reply.Content.ReadAsStringAsync().Result).RootElement;
        }

        [Fact]
        public void AnOrderSentFromSelectViewIsStoredAsSentWithTheServiceConfirmation()
        {
            var screen = AppHost.Activated(AppHost.NewDataFolder(), service.Url);
            AppHost.Create(screen, "Riverside", "Regular order");
            screen.Enter("tap to key item", "012345100200");
            Assert.True(screen.WaitFor("Lemon-lime soda"), screen.Text);
            screen.Enter("QTY 10020", "3");
            var order = new Repository<Order>().Get().Single();

            // The order screen's SEND chooses its order; unchosen, SEND sends nothing.
            screen.Tap("SEND");
            // SEND from the order screen opens the selection with that order checked; the tap
            // below unchecks it, so the next SEND sends nothing and no confirmation number is
            // stored.
            Assert.True(screen.WaitFor("[X] Riverside Hardware"), screen.Text);
            screen.Tap("Riverside Hardware");
            screen.Tap("SEND");
            Assert.Null(stored(order).ConfirmationNumber);
            screen.Tap("Riverside Hardware");
            var pages = new List<string>();
            // Each page text is collected, because the SENT and CONFIRM status is shown only
            // briefly before the screen goes back.
            screen.OnChange = pages.Add;
            screen.Tap("SEND");

            // Once all are sent, SelectView returns to the order screen, whose order was sent with its line.
            Assert.True(screen.WaitFor("Shared.Views.Ordering.OrderView", 30000), screen.Text);
            // The status shown has to carry the same confirmation number that the stored order now
            // holds.
            Assert.Contains(pages, x => x.Contains("SENT") && x.Contains("CONFIRM:" + stored(order).ConfirmationNumber));
            var held = serverOrder(stored(order).Key);
            Assert.Equal(stored(order).ConfirmationNumber, held.GetProperty("ConfirmationNumber").GetString());
            var item = held.GetProperty("Order").GetProperty("Items").EnumerateArray().Single();
            // The service's copy holds one line, compared as a tuple of number and Qty read as a
            // double.
            Assert.Equal(("10020", 3.0), (item.GetProperty("Number").GetString(), item.GetProperty("Qty").GetDouble()));
            screen.Back();
            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
            // A sent order is locked, checked after going back to the home screen.
            Assert.True(stored(order).Locked);
        }

        [Fact]
        public void AnAlertThatNeedsAttentionIsShownAndStopsTheSend()
        {
            var order = storeOrder("C1004", "Sunrise Convenience");
            var screen = AppHost.Start(folder, service.Url);
            Assert.True(screen.WaitFor("Sunrise Convenience"), screen.Text);

            // Swiping the row shows its actions; SEND opens the selection with this order already
            // checked.
            Assert.True(screen.Swipe("Sunrise Convenience"));
            screen.Tap("SEND");
            Assert.True(screen.WaitFor("[X] Sunrise Convenience"), screen.Text);
            screen.Tap("SEND");

            // The service replies with a credit hold alert; once it is dismissed, the order is not
            // sent and the service holds no confirmation number.
            Assert.True(screen.WaitFor("credit hold", 30000), screen.Text);
            screen.Tap("Okay");
            Assert.Contains("ATTENTION NEEDED", screen.Text);
            Assert.False(stored(order).Sent);
            Assert.Equal(JsonValueKind.Null, serverOrder(order.Key).GetProperty("ConfirmationNumber").ValueKind);

            // A cancel asked for as the send stops on the alert ends with it.
            var sender = new OrderSender(Settings.Instance, stored(order));
            Task cancel = null;
            // ??= keeps only the first non-null task, so Cancel is called at most once, when the
            // status first becomes ATTENTION NEEDED; other texts assign null and leave it unset.
            sender.OnStatusTextChanged = text => cancel ??= text == "ATTENTION NEEDED" ? sender.Cancel() : null;
            // The send stopped by the alert returns an empty string, and the cancel task must then
            // finish within 5 seconds.
            Assert.Equal("", sender.Send().Result);
            Assert.True(cancel.Wait(5000));
        }

        [Fact]
        public void DeleteRemovesASentOrderAndFlagsAnUnsentOne()
        {
            var unsent = storeOrder("C1001", "Harbor Street Market");
            var sent = storeOrder("C1002", "Maple Grove Grocery");
            // A confirmation number makes the order count as sent; Save(false) stores it before
            // the app starts.
            sent.ConfirmationNumber = "900001";
            sent.Save(false);
            var screen = AppHost.Start(folder, service.Url);
            Assert.True(screen.WaitFor("Maple Grove Grocery"), screen.Text);

            foreach (var name in new[] { "Maple Grove Grocery", "Harbor Street Market" })
            {
                screen.Swipe(name);
                screen.Tap("DELETE");
                Assert.True(screen.WaitFor("Delete?"), screen.Text);
                screen.Tap("Yes");
                Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
                Assert.DoesNotContain(name, screen.Text);
            }

            // The sent order and its items are removed from the database, while the unsent one
            // stays with Deleted set; both leave the home list.
            Assert.Null(stored(sent));
            Assert.Empty(new Repository<Item>().Get(x => x.ParentID == sent.ID));
            Assert.True(stored(unsent).Deleted);
        }

        [Fact]
        public void LabelsAndReceiptPrintInTheFormatsChosenInThePrintSetup()
        {
            // The printer output is written as printer-<name>.txt in this data folder, so the
            // folder's path is kept to read it back.
            var printer = AppHost.NewDataFolder();
            var screen = AppHost.Activated(printer, service.Url);
            AppHost.Create(screen, "Harbor", "Regular order");
            screen.Enter("tap to key item", "10020");
            Assert.True(screen.WaitFor("Lemon-lime soda"), screen.Text);
            screen.Enter("QTY 10020", "3");
            screen.Back();
            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);

            screen.Swipe("Harbor Street Market");
            screen.Tap("PRINT SETUP");
            Assert.True(screen.WaitFor("[ ] Shelf tag 2x1"), screen.Text);
            screen.Enter("entryPrinterName", "Zebra 1");
            screen.Tap("Shelf tag 2x1");
            screen.Tap("Standard receipt");
            screen.Tap("SAVE");
            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
            screen.Swipe("Harbor Street Market");
            screen.Tap("PRINT LABELS");
            // This WaitFor is not asserted; WaitIdle below lets both prints finish before the file
            // is read.
            screen.WaitFor("Shared.Views.Headers.HeaderView");
            screen.Tap("PRINT RECEIPT");
            screen.WaitIdle();

            // The service's items allow tag and receipt printing.
            var printed = File.ReadAllText(Path.Combine(printer, "printer-Zebra 1.txt"));
            Assert.StartsWith("SIZE 2,1\nCLS\nTEXT 10,10,\"3\",0,1,1,\"10020\"\nTEXT 10,40,\"2\",0,1,1,\"Lemon-lime soda 2 L bottle\"\nTEXT 10,70,\"4\",0,1,1,\"$2.49\"\n", printed);
            // The receipt line is quantity times price: 3 x 2.49 = 7.47, the same as the one-item
            // total.
            Assert.Contains("10020 Lemon-lime soda 2 L bottle\n  3 x 2.49 = 7.47\n", printed);
            Assert.Contains("1 ITEMS  TOTAL 7.47", printed);
            var item = new Repository<Item>().Get(x => !x.Deleted).Single();
            // Printing labels marks the item printed and records which label format was used.
            Assert.Equal((true, "Shelf tag 2x1"), (item.Printed, item.PrintedLabel));

            // A printer that can't be reached: the wait screen comes down and the failure shows.
            File.Delete(Path.Combine(printer, "printer-Zebra 1.txt"));
            // A directory with the output file's name makes the next write fail, for labels and
            // receipt alike.
            Directory.CreateDirectory(Path.Combine(printer, "printer-Zebra 1.txt"));
            foreach (var print in new[] { "PRINT LABELS", "PRINT RECEIPT" })
            {
                screen.Tap(print);
                Assert.True(screen.WaitFor("Printing Failed"), screen.Text);
                screen.Tap("Okay");
                // After Okay the wait screen is gone and the action shows again, written in
                // brackets in the screen text.
                Assert.True(screen.WaitFor("[" + print + "]"), screen.Text);
            }
        }

        [Fact]
        public void ARequiredInstructionLeftEmptyKeepsTheOrderIncompleteAndFilledOnesAreKept()
        {
            var order = storeOrder("C1001", "Harbor Street Market");
            var screen = AppHost.Start(folder, service.Url);
            Assert.True(screen.WaitFor("Harbor Street Market"), screen.Text);

            screen.Swipe("Harbor Street Market");
            screen.Tap("META");
            // PO Number is marked REQUIRED until it is filled in; filling it alone still leaves
            // the order Incomplete.
            Assert.True(screen.WaitFor("PO Number: REQUIRED"), screen.Text);
            screen.Tap("PO Number");
            screen.Enter("entryValue", "PO-77");
            screen.Tap("DONE");
            Assert.True(screen.WaitFor("PO Number: PO-77"), screen.Text);
            Assert.True(stored(order).Incomplete);

            screen.Tap("Delivery Dock");
            screen.Tap("Back dock");
            Assert.True(screen.WaitFor("Delivery Dock: Back dock"), screen.Text);
            var kept = stored(order);
            // Choosing Delivery Dock as well clears Incomplete, and the PO value is kept under the
            // key "PO".
            Assert.False(kept.Incomplete);
            Assert.Equal("PO-77", kept.Instructions.Single(x => x.Key == "PO").Value);
        }

        [Fact]
        public void AFailedSyncLeavesTheRecordQueuedUntilTheServiceTakesIt()
        {
            var order = storeOrder("C1001", "Harbor Street Market");
            var tried = new ManualResetEventSlim();
            // Down gives a URL at which /Sync/Order fails and tried is set, so the test knows the
            // first attempt took place.
            var screen = AppHost.Start(folder, AppHost.Down("/Sync/Order", tried));
            Assert.True(screen.WaitFor("Shared.Views.Headers.HeaderView"), screen.Text);
            Assert.True(tried.Wait(30000));
            // After the failure the order still needs syncing and a task is still queued for it.
            Assert.True(stored(order).RequiresSync);
            Assert.True(Shared.Background.Tasks.BackgroundTaskHandler.TasksInQueue);

            // Sets this variable to the working service's URL, through which the queued retry
            // reaches the service; the loop then polls up to 100 times at 100 ms, about 10
            // seconds.
            System.Environment.SetEnvironmentVariable("ELRANEX4_SERVICE_URL", service.Url);
            for (int i = 0; i < 100 && stored(order).RequiresSync; i++)
                Thread.Sleep(100);
            Assert.False(stored(order).RequiresSync);
            Assert.True(serverOrder(order.Key).GetProperty("Synced").GetBoolean());
            // The service records the order as synced with its one item.
            Assert.Equal(1, serverOrder(order.Key).GetProperty("SyncedItems").GetInt32());
        }
    }
}
