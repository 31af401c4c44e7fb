using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CameraScan;
using Shared.AppLinking;
using Shared.Audio;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Helpers.Barcodes;
using Shared.Helpers.Items;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Containers;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Ordering.Helpers;
using Shared.Setup;
using Shared.ViewCellModels.Items;
using Shared.Views.Ordering;
using Shared.ViewPopups.Filtering;
using Shared.Views.Sending;
using Shared.WebApi.Objects;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using static Shared.Delegates.Delegates;

namespace Shared.ViewModels.Orders
{
    /// <summary>
    /// The order screen: the order's items, newest first, with their quantities; the search bar
    /// that finds an item in the order or adds it for a background lookup; the camera, whose reads
    /// go the same way with a sound; the keypad toggle, the shortcut, and the way to send.
    /// </summary>
    public class OrderViewModel : Base.CameraViewModel
    {
        /// <summary>
        /// The list shows at most this many items; the limit text tells of the rest.
        /// </summary>
        private const int maximumVisibleItems = 100;

        private Order order;
        private ParameterReader parameterReader;
        private SettingsReader settingsReader;
        private AppLinkProperties linkProperties;
        private AudioPlayer audioPlayer;
        private bool numericKeypad = true;
        private bool orderedOnly;
        private int itemCount;
        private List<ItemBrowseFilter> filters = new List<ItemBrowseFilter>();
        private ItemBrowseSort sort;
        private string filterText = "";

        public OrderViewModel(INavigation navigation, Order order, AppLinkProperties linkProperties) : base(navigation)
        {
            this.order = order;
            this.linkProperties = linkProperties;
            parameterReader = order.ParameterReader;
            settingsReader = new SettingsReader(settings);
            audioPlayer = new AudioPlayer(settings, parameterReader);

            FilterSortCommand = new TapCommand(filterSortMethod, tapThresholdMillis: 1000);
            TextDoneCommand = new TapCommand(async () => await search(SearchText, false));
            SearchCommand = TextDoneCommand;
            OrderActionCommand = new TapCommand(orderActionMethod);
            ShortcutCommand = new TapCommand(async obj => await search((obj as Shortcut)?.Value, false));
            KeypadToggleCommand = new TapCommand(keypadToggleMethod);
            DoneCommand = new TapCommand(doneMethod, tapThresholdMillis: 1000);

            order.OnItemModified = item => refresh();
            order.OnItemDeleted = item => refresh();
            refresh();
        }

        public override string SecondaryHeaderDisplayString
        {
            get
            {
                var customer = order.Customers.FirstOrDefault();
                return (customer == null ? "" : customer.Name + " (" + customer.Number + ")  ") + order.HumanRedableId;
            }
        }

        public Color Backcolor => settingsReader.BackcolorLight ?? Color.White;
        public bool HasWarning => order.Warnings || order.OptionTracker.Warnings;
        public bool HasRequirements => order.Incomplete || order.OptionTracker.Incomplete;

        public bool AllowFiltering => order.Filters.Collection.Count > 0 || order.Sorts.Collection.Count > 0;

        /// <summary>
        /// What the filter popup applied: the filters, the sort and the text.
        /// </summary>
        public string FilterSortText => filterSortText(filters, sort, filterText);

        internal static string filterSortText(List<ItemBrowseFilter> filters, ItemBrowseSort sort, string filterText)
        {
            var parts = new List<string>();
            if (filters.Count > 0)
                parts.Add("FILTER: " + string.Join(", ", filters.Select(x => x.Description)));
            if (sort != null)
                parts.Add("SORT: " + sort.Description + (sort.Direction < 0 ? " (DESC)" : ""));
            if (!string.IsNullOrEmpty(filterText))
                parts.Add("TEXT: " + filterText);
            return string.Join("  ", parts);
        }
        public bool HasFilterText => !string.IsNullOrEmpty(FilterSortText);
        public double FilterTextHeight => HasFilterText ? 20 : 0;

        public string ActionButtonText => orderedOnly ? "ALL ITEMS" : "ORDERED";
        public bool ShowActionButton => true;

        public bool SearchBarVisible => true;
        public double SearchBarHeight => SearchBarVisible ? 60 : 0;
        public string SearchText { get; set; }
        public Keyboard KeyboardType => numericKeypad ? Keyboard.Numeric : Keyboard.Text;
        public bool ShowKeypadToggle => true;
        public double KeypadToggleWidth => ShowKeypadToggle ? 60 : 0;
        public ImageSource KeypadImage => ImageSource.FromResource(numericKeypad ? "Shared.Resources.Images.circle_keyboard.png" : "Shared.Resources.Images.circle_keypad.png", typeof(OrderViewModel).Assembly);

        public double ItemTileHeight => 90;
        public DataTemplate ItemTemplate { get; } = new DataTemplate(typeof(ItemViewCell));
        public ObservableCollection<ItemViewCellModel> VisibleItems { get; private set; } = new ObservableCollection<ItemViewCellModel>();

        public bool HasLimitText => itemCount > maximumVisibleItems;
        public string LimitText => HasLimitText ? "SHOWING " + maximumVisibleItems + " OF " + itemCount + " ITEMS: SEARCH TO FIND THE REST" : "";
        public double LimitTextHeight => HasLimitText ? 20 : 0;

        /// <summary>
        /// The service's shortcuts; an empty order has one hidden shortcut so the button binds.
        /// </summary>
        public List<Shortcut> Shortcuts => order.Shortcuts.Count > 0 ? order.Shortcuts : new List<Shortcut> { new Shortcut() };

        public string BackButtonText => "BACK";
        public int BackColumnSpan => Shortcuts[0].IsVisible ? 1 : IsBaseSendVisible ? 2 : 3;
        public string DoneText => "SEND";
        public ImageSource DoneImage => ImageSource.FromResource("Shared.Resources.Images.circle_send.png", typeof(OrderViewModel).Assembly);
        public bool IsBaseSendVisible => !order.Sent;

        public TotalAccessor TotalModel => order.TotalAccessor;

        public TapCommand FilterSortCommand { get; set; }
        public TapCommand OrderActionCommand { get; set; }
        public TapCommand TextDoneCommand { get; set; }
        public TapCommand SearchCommand { get; set; }
        public TapCommand ShortcutCommand { get; set; }
        public TapCommand KeypadToggleCommand { get; set; }
        public TapCommand DoneCommand { get; set; }

        /// <summary>
        /// On the first appearance an "additem" app link adds its item, and the "camera popup"
        /// parameter opens the camera.
        /// </summary>
        public override async void ViewAppearing(bool firstAppearance)
        {
            base.ViewAppearing(firstAppearance);
            NotifyPropertyChanged(null);

            if (!firstAppearance)
                return;

            CameraScanVisible = parameterReader.CameraPopup;
            if (linkProperties?.Type == "additem")
                await search(linkProperties.Value, false);
        }

        /// <summary>
        /// A camera read: a UPC-E read is expanded to its UPC-A before the search.
        /// </summary>
        public override async void Scanned(ScanResult result)
        {
            string value = result.Value;
            if (Barcode.IsUPCE0(value))
                value = Barcode.ExpandUPCE0(value);

            await search(value, true);
        }

        /// <summary>
        /// Finds the value (number, search key or UPC) among the order's items, else adds a new
        /// item by that number, which the background queue looks up. A scan adds one to the
        /// quantity and sounds: the camera sound for a new item, the rescan sound for one the
        /// order has.
        /// </summary>
        private async Task search(string value, bool scanned)
        {
            value = value?.Trim();
            if (string.IsNullOrEmpty(value))
                return;

            SearchText = "";
            NotifyPropertyChanged(nameof(SearchText));

            Item item = order.Find(value);
            bool found = item != null;
            if (!found)
            {
                item = new Item(order, value);
                order.Add(item);
                item.Save(true);
            }

            if (scanned)
            {
                audioPlayer.Play(found ? AudioPlayerSound.Rescan : AudioPlayerSound.Camera);
                if (await ItemQtyHelper.Assess(item, item.Qty + 1))
                {
                    item.Qty++;
                    item.Touched = true;
                    item.Save(true);
                }
            }

            refresh();
        }

        /// <summary>
        /// The items shown: the live ones (with a quantity, when only those are asked for) that
        /// pass every applied filter and contain the filter text, newest first unless sorted.
        /// </summary>
        private void refresh()
        {
            var items = order.All().Where(x => !x.Deleted && (!orderedOnly || x.Qty > 0)
                && filters.All(f => matches(field(x, f.Field), f))
                && (string.IsNullOrEmpty(filterText) || (x.Number + " " + x.Details?.Description).IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0)).Reverse();
            if (sort != null)
                items = sort.Direction < 0 ? items.OrderByDescending(x => field(x, sort.Id)) : items.OrderBy(x => field(x, sort.Id));
            itemCount = items.Count();

            var cells = new ObservableCollection<ItemViewCellModel>();
            foreach (Item item in items.Take(maximumVisibleItems))
                cells.Add(new ItemViewCellModel(item) { OnTileActionClicked = tileActionClicked });

            VisibleItems = cells;
            order.TotalAccessor.Refresh();
            NotifyPropertyChanged(nameof(VisibleItems));
            NotifyPropertyChanged(nameof(HasLimitText));
            NotifyPropertyChanged(nameof(LimitText));
            NotifyPropertyChanged(nameof(LimitTextHeight));
            NotifyPropertyChanged(nameof(FilterSortText));
            NotifyPropertyChanged(nameof(HasFilterText));
            NotifyPropertyChanged(nameof(FilterTextHeight));
            NotifyPropertyChanged(nameof(HasRequirements));
            NotifyPropertyChanged(nameof(HasWarning));
        }

        /// <summary>
        /// The value of the item's (else its details') property of that name; null when there is
        /// none.
        /// </summary>
        internal static object field(Item item, string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            object value = typeof(Item).GetProperty(name)?.GetValue(item);
            if (value == null && item.Details != null)
                value = typeof(ItemDetail).GetProperty(name)?.GetValue(item.Details);
            return value;
        }

        /// <summary>
        /// A filter's Id is the value its field must have ("contains" and "startswith" compare
        /// so; anything else must be equal), in any letter case.
        /// </summary>
        internal static bool matches(object field, ItemBrowseFilter filter)
        {
            string value = field?.ToString();
            if (value == null)
                return false;
            switch (filter.CompareType?.ToLower())
            {
                case "contains":
                    return value.IndexOf(filter.Id, StringComparison.OrdinalIgnoreCase) >= 0;
                case "startswith":
                    return value.StartsWith(filter.Id, StringComparison.OrdinalIgnoreCase);
                default:
                    return string.Equals(value, filter.Id, StringComparison.OrdinalIgnoreCase);
            }
        }

        private async void filterSortMethod()
        {
            await PopupNavigation.Instance.PushAsync(new ViewFilterPopup("", order.Filters.Collection, order.Sorts.Collection, filters, sort, filterText, null, 3, true,
                (applied, appliedSort, text) =>
                {
                    filters = applied;
                    sort = appliedSort;
                    filterText = text ?? "";
                    refresh();
                }));
        }

        private void tileActionClicked(Item item, TileActionViewModel model)
        {
            new ItemActionHelper().ShowItems(navigation, settings, order, item, model, refresh);
        }

        /// <summary>
        /// The action button shows only the items with a quantity, or all items again.
        /// </summary>
        private void orderActionMethod()
        {
            orderedOnly = !orderedOnly;
            NotifyPropertyChanged(nameof(ActionButtonText));
            refresh();
        }

        private void keypadToggleMethod()
        {
            numericKeypad = !numericKeypad;
            NotifyPropertyChanged(nameof(KeyboardType));
            NotifyPropertyChanged(nameof(KeypadImage));
        }

        private void doneMethod()
        {
            SelectView view = new SelectView(HeaderContainer.All.FindAll(x => x.Sent == false), order);
            navigation.PushAsync(view, false);
        }
    }
}
