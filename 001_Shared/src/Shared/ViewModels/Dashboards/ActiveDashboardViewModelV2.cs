/*
 * Drives the active-orders screen from the shared header list. Each load filters
 * HeaderContainer.All by its deleted and sent state, builds the type cards and the order rows, and
 * swaps both collections in before raising a change for all properties. The showSent, inSelectMode
 * and typeFilter fields hold the screen state; each command changes them and then calls load
 * again. A tapped row is either ticked, in select mode, or handed with the architect to the
 * caller's handler. send walks the ticked orders through OrderSender and then reloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Shared.Commands;
using Shared.Controls.Panels;
using Shared.Extensions;
using Shared.Helpers.Offline;
using Shared.Ordering.Containers;
using Shared.Ordering.Headers.Architects;
using Shared.Ordering.Headers.Base;
using Shared.ViewCellModels.Dashboards;
using Shared.Ordering.Headers;
using Shared.Ordering.Senders;
using Xamarin.Forms;
using static Shared.Views.Dashboards.ActiveDashboardViewV2;

namespace Shared.ViewModels.Dashboards
{
    /// <summary>
    /// The active-orders dashboard: the open (or, toggled, the sent) orders, narrowed by a tapped
    /// type card; TAP TO CREATE NEW and a tapped order go to onHeaderSelected; in select mode the
    /// ticked orders go to the send screen.
    /// </summary>
    public class ActiveDashboardViewModelV2 : Base.BaseViewModel
    {
        /// <summary>
        /// Passed back unchanged to onHeaderSelected, both for a new header and for an existing
        /// one.
        /// </summary>
        private HeaderArchitect architect;
        private OnHeaderSelectedHandler onHeaderSelected;
        private bool showSent;
        private bool inSelectMode;
        /// <summary>
        /// The Types[0].Value of the tapped card, or null when the list is not narrowed by type;
        /// load clears it when no card of that value is left.
        /// </summary>
        private string typeFilter;

        public ObservableCollection<ActiveOrderViewCellModel> Orders { get; set; } = new ObservableCollection<ActiveOrderViewCellModel>();
        public ObservableCollection<DashboardTypeViewCellModel> Types { get; set; } = new ObservableCollection<DashboardTypeViewCellModel>();

        public TapCommand NewCommand { get; set; }
        public TapCommand OrderTappedCommand { get; set; }
        public TapCommand ToggleCommand { get; set; }
        public TapCommand SelectCommand { get; set; }
        public TapCommand CancelCommand { get; set; }
        public TapCommand SendCommand { get; set; }

        public ActiveDashboardViewModelV2(INavigation navigation, HeaderArchitect architect, OnHeaderSelectedHandler onHeaderSelected) : base(navigation)
        {
            this.architect = architect;
            this.onHeaderSelected = onHeaderSelected;

            // A null header with true asks the handler for a new one; a tapped order passes its
            // header with false.
            NewCommand = new TapCommand(() => onHeaderSelected?.Invoke(architect, null, true), tapThresholdMillis: 1000);
            OrderTappedCommand = new TapCommand(orderTapped, tapThresholdMillis: 1000);
            ToggleCommand = new TapCommand(() => { showSent = !showSent; inSelectMode = false; load(); }, tapThresholdMillis: 500);
            // Select mode always starts from the open orders, since only they are offered for
            // sending.
            SelectCommand = new TapCommand(() => { showSent = false; inSelectMode = true; load(); }, tapThresholdMillis: 500);
            CancelCommand = new TapCommand(() => { inSelectMode = false; load(); }, tapThresholdMillis: 500);
            SendCommand = new TapCommand(send, tapThresholdMillis: 1000);
        }

        public override string SecondaryHeaderDisplayString => "ACTIVE ORDERS";

        public override ObservableCollection<HamburgerMenuItem> HamburgerMenuItems
        {
            get
            {
                var items = new ObservableCollection<HamburgerMenuItem>();
                items.AddRange(OfflineOptionHelper.GetHamburgerMenuItems(settings));
                return items;
            }
        }

        /// <summary>
        /// The create row is offered only on the open list outside select mode; otherwise its
        /// height drops to 0 so the row collapses.
        /// </summary>
        public bool AllowNewEntry => !showSent && !inSelectMode;
        public double NewEntryRowHeight => AllowNewEntry ? 80 : 0;
        public double DividerRowHeight => 40;
        public string DividerText => showSent ? "SENT ORDERS" : "OPEN ORDERS";
        /// <summary>
        /// The singular is used only for exactly one: 1 gives "1 ORDER" and 0 gives "0 ORDERS".
        /// </summary>
        public string VisibleText => Orders.Count + (Orders.Count == 1 ? " ORDER" : " ORDERS");
        public bool BasicControlsVisible => !inSelectMode;
        public bool SendControlsVisible => inSelectMode;
        public string ViewToggleText => showSent ? "OPEN" : "SENT";
        public string SendButtonText => "SEND (" + Orders.Count(x => x.IsSelected) + ")";

        public override void ViewAppearing(bool firstAppearance)
        {
            base.ViewAppearing(firstAppearance);
            // Headers are read again on each appearance, so orders created or sent on other
            // screens show up. Select mode is dropped, but the open/sent toggle is kept.
            HeaderContainer.Populate(settings);
            inSelectMode = false;
            load();
        }

        private void load()
        {
            var headers = HeaderContainer.All.Where(x => x.Deleted == false && x.Sent == showSent).ToList();

            // A type card narrows the list to orders of that type; its count is over all listed.
            var types = new ObservableCollection<DashboardTypeViewCellModel>();
            // Headers with no types get no card but still show while no filter is set. Example:
            // open orders of types A, A and B give cards A (2) and B (1). Tapping A lists two
            // orders, yet the counts stay 2 and 1 because they are taken before narrowing.
            foreach (var group in headers.Where(x => x.Types.Count > 0).GroupBy(x => x.Types[0].Value))
            {
                var cell = new DashboardTypeViewCellModel(group.First().Types[0], group.Count(), group.Key == typeFilter);
                cell.itemTappedCommand = new TapCommand(typeTapped, tapThresholdMillis: 500);
                types.Add(cell);
            }
            // After a toggle or a send, the filtered type may have no orders left, so the filter
            // is dropped rather than showing an empty list.
            if (!types.Any(x => x.IsSelected))
                typeFilter = null;

            var orders = new ObservableCollection<ActiveOrderViewCellModel>();
            foreach (var header in headers.Where(x => typeFilter == null || x.Types.FirstOrDefault()?.Value == typeFilter))
            {
                var row = new ActiveOrderViewCellModel(header) { InSelectMode = inSelectMode };
                row.TappedCommand = OrderTappedCommand;
                // Long press works only on the open list. It enters select mode, rebuilds the rows
                // so they show that mode, then ticks this header among the new rows, so load must
                // run before select.
                row.LongPressCommand = new TapCommand(() => { if (!showSent) { inSelectMode = true; load(); select(header); } }, tapThresholdMillis: 1000);
                orders.Add(row);
            }

            Types = types;
            Orders = orders;
            // New collection objects replace the old ones, so a change with a null property name
            // is raised to rebind them along with the derived texts.
            NotifyPropertyChanged(null);
        }

        private void select(Header header)
        {
            // Matches by header reference among the current rows; a header that is no longer
            // listed is skipped.
            var row = Orders.FirstOrDefault(x => x.Header == header);
            if (row != null)
                row.IsSelected = true;
            NotifyPropertyChanged(nameof(SendButtonText));
        }

        private void typeTapped(object obj)
        {
            var cell = (DashboardTypeViewCellModel)obj;
            // Tapping the card that is already selected clears the filter; tapping any other card
            // switches to its type.
            typeFilter = cell.IsSelected ? null : cell.Type.Value;
            load();
        }

        private void orderTapped(object obj)
        {
            // The command may receive the row itself or the Syncfusion list's tap arguments that
            // carry it. A tap that comes just after a right swipe on the row is ignored.
            var row = obj as ActiveOrderViewCellModel ?? (obj as Syncfusion.ListView.XForms.ItemTappedEventArgs)?.ItemData as ActiveOrderViewCellModel;
            if (row == null || row.RightSwipeCommand.HappenedRecently)
                return;

            if (inSelectMode)
            {
                row.IsSelected = !row.IsSelected;
                NotifyPropertyChanged(nameof(SendButtonText));
                return;
            }

            onHeaderSelected?.Invoke(architect, row.Header, false);
        }

        /// <summary>
        /// Sends the ticked orders one after another, each showing the service's alerts, then lists
        /// again.
        /// </summary>
        private async void send()
        {
            // Only ticked headers that are Orders are sent, in list order.
            List<Order> selected = Orders.Where(x => x.IsSelected).Select(x => x.Header).OfType<Order>().ToList();
            if (selected.Count == 0)
                return;

            foreach (Order order in selected)
            {
                await ShowWaitScreen("sending " + order.HumanRedableId + "...");
                await new OrderSender(settings, order).Send();

                // The service's alerts show as SelectView shows them.
                var alerts = order.Alerts.Where(x => !string.IsNullOrEmpty(x.Message)).ToList();
                if (alerts.Any())
                {
                    // The wait screen is hidden for the alert; the next order's pass through the
                    // loop shows it again.
                    await HideWaitScreen();
                    await DisplayAlert(order.HumanRedableId + " ALERTS", string.Join("\n", alerts.Select(x => x.Message)), "Okay");
                }
            }
            await HideWaitScreen();

            // Leaving select mode and reloading moves the sent orders off the open list.
            inSelectMode = false;
            load();
        }
    }
}
