/*
 * Runs the customer list for a new order. The constructor wraps each customer once into all, hands
 * hot buttons built from filters with a positive HotAction to onAddHotButtons, and fills
 * Customers. Search text, hot buttons and the filter popup each change searchText, currentFilters
 * or currentSort and then call refresh, which rebuilds the visible list from all. A tapped
 * customer becomes the architect's only customer, and a new HeaderCreator continues creation with
 * onHeaderCreated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Extensions;
using Shared.Legacy.Objects;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Creators;
using Shared.Ordering.Headers.Architects;
using Shared.ViewModels.Base;
using Shared.ViewPopups.Filtering;
using Shared.WebApi.Objects;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using static Shared.Delegates.Delegates;

namespace Shared.ViewModels.Creation
{
    /// <summary>
    /// The customer list of a new order: search text, hot buttons, the filter/sort popup, and a
    /// tapped customer handed back to the HeaderCreator.
    /// </summary>
    public class CustomerBrowseViewModel : BaseViewModel
    {
        private HeaderArchitect architect;
        /// <summary>
        /// Holds every customer's row, built once. refresh only reads this list and never changes
        /// it.
        /// </summary>
        private List<CustomerViewCellModel> all;
        private ItemBrowseFilters filters;
        private ItemBrowseSorts sorts;
        private OnHeaderCreatedDelegate onHeaderCreated;
        private List<ItemBrowseFilter> currentFilters = new List<ItemBrowseFilter>();
        private ItemBrowseSort currentSort;
        private string searchText = "";

        public CustomerBrowseViewModel(INavigation navigation, HeaderArchitect architect, CustomerSet customerSet, List<Customer> customers, ItemBrowseFilters filters, ItemBrowseSorts sorts,
            ItemBrowseParameters parameters, OnHeaderCreatedDelegate onHeaderCreated, Action<List<HotButton>, ItemBrowseParameters> onAddHotButtons) : base(navigation)
        {
            this.architect = architect;
            // Null filter or sort sets become empty ones, so the Collection reads below never meet
            // null.
            this.filters = filters ?? new ItemBrowseFilters();
            this.sorts = sorts ?? new ItemBrowseSorts();
            this.onHeaderCreated = onHeaderCreated;
            all = customers.Select(x => new CustomerViewCellModel(x)).ToList();

            SearchTextChangedCommand = new Command(obj => SearchText = obj as string);
            CustomerTappedCommand = new TapCommand(customerTapped, 1000);
            FilterCommand = new TapCommand(filterMethod, 1000);
            OrdersCommand = new TapCommand(BackMethod, 1000);

            // Only filters with a HotAction above 0 become hot buttons, and each button routes its
            // tap to hotButtonTapped. Null parameters are replaced by a new ItemBrowseParameters.
            onAddHotButtons(this.filters.Collection.Where(x => x.HotAction > 0).Select(x => new HotButton { Filter = x, TappedCommand = new Command(hotButtonTapped) }).ToList(), parameters ?? new ItemBrowseParameters());
            // With the search text still empty and no filter or sort set, this first pass shows
            // every customer.
            refresh();
        }

        public ObservableCollection<CustomerViewCellModel> Customers { get; } = new ObservableCollection<CustomerViewCellModel>();
        public Command SearchTextChangedCommand { get; }
        public TapCommand CustomerTappedCommand { get; }
        public TapCommand FilterCommand { get; }
        public TapCommand OrdersCommand { get; }
        public double RowHeight => 60;
        public bool HasFilterText => currentFilters.Count > 0 || currentSort != null;
        /// <summary>
        /// The filter line takes 20 units only while a filter or sort is applied, and collapses to
        /// 0 otherwise.
        /// </summary>
        public double FilterTextHeight => HasFilterText ? 20 : 0;

        public string FilterSortText
        {
            get
            {
                var parts = new List<string>();
                if (currentFilters.Count > 0)
                    parts.Add("FILTER: " + string.Join(", ", currentFilters.Select(x => x.Description)));
                if (currentSort != null)
                    parts.Add("SORT: " + currentSort.Description + (currentSort.Direction < 0 ? " DESC" : " ASC"));
                return string.Join("  ", parts);
            }
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                // Null is treated as empty. An unchanged value returns before refresh, so repeated
                // text events do not rebuild the list.
                if (searchText == (value ?? ""))
                    return;
                searchText = value ?? "";
                NotifyPropertyChanged();
                refresh();
            }
        }

        public DataTemplate CustomerCellTemplate => new DataTemplate(() =>
        {
            var name = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.Black };
            name.SetBinding(Label.TextProperty, nameof(CustomerViewCellModel.Name));
            var number = new Label { FontSize = 12, TextColor = Color.Gray };
            number.SetBinding(Label.TextProperty, nameof(CustomerViewCellModel.Number));
            return new ViewCell { View = new StackLayout { Padding = new Thickness(8, 4), Spacing = 0, Children = { name, number } } };
        });

        /// <summary>
        /// Keeps the customers whose name or number contains the search text and that match one of
        /// the applied filters, in the applied sort.
        /// </summary>
        private void refresh()
        {
            // An empty searchText matches every row because IndexOf of an empty string is 0. A
            // null Name or Number counts as empty.
            IEnumerable<CustomerViewCellModel> shown = all.Where(x => contains(x.Name, searchText) || contains(x.Number, searchText));
            if (currentFilters.Count > 0)
                shown = shown.Where(x => currentFilters.Any(f => matches(x.Customer, f)));
            if (currentSort != null)
                shown = currentSort.Direction < 0 ? shown.OrderByDescending(x => field(x.Customer, currentSort.Id)) : shown.OrderBy(x => field(x.Customer, currentSort.Id));

            Customers.ReplaceAll(shown.ToList());
            // The filter and sort may have changed, so the three derived header values are
            // announced again.
            NotifyPropertyChanged(nameof(HasFilterText));
            NotifyPropertyChanged(nameof(FilterTextHeight));
            NotifyPropertyChanged(nameof(FilterSortText));
        }

        private static bool contains(string value, string text)
        {
            return (value ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static string field(Customer customer, string name)
        {
            // Reads a public property by name through reflection. An unknown name, a null value or
            // a non-string value all give an empty string.
            return typeof(Customer).GetProperty(name)?.GetValue(customer) as string ?? "";
        }

        /// <summary>
        /// Compares the customer's Field with the filter's Description: "equals", "startswith",
        /// else contains.
        /// </summary>
        private static bool matches(Customer customer, ItemBrowseFilter filter)
        {
            var value = field(customer, filter.Field);
            // A null CompareType falls through to the contains case. For example, with "equals" a
            // value "north" matches a Description "North", because every branch ignores case.
            switch ((filter.CompareType ?? "").ToLower())
            {
                case "equals":
                    return string.Equals(value, filter.Description, StringComparison.OrdinalIgnoreCase);
                case "startswith":
                    return value.StartsWith(filter.Description ?? "", true, CultureInfo.InvariantCulture);
                default:
                    return contains(value, filter.Description ?? "");
            }
        }

        private void hotButtonTapped(object obj)
        {
            var filter = (obj as HotButton).Filter;
            // Tapping the button whose filter is the only active one clears the filters. Any other
            // tap replaces all current filters with this one. For example, [A] with a tap on A
            // gives [], and [A, B] with a tap on A gives [A].
            currentFilters = currentFilters.Count == 1 && currentFilters[0] == filter ? new List<ItemBrowseFilter>() : new List<ItemBrowseFilter> { filter };
            refresh();
        }

        private void filterMethod()
        {
            // The popup starts from the current filters, sort and search text, and reports its
            // result through onFilterApplied.
            PopupNavigation.Instance.PushAsync(new ViewFilterPopup("CUSTOMER FILTER/SORT", filters.Collection, sorts.Collection, currentFilters, currentSort, searchText, null, 3, true, onFilterApplied));
        }

        private void onFilterApplied(List<ItemBrowseFilter> filters, ItemBrowseSort sort, string text)
        {
            currentFilters = filters;
            currentSort = sort;
            // The text goes into the field directly rather than through the SearchText setter, so
            // refresh runs once after all three values are set. The notification after it updates
            // the bound search entry.
            searchText = text ?? "";
            NotifyPropertyChanged(nameof(SearchText));
            refresh();
        }

        private void customerTapped(object obj)
        {
            // Taps arrive as Syncfusion ItemTappedEventArgs. Anything else, or an item that is not
            // a customer row, is ignored.
            var cell = (obj as Syncfusion.ListView.XForms.ItemTappedEventArgs)?.ItemData as CustomerViewCellModel;
            if (cell == null)
                return;

            // Clearing first replaces any earlier choice, so the architect ends up holding exactly
            // the tapped customer.
            architect.Customers.Clear();
            architect.Customers.Add(cell.Customer);
            // A new HeaderCreator is made on each tap and continues from the architect's current
            // state.
            new HeaderCreator(navigation, settings, architect, onHeaderCreated).Next();
        }
    }
}
