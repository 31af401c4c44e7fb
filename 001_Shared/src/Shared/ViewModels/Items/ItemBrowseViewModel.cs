using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CameraScan;
using Rg.Plugins.Popup.Services;
using Shared.Commands;
using Shared.Helpers.Barcodes;
using Shared.Helpers.Navigation;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Ordering.Helpers;
using Shared.Setup;
using Shared.ViewCellModels.Items;
using Shared.ViewModels.Orders;
using Shared.ViewPopups.Filtering;
using Shared.Views.Dashboards;
using Shared.Views.Items;
using Shared.Views.Ordering;
using Shared.WebApi;
using Shared.WebApi.Objects;
using Xamarin.Forms;

namespace Shared.ViewModels.Items
{
    /// <summary>
    /// The browse screen: the browsable items as rows of the order's items (an item not on the
    /// order joins it once it has a quantity), grouped by the field the "GroupBy" parameter names,
    /// narrowed by the search text and the FILTER/SORT popup. With no items given, the search text
    /// browses the service for them.
    /// </summary>
    public class ItemBrowseViewModel : Base.CameraViewModel
    {
        private Order order;
        private BrowsableItems items;
        private bool searchService;
        private SettingsReader settingsReader;
        private List<ItemViewCellModel> all = new List<ItemViewCellModel>();
        private List<ItemBrowseFilter> filters = new List<ItemBrowseFilter>();
        private ItemBrowseSort sort;
        private string filterText = "";

        public ItemBrowseViewModel(INavigation navigation, Order order, BrowsableItems items) : base(navigation)
        {
            this.order = order;
            searchService = items == null;
            settingsReader = new SettingsReader(settings);

            SearchCommand = new TapCommand(searchMethod);
            FilterCommand = new TapCommand(filterMethod, tapThresholdMillis: 1000);
            DashCommand = new TapCommand(dashMethod, tapThresholdMillis: 1000);
            load(items ?? new BrowsableItems());
        }

        public Color BackgroundColor => settingsReader.BackcolorLight ?? Color.White;

        public override string SecondaryHeaderDisplayString => order.Customers.FirstOrDefault()?.Name + "  " + order.HumanRedableId;

        /// <summary>
        /// The ItemDetail field whose value groups the rows; empty for no groups.
        /// </summary>
        public string GroupField => items.Parameters?.GetParameterValue("GroupBy") ?? "";

        public string FilterSortText => OrderViewModel.filterSortText(filters, sort, filterText);
        public bool HasFilterText => FilterSortText != "";
        public double FilterTextHeight => HasFilterText ? 20 : 0;

        public bool IsSearchVisible => true;
        public double SearchRowHeight => 40;
        public Keyboard KeyboardType => Keyboard.Text;
        public string SearchText { get; set; }

        public double ItemTileHeight => 90;
        public DataTemplate ItemTemplate { get; } = new DataTemplate(typeof(ItemViewCell));
        public ObservableCollection<ItemViewCellModel> VisibleItems { get; private set; } = new ObservableCollection<ItemViewCellModel>();
        public string VisibleItemText => VisibleItems.Count + " OF " + all.Count + " ITEMS";

        public TotalAccessor TotalModel => order.TotalAccessor;
        public bool ShowTotals => true;
        public double TotalRowHeight => 40;

        public bool ShowDashButton => settingsReader.HomeScreen == "dashboard";

        public TapCommand SearchCommand { get; set; }
        public TapCommand FilterCommand { get; set; }
        public TapCommand DashCommand { get; set; }

        /// <summary>
        /// Back from another screen, the rows take up the order's lines added there; on the first
        /// appearance the "camera popup" parameter opens the camera.
        /// </summary>
        public override void ViewAppearing(bool firstAppearance)
        {
            if (!firstAppearance)
                load(items);
            else
                CameraScanVisible = order.ParameterReader.CameraPopup;
        }

        /// <summary>
        /// A camera read (a UPC-E read expanded to its UPC-A) narrows the list to the item of that
        /// number or UPC.
        /// </summary>
        public override void Scanned(ScanResult result)
        {
            string code = Barcode.IsUPCE0(result.Value) ? Barcode.ExpandUPCE0(result.Value) : result.Value;
            var detail = all.Select(x => x.Item.Details).FirstOrDefault(x => x != null && (x.Number == code || new[] { x.UPC1, x.UPC2, x.UPC3, x.UPC4 }.Contains(code)));
            filterText = detail?.Number ?? code;
            SearchText = filterText;
            NotifyPropertyChanged(nameof(SearchText));
            refresh();
        }

        /// <summary>
        /// One row per item: the order's own line when it has the number, else a new line that
        /// joins the order when a quantity is entered on it.
        /// </summary>
        private void load(BrowsableItems browsable)
        {
            items = browsable;
            all.Clear();
            foreach (ItemDetail detail in items.Items)
            {
                Item item = order.Find(detail.Number, true);
                if (item == null)
                {
                    item = new Item(order, detail.Number);
                    item.ApplyDetails(detail);
                    item.ListId = detail.ListId;
                }
                var cell = new ItemViewCellModel(item) { LinkTappedCommand = new TapCommand(linkTapped) };
                cell.PropertyChanged += (sender, e) => joined(cell.Item);
                all.Add(cell);
            }
            refresh();
        }

        private void joined(Item item)
        {
            if (item.Qty != 0 && order.Find(item.Number, true) == null)
                order.Add(item);
            order.NotifyItemModified(item);
        }

        /// <summary>
        /// The rows that pass every applied filter and hold the search text in their number or
        /// description, in the applied sort.
        /// </summary>
        private void refresh()
        {
            var cells = all.Where(x => filters.All(f => OrderViewModel.matches(OrderViewModel.field(x.Item, f.Field), f))
                && (string.IsNullOrEmpty(filterText) || (x.Number + " " + x.Description).IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0));
            if (sort != null)
                cells = sort.Direction < 0 ? cells.OrderByDescending(x => OrderViewModel.field(x.Item, sort.Id)) : cells.OrderBy(x => OrderViewModel.field(x.Item, sort.Id));

            VisibleItems = new ObservableCollection<ItemViewCellModel>(cells);
            NotifyPropertyChanged(nameof(VisibleItems));
            NotifyPropertyChanged(nameof(VisibleItemText));
            NotifyPropertyChanged(nameof(FilterSortText));
            NotifyPropertyChanged(nameof(HasFilterText));
            NotifyPropertyChanged(nameof(FilterTextHeight));
        }

        private async void searchMethod()
        {
            if (!searchService)
            {
                filterText = SearchText?.Trim() ?? "";
                refresh();
                return;
            }

            await ShowWaitScreen("searching items...");
            var response = await new WebApiItem(settings).Browse(settings.User, order, new BrowseRequestParameters { Text = SearchText?.Trim() ?? "" });
            load(response?.BrowsableItems ?? new BrowsableItems());
            await HideWaitScreen();
        }

        private async void filterMethod()
        {
            await PopupNavigation.Instance.PushAsync(new ViewFilterPopup("", items.Filters?.Collection ?? new List<ItemBrowseFilter>(), items.Sorts?.Collection ?? new List<ItemBrowseSort>(),
                filters, sort, filterText, null, 3, true,
                (applied, appliedSort, text) =>
                {
                    filters = applied;
                    sort = appliedSort;
                    filterText = text ?? "";
                    SearchText = filterText;
                    NotifyPropertyChanged(nameof(SearchText));
                    refresh();
                }));
        }

        /// <summary>
        /// A group's link opens its document with the group's items.
        /// </summary>
        private async void linkTapped(object obj)
        {
            var first = (ItemViewCellModel)obj;
            string link = first.Item.Details.GroupLink;
            object key = OrderViewModel.field(first.Item, GroupField);
            var details = all.Where(x => Equals(OrderViewModel.field(x.Item, GroupField), key)).Select(x => x.Item.Details).ToList();
            var display = new ItemSetDisplay { Type = "pdf", DocumentPath = link };
            await navigation.PushAsync(new ItemPDFView(new Category(key?.ToString()), order, details, display, null, false, ""), false);
        }

        private async void dashMethod()
        {
            await new NavigationHelper(navigation).PopToViewType(typeof(OrderDashboardView));
            await navigation.PopAsync(false);
        }
    }
}
