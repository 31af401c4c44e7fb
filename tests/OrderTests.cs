/*
 * Drives the order screen through the Host against the shared service, and calls the barcode,
 * camera and lookup code directly for checks that need no screen. Most tests go through openOrder,
 * which makes a new data folder, stores one order changed by a setup callback, starts the app on
 * that folder and taps into the order. The stored helper then reads an item back from the
 * repository, so assertions check saved state and not only screen text. HostPlatform.Log is
 * static, so the scan test puts back console logging when it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CameraScan;
using Host;
using Shared.Background.Tasks;
using Shared.Data.Repositories;
using Shared.Helpers.Barcodes;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.ViewModels.Orders;
using Shared.ViewPopups.Filtering;
using Shared.WebApi.Objects;
using Xunit;

namespace Tests
{
    /// <summary>
    /// IClassFixture gives every test in the class the same running ServiceFixture; the tests that
    /// touch data still make their own data folder.
    /// </summary>
    public class OrderTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;

        public OrderTests(ServiceFixture service)
        {
            this.service = service;
        }

        // The home screen's one stored order, made ready by setup, opened.
        private Screen openOrder(out Order order, Action<Order> setup = null)
        {
            var folder = AppHost.NewDataFolder();
            // Init comes before Activate and NewOrder so that settings and the order go into the
            // new folder.
            AppHost.Init(folder, service.Url);
            AppHost.Activate("headers");
            order = AppHost.NewOrder("C1001", "Harbor Street Market");
            // The setup callback runs before Save(true), so any parameters, shortcuts, filters or
            // items it adds are stored with the order the app loads at start.
            setup?.Invoke(order);
            order.Save(true);

            // Start opens the same folder again, and the row is tapped only after WaitFor finds
            // the customer name; screen.Text is the assertion message, so a failure shows what was
            // on screen.
            var screen = AppHost.Start(folder, service.Url);
            Assert.True(screen.WaitFor("Harbor Street Market"), screen.Text);
            screen.Tap("Harbor Street Market");
            // WaitFor also matches the page's full type name, which is how the order view is
            // confirmed to be open.
            Assert.True(screen.WaitFor("Shared.Views.Ordering.OrderView"), screen.Text);
            return screen;
        }

        private static void addItem(Order order, string number, string description, double highQty = 0)
        {
            // Gives the item its details directly, so it is on the order without a lookup; highQty
            // defaults to 0.
            new Repository<Item>().Save(new Item(order, number) { Details = new ItemDetail { Number = number, Description = description, HighQty = highQty } }, true);
        }

        private static Item stored(Order order, string number)
        {
            // Returns null when no undeleted item has the number; SingleOrDefault throws on two,
            // so a duplicate line fails the test.
            return new Repository<Item>().Get(x => x.ParentID == order.ID && x.Number == number && !x.Deleted).SingleOrDefault();
        }

        [Fact]
        public void AnEnteredUpcIsLookedUpAndTheOrderHoldsTheServicesDescriptionAndPrice()
        {
            var screen = openOrder(out Order order);

            // A code of no item is answered as not found, and holds up no other lookup.
            screen.Enter("tap to key item", "99999");
            Assert.True(screen.WaitFor("99999 not found"), screen.Text);
            // The UPC is keyed, but the item is stored under its item number 10020, which the
            // lookup below uses.
            screen.Enter("tap to key item", "012345100200");

            Assert.True(screen.WaitFor("Lemon-lime soda 2 L bottle"), screen.Text);
            Assert.Contains("$2.49", screen.Text);
            var item = stored(order, "10020");
            Assert.Equal("Lemon-lime soda 2 L bottle", item.Details.Description);
            Assert.Equal(2.49f, item.Details.SRP1);
        }

        [Fact]
        public void AScannedUpcEIsExpandedAddedAndSoundedAndARescanCountsOneMore()
        {
            var lines = new List<string>();
            // Every log line is captured, so the audio cues can be checked in order.
            HostPlatform.Log = line => lines.Add(line);
            try
            {
                var screen = openOrder(out Order order, o =>
                {
                    o.Parameters.Add(new Parameter { Key = "camera popup", Value = "1" });
                    // A rejection window of 0 keeps the immediate rescan from being dropped as a
                    // duplicate.
                    o.Parameters.Add(new Parameter { Key = "ScanDuplicateRejectionMillis", Value = "0" });
                });

                // This 8-digit UPC-E is the code the expansion test turns into 012345000065, and
                // the item found is 30020.
                Assert.True(screen.Scan("01234565"));
                Assert.True(screen.WaitFor("Drywall anchors, pack of 50"), screen.Text);
                Assert.True(screen.Scan("01234565"));

                // Only the lines that start with "[audio]" are compared, in the order they were
                // logged.
                Assert.Equal(new[] { "[audio] camera.mp3", "[audio] double_beep.mp3" }, lines.Where(x => x.StartsWith("[audio]")));
                Assert.Equal(2, stored(order, "30020").Qty);
            }
            finally
            {
                // The finally block puts back console logging even when an assert fails, because
                // Log is shared by all tests.
                HostPlatform.Log = line => System.Console.WriteLine(line);
            }
        }

        [Fact]
        public void AQuantityThatReachesTheHighQuantityIsConfirmedFirst()
        {
            // High quantity 50: the first entry of 60 is refused with No, so Qty stays 0; Yes
            // stores 60; a later 70 is stored with no prompt.
            var screen = openOrder(out Order order, o => addItem(o, "10010", "Cola", 50));

            screen.Enter("QTY 10010", "60");
            Assert.Contains("High Quantity", screen.Text);
            screen.Tap("No");
            Assert.Equal(0, stored(order, "10010").Qty);

            screen.Enter("QTY 10010", "60");
            screen.Tap("Yes");
            Assert.Equal(60, stored(order, "10010").Qty);

            screen.Enter("QTY 10010", "70");
            Assert.DoesNotContain("High Quantity", screen.Text);
            Assert.Equal(70, stored(order, "10010").Qty);
        }

        [Fact]
        public void TheShortcutAddsItsItemTheTileActionListsItsCategoryAndTheKeypadToggles()
        {
            // The shortcut's label is its button text and its value is the item number that
            // tapping it adds.
            var screen = openOrder(out Order order, o => o.Shortcuts.Add(new Shortcut { Label = "ADD COLA", Value = "10010" }));

            screen.Tap("ADD COLA");
            Assert.True(screen.WaitFor("Cola 12 oz can, 24 pack"), screen.Text);
            // The category tile opens the item action list, which does not show Cola, already on
            // the order; the chosen item is added once DONE returns to the order.
            screen.Tap("SOFT DRINKS");
            Assert.True(screen.WaitFor("Shared.Views.Items.ItemActionListView"), screen.Text);
            Assert.DoesNotContain("Cola", screen.Text);
            screen.Tap("Lemon-lime soda 2 L bottle");
            screen.Tap("DONE");

            Assert.True(screen.WaitFor("Shared.Views.Ordering.OrderView"), screen.Text);
            Assert.Contains("Lemon-lime soda 2 L bottle", screen.Text);
            Assert.NotNull(stored(order, "10020"));
            screen.Tap("btnKeypadToggle");
            // The keypad toggle turns KeyboardType to Text; it is read through OnUi because the
            // binding context belongs to the page.
            Assert.Equal(Xamarin.Forms.Keyboard.Text, screen.OnUi(() => ((OrderViewModel)screen.CurrentPage.BindingContext).KeyboardType));
        }

        [Fact]
        public void TheFilterPopupNarrowsAndSortsTheItems()
        {
            var screen = openOrder(out Order order, o =>
            {
                // Number startswith "10" keeps 10020 and 10010 and drops 20010 "Chips"; the
                // Description sort puts Cola ahead of Soda, though Soda was added first.
                o.Filters.Collection.Add(new ItemBrowseFilter { Id = "10", Field = "Number", CompareType = "startswith", Description = "Drinks" });
                o.Sorts.Collection.Add(new ItemBrowseSort { Id = "Description", Description = "Name" });
                addItem(o, "10020", "Soda");
                addItem(o, "20010", "Chips");
                addItem(o, "10010", "Cola");
            });

            // The popup's lists are ListViews, whose rows the Host does not show: the taps go to
            // the popup's view model.
            screen.Tap("FILTER");
            screen.OnUi(() =>
            {
                var popup = (ViewFilterPopupViewModel)screen.CurrentPage.BindingContext;
                // Single holds because setup added one filter and one sort; Apply runs after both
                // are chosen.
                popup.ItemTapped.Execute(popup.Filters.Single());
                popup.ItemTapped.Execute(popup.Sorts.Single());
                popup.ApplyCommand.Execute(null);
            });

            // The header joins the filter and sort descriptions with two spaces.
            Assert.True(screen.WaitFor("FILTER: Drinks  SORT: Name"), screen.Text);
            Assert.DoesNotContain("Chips", screen.Text);
            Assert.True(screen.Text.IndexOf("Cola") < screen.Text.IndexOf("Soda"), screen.Text);
        }

        [Fact]
        public void UpcEExpandsToTheUpcAOfItsLastDigitsRuleWithItsCheckDigit()
        {
            // The last of the six middle digits picks the layout: 123456 ends in 6, so 12345, then
            // 0000, then 6, then the check digit 5; 425261 ends in 1, giving 42, 1, 0000, 526;
            // 123453 ends in 3, giving 123, 00000, 45.
            Assert.Equal("012345000065", Barcode.ExpandUPCE0("01234565"));
            Assert.Equal("042100005264", Barcode.ExpandUPCE0("04252614"));
            Assert.Equal("012300000451", Barcode.ExpandUPCE0("01234537"));
            // A 12-digit code is not UPC-E, and neither is an 8-digit code whose first digit is
            // not 0.
            Assert.False(Barcode.IsUPCE0("012345000065"));
            Assert.False(Barcode.IsUPCE0("11234565"));
        }

        [Fact]
        public void TheCameraReportsShortReadsNeverRepeatedReadsOnceAndQuickDuplicatesNot()
        {
            // Init without a service URL: the camera view is used on its own, with no screen.
            AppHost.Init(AppHost.NewDataFolder());
            var order = new Order();
            order.Parameters.Add(new Parameter { Key = "ScanReadRedundancy", Value = "2" });
            var camera = new CameraScanView { Order = order };
            var reported = new List<string>();
            camera.OnDecodeResult = result => reported.Add(result.Value);

            // The reads include the 5-digit 12345 and 9999999, neither of which is ever reported;
            // of all eight reads, 0123456 comes out twice, with Start called just before the last
            // read.
            foreach (var value in new[] { "12345", "12345", "0123456", "9999999", "0123456", "0123456", "0123456" })
                camera.ReportScanResults(new ScanResult { Value = value, Format = "UPC" });
            camera.Start();
            camera.ReportScanResults(new ScanResult { Value = "0123456", Format = "UPC" });

            Assert.Equal(new[] { "0123456", "0123456" }, reported);
        }

        [Fact]
        public void TheLookupSwapsInASubstituteAndMergesARescannedItemIntoItsLine()
        {
            var folder = AppHost.NewDataFolder();
            AppHost.Init(folder, service.Url);
            AppHost.Activate("headers");
            AppHost.Start(folder, service.Url);
            // The app's background handler is stopped, so these items are processed only by the
            // test's own Process calls.
            BackgroundTaskHandler.Stop(10000).Wait();
            var order = AppHost.NewOrder("C1001", "Harbor Street Market");

            var old = new Item(order, "20030");
            order.Add(old);
            old.Save(true);
            var lookup = new ItemLookupTask(Settings.Instance, order, old, 0);
            // The first Process finds a substitute: it returns false, changes 20030 to 20020,
            // appends "20030," to the chain and keeps the old description; the second Process, on
            // 20020, returns true and fills in the details.
            Assert.False(lookup.Process().Result);
            Assert.Equal("20020", old.Number);
            Assert.Equal("20030,", old.SubstitutionChain);
            Assert.Equal("Trail mix 10 oz bag (discontinued)", old.OriginalDescription);
            Assert.True(lookup.Process().Result);
            Assert.Equal("Trail mix 12 oz bag", old.Details.Description);

            var line = new Item(order, "10010") { Qty = 2 };
            // The UPC resolves to 10010, which the order already holds with Qty 2; the lookup
            // merges it into that line (2 + 1 = 3), marks the scanned item deleted and takes it
            // out of the order.
            var scanned = new Item(order, "012345100118") { Qty = 1 };
            foreach (var item in new[] { line, scanned })
            {
                order.Add(item);
                item.Save(true);
            }
            Assert.True(new ItemLookupTask(Settings.Instance, order, scanned, 0).Process().Result);
            Assert.Equal(3, stored(order, "10010").Qty);
            Assert.True(scanned.Deleted);
            Assert.DoesNotContain(scanned, order.All());
        }
    }
}
