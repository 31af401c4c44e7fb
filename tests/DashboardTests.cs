/*
 * Drives the dashboard end to end through the app host against the service the fixture starts, by
 * tapping, entering text and following links on a screen whose text lists tiles in brackets. Each
 * test then checks what that text shows, and sometimes the orders saved in the local repository or
 * the flags set. One test builds its own tiles, whose JSON parameters set parent, message and back
 * behaviour. The last test builds a filter grid by hand and checks how the filter popup orders and
 * reads it.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using Rg.Plugins.Popup.Services;
using Shared.Classes;
using Shared.Dashboard;
using Shared.Data;
using Shared.Data.Repositories;
using Shared.Ordering.Headers;
using Shared.ViewPopups.Filtering;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit makes one ServiceFixture for the whole class, so every test here talks to the same
    /// service URL.
    /// </summary>
    public class DashboardTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;

        public DashboardTests(ServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Builds a one-cell tile of height 60 in the "grid" section. The row-height check expects
        /// 60 for every row these tiles fill.
        /// </summary>
        private static DashboardItem tile(string text, string action, int row, string parameters = null)
        {
            return new DashboardItem { Text = text, Action = action, Section = "grid", Row = row, RowSpan = 1, ColumnSpan = 1, Height = 60, Parameters = parameters };
        }

        [Fact]
        public void DashboardHomeCreatesAnOrderWhoseDashboardShowsTheServiceTilesAndCartOpensTheOrder()
        {
            // The Harbor dashboard is expected to show the service's tiles and no TAGS tile.
            var screen = AppHost.Dashboard(service.Url, "Harbor");

            Assert.Contains("[PRINTING]", screen.Text);
            Assert.Contains("[CART]", screen.Text);
            Assert.Contains("QUICK PICKS", screen.Text);
            Assert.DoesNotContain("[TAGS]", screen.Text);
            screen.Tap("CART");
            // screen.Text is the failure message, so a failed wait shows what was on screen.
            Assert.True(screen.WaitFor("Shared.Views.Ordering.OrderView"), screen.Text);

            // The order's required instructions came with it: they hold its send, and DOCK edits one.
            screen.Enter("tap to key item", "10010");
            screen.Tap("BACK");
            // The send is refused while the order's required instructions are unfilled, which the
            // Missing Requirements alert shows.
            screen.Tap("SEND");
            Assert.True(screen.WaitFor("Missing Requirements"), screen.Text);
            screen.Tap("Okay");
            screen.Tap("DOCK");
            Assert.True(screen.WaitFor("Back dock"), screen.Text);
        }

        [Fact]
        public void SelectToSendShowsTheServicesAlertAndTheHeldOrderStaysOpen()
        {
            var screen = AppHost.Dashboard(service.Url, "Sunrise");
            // Backing out of the order's dashboard lands on the active-orders dashboard.
            screen.Tap("BACK");
            Assert.True(screen.WaitFor("ActiveDashboardViewV2"), screen.Text);

            // A row in select mode shows the empty circle, and the tick once chosen.
            static IEnumerable<Element> all(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(all));
            (bool, bool) icons() => screen.OnUi(() => (all(screen.CurrentPage).OfType<VisualElement>().Single(x => x.StyleId == "imageUnchecked").IsVisible,
                all(screen.CurrentPage).OfType<VisualElement>().Single(x => x.StyleId == "imageChecked").IsVisible));
            screen.Tap("SELECT TO SEND");
            Assert.Equal((true, false), icons());
            screen.Tap("Sunrise");
            Assert.Equal((false, true), icons());
            // The button counts the chosen rows, so it reads SEND (1) after one row is picked.
            screen.Tap("SEND (1)");
            Assert.True(screen.WaitFor("credit hold", 30000), screen.Text);
            screen.Tap("Okay");
            // The alert blocks the send, so the only saved order stays unsent.
            Assert.False(new Repository<Order>().Get().Single().Sent);
        }

        [Fact]
        public void TilesFollowTheirParentTheMessageGateAndBackMethod()
        {
            // A fresh data folder keeps this test's orders apart from those of the other tests.
            var folder = AppHost.NewDataFolder();
            AppHost.Init(folder, service.Url);
            AppHost.Activate("dashboard");
            var order = AppHost.NewOrder("C1001", "Harbor Street Market");
            // The tiles are added out of row order. Row 4 is left empty, and EVERYTHING alone has
            // height 90. INNER and UP name MORE as their parent.
            order.DashboardItems.AddRange(new[]
            {
                new DashboardItem { Text = "EVERYTHING", Action = "items", Section = "grid", Row = 5, RowSpan = 1, ColumnSpan = 1, Height = 90 },
                tile("MORE", "sub-dash", 0, "{\"Id\":\"MORE\"}"),
                tile("ASK", "sub-dash", 1, "{\"Id\":\"MORE\",\"MessageTitle\":\"Sure?\",\"MessageBody\":\"Open more?\",\"MessageOkay\":\"Yes\",\"MessageCancel\":\"No\"}"),
                tile("NOTE", "nothing-known", 2, "{\"MessageTitle\":\"Note\",\"MessageBody\":\"Read me\",\"MessageOkay\":\"Okay\",\"MessageDismiss\":true}"),
                tile("LEAVE", "back", 3),
                tile("INNER", "help", 0, "{\"ParentId\":\"MORE\"}"),
                tile("UP", "back", 1, "{\"ParentId\":\"MORE\"}"),
            });
            // The order is saved before the app starts so that its dashboard is read with these
            // tiles.
            order.Save(true);

            var screen = HostPlatform.Start();
            Assert.True(screen.WaitFor("ActiveDashboardViewV2"), screen.Text);
            screen.Tap(order.HumanRedableId);
            Assert.True(screen.WaitFor("[MORE]"), screen.Text);
            // INNER is hidden at the top level because its ParentId is MORE.
            Assert.DoesNotContain("[INNER]", screen.Text);

            // Each row has its own height, row 4 none, though the tiles come out of row order.
            Assert.Equal(new[] { 60d, 60, 60, 60, 0, 90 }, screen.OnUi(() =>
                ((Grid)((ScrollView)((Grid)((ContentPage)screen.CurrentPage).Content).Children[2]).Content).RowDefinitions.Select(x => x.Height.Value)));
            // An items tile without categories opens nothing.
            screen.Tap("EVERYTHING");
            // MORE still showing means the items tile left the dashboard where it was.
            Assert.True(screen.WaitFor("[MORE]"), screen.Text);

            // A sub-dashboard shows only the tiles whose ParentId is its Id; its back pops one page.
            screen.Tap("MORE");
            Assert.True(screen.WaitFor("[INNER]"), screen.Text);
            // Inside the sub-dashboard, the top-level tiles are gone.
            Assert.DoesNotContain("[MORE]", screen.Text);
            screen.Tap("UP");
            Assert.True(screen.WaitFor("[MORE]"), screen.Text);

            // A cancel text gates the action.
            screen.Tap("ASK");
            Assert.True(screen.WaitFor("Open more?"), screen.Text);
            screen.Tap("No");
            // Choosing the cancel text skips the sub-dashboard, so the top level stays.
            Assert.Contains("[MORE]", screen.Text);

            // "Don't show again" sets the tile's flag, so the note shows once; the unknown action does nothing.
            screen.Tap("NOTE");
            Assert.True(screen.WaitFor("Read me"), screen.Text);
            screen.Tap("Don't show again");
            // The flag key is "dash_" plus the tile's text.
            Assert.True(Flags.Has("dash_NOTE"));
            screen.Tap("NOTE");
            // On the second tap the note stays hidden. The tile's action is unknown, so the
            // dashboard stays as it was.
            Assert.DoesNotContain("Read me", screen.Text);
            Assert.Contains("[MORE]", screen.Text);

            // Over the active-orders dashboard, back pops to it.
            screen.Tap("LEAVE");
            Assert.True(screen.WaitFor("ActiveDashboardViewV2"), screen.Text);
        }

        [Fact]
        public void AnAppLinkReusesTheOpenOrderOfItsTypeElseCreatesOneAndAddsItsItem()
        {
            var folder = AppHost.NewDataFolder();
            // The data folder is kept so that the later re-init reads the same orders.
            var screen = AppHost.Dashboard(service.Url, "Harbor", folder: folder);
            screen.Tap("CART");
            screen.Enter("tap to key item", "20010");
            Assert.True(screen.WaitFor("Sea salt potato chips"), screen.Text);
            // Leaving the order keeps it open as the REG order the first link should reuse.
            screen.Tap("BACK");

            // The link opens the open Regular order as its screens hold it, and adds its item.
            screen.Link("https://link.elranex4.app/open/additem?ordertype1=REG&value=10010");
            Assert.True(screen.WaitFor("Cola 12 oz can"), screen.Text);
            Assert.Contains("Sea salt potato chips", screen.Text);
            // Holds the one order so that its ID can be compared after the restart.
            var created = new Repository<Order>().Get().Single();

            // So does a link that starts the app anew, before any screen has read the orders.
            AppHost.Init(folder, service.Url);
            screen.Link("https://link.elranex4.app/open/additem?ordertype1=REG&value=10020");
            Assert.True(screen.WaitFor("Lemon-lime soda"), screen.Text);
            Assert.Contains("Cola 12 oz can", screen.Text);
            // Still one order with the same ID: the link reused it and did not make another.
            Assert.Equal(created.ID, new Repository<Order>().Get().Single().ID);

            // A type with no open order gets a new one, with no customer, whose item is looked up.
            screen.Link("https://link.elranex4.app/open/additem?ordertype1=RUSH&value=10010");
            Assert.True(screen.WaitFor("Cola 12 oz can"), screen.Text);
            Assert.DoesNotContain("Sea salt", screen.Text);
            // Two orders now exist, the reused REG order and the new RUSH one.
            Assert.Equal(2, new Repository<Order>().Get().Count());
        }

        [Fact]
        public void TheFilterPopupsGridConstructorMovesAnOptionFilterUpGivesAnEditPageItsTypeAndReadsTheGridsChoices()
        {
            // The grid is built by hand. "Choose" groups the type label and its entry, and the
            // switch's tag holds two choices split by '|', each with fields split by '§'.
            var screen = AppHost.Start(AppHost.NewDataFolder());
            var label = new Label { Text = "Activity" };
            var type = new Entry { Text = "Visit" };
            var choose = new StackLayout { Children = { label, type } };
            var done = new Switch { IsToggled = true, BindingContext = new ObservableUpdateObject() };
            choose.Tag = "Choose";
            label.Tag = "TypeLabel";
            done.Tag = "Done§Bool§Yes§1|Done§Bool§No§0";
            var grid = new DataGrid<Actions> { ViewType = ViewType.SingleEditPage, Children = { choose, done } };
            // Binds the type entry to the ActivityType filter field. As an edit page, the grid's
            // type then shows as the Activity filter with value Visit.
            grid.viewsWithBindings.Add(new ViewBind { FilterField = "ActivityType", FilterDataType = "String", View = type });
            // This binding has no filter field, so the switch's values come from its tag.
            grid.viewsWithBindings.Add(new ViewBind { View = done });
            var filters = new List<FilterObject>
            {
                new FilterOption { PropertyName = "Region", FilterChildren = { new FilterOption { Name = "North" } } },
                new FilterOption { PropertyName = "Zone", FilterChildren = { new FilterOption { Name = "North" } } },
            };

            // The popup is built and pushed on the UI thread, since it creates views.
            var popup = screen.OnUi(() => new ViewFilterPopup(grid, filters));
            screen.OnUi(() => PopupNavigation.Instance.PushAsync(popup));

            // An option filter sharing a choice with the one before it moves up; an edit page's type is the default Type filter.
            Assert.Contains("<Zone: >\n<Region: >\n<Activity: Visit>\n", screen.Text);
            // Each tag entry gives field Done and its last part as the value, in tag order: 1,
            // then 0.
            Assert.Equal(new[] { "Done=1", "Done=0" }, popup.GetValues().Select(x => x.FilterField + "=" + x.Value));
        }
    }
}
