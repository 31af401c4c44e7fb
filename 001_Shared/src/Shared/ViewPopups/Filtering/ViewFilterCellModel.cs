/*
 * Builds the state behind a filter-and-sort popup and returns the user's choices to a callback.
 * The constructor turns browse filters and sorts into cell models and marks the initial
 * selections. It then shows one level of the filter tree. Every tap goes through ItemTapped, which
 * cycles a sort's direction, moves up or down the filter tree, or toggles a leaf filter within the
 * maximumFilters cap. filterCells holds every filter cell, Filters holds the level on screen, and
 * SelectedFilters collects choices across levels until apply sends them with the sort and text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Shared.Commands;
using Shared.WebApi.Objects;
using Xamarin.Forms;

namespace Shared.ViewPopups.Filtering
{
    public class ViewFilterPopupViewModel : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Called by applyMethod with the selected filters, the sort (or null) and the filter text;
        /// when null, applying only closes the popups.
        /// </summary>
        private OnViewFilterPopupAppliedHandler onFilterApplied;
        /// <summary>
        /// The single selected sort cell, or null; it is cleared before another sort is selected,
        /// so at most one sort is active.
        /// </summary>
        private ViewSortCellModel currentSort;
        /// <summary>
        /// Cap on how many leaf filters a tap can add to SelectedFilters; the constructor always
        /// overwrites this default.
        /// </summary>
        private int maximumFilters = 3;
        /// <summary>
        /// Every filter cell at every depth; Filters is rebuilt from this list whenever the visible
        /// level changes.
        /// </summary>
        private List<ViewFilterCellModel> filterCells = new List<ViewFilterCellModel>();
        private List<ItemBrowseSort> sorts = new List<ItemBrowseSort>();

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Fields

        #region Methods

        /// <summary>
        /// browseFilters, browseSorts and initialFilters are all enumerated, so passing null for
        /// any of them throws.
        /// </summary>
        public ViewFilterPopupViewModel(string title, List<ItemBrowseFilter> browseFilters, List<ItemBrowseSort> browseSorts, List<ItemBrowseFilter> initialFilters,
            ItemBrowseSort initialSort, string currentFilterText, ItemBrowseFilter defaultFilter, int maximumFilters, bool showTextFilter, OnViewFilterPopupAppliedHandler onFilterApplied)
        {
            Title = title;
            this.sorts = browseSorts;
            this.maximumFilters = maximumFilters;
            this.onFilterApplied = onFilterApplied;
            ShowFilterText = showTextFilter;
            FilterText = currentFilterText;

            foreach (ItemBrowseFilter filter in browseFilters)
            {
                ViewFilterCellModel filterCell = new ViewFilterCellModel(filter);

                // Cells are matched by Id, not by reference. Initial filters are added without
                // checking maximumFilters, so more than the cap can start selected.
                if (initialFilters.Any(x => x.Id == filterCell.Id))
                {
                    filterCell.Selected = true;
                    SelectedFilters.Add(filterCell);
                }

                filterCells.Add(filterCell);
            }

            // With a default filter, the popup opens at that filter's children, under a header
            // cell for it; tapping the header returns to the root level.
            if (defaultFilter != null)
            {
                ViewFilterCellModel defaultModel = new ViewFilterCellModel(defaultFilter);
                defaultModel.HasParent = true;
                defaultModel.HasChildren = false;
                Filters.Add(defaultModel);
            }

            foreach (ViewFilterCellModel f in filterCells)
            {
                // With no default filter, cells whose ParentId is null or empty are shown.
                // Otherwise only direct children are shown: for a default Id "A", only cells with
                // ParentId "A".
                if ((defaultFilter == null && String.IsNullOrEmpty(f.ParentId)) || (defaultFilter != null && f.ParentId == defaultFilter.Id))
                {
                    // The x != f check stops a cell that names itself as parent from counting as
                    // its own child; HasChildren is only ever set to true here, never reset.
                    if (filterCells.Any(x => x.ParentId == f.Id && x != f))
                    {
                        f.HasChildren = true;
                    }

                    Filters.Add(f);
                }
            }

            foreach (ItemBrowseSort s in browseSorts)
            {
                ViewSortCellModel sortCell = new ViewSortCellModel(s);

                if (initialSort != null && initialSort.Id == sortCell.Sort.Id)
                {
                    sortCell.Selected = true;

                    // A negative Direction shows as descending; zero or positive shows as
                    // ascending.
                    if (initialSort.Direction < 0)
                    {
                        sortCell.IsDescending = true;
                    }
                    else
                    {
                        sortCell.IsAscending = true;
                    }

                    currentSort = sortCell;
                }

                Sorts.Add(sortCell);
            }

            ItemTapped = new Command(itemTappedCommand);
            ExitCommand = new TapCommand(exitMethod, 1000);
            ClearCommand = new TapCommand(clearMethod, 1000);
            ApplyCommand = new TapCommand(applyMethod, 1000);
        }

        /// <summary>
        /// Dispatches on the tapped cell's type; taps on any other object do nothing.
        /// </summary>
        private void itemTappedCommand(object obj)
        {
            if (obj is ViewSortCellModel)
            {
                ViewSortCellModel sortCell = obj as ViewSortCellModel;

                // Each sort cell cycles through three states on repeated taps: unselected, then
                // ascending, then descending, then unselected again.
                if (!sortCell.Selected)
                {
                    // The previously selected sort is notified here, because only the tapped cell
                    // gets the shared notification at the end.
                    if (currentSort != null)
                    {
                        currentSort.Selected = false;
                        currentSort.IsAscending = false;
                        currentSort.IsDescending = false;
                        currentSort.NotifyChanged();
                        currentSort = null;
                    }

                    sortCell.Selected = true;
                    sortCell.IsAscending = true;
                    sortCell.IsDescending = false;

                    currentSort = sortCell;
                }
                else
                {
                    if (sortCell.IsAscending)
                    {
                        sortCell.IsDescending = true;
                        sortCell.IsAscending = false;
                    }
                    else
                    {
                        sortCell.Selected = false;
                        sortCell.IsDescending = false;
                        currentSort = null;
                    }
                }

                // NotifyChanged raises PropertyChanged with a null name, so the bound views
                // re-read all of the cell's properties, including Column0Width.
                sortCell.NotifyChanged();
            }
            else if (obj is ViewFilterCellModel)
            {
                ViewFilterCellModel filter = obj as ViewFilterCellModel;

                // A header cell leads back to the root level, not to its own parent's level. From
                // a nested level, or from a default-filter level, one tap goes straight to the
                // top.
                if (filter.HasParent)
                {
                    // Filters is an auto-property that raises no event of its own, so each rebuild
                    // is followed by an explicit PropertyChanged for Filters.
                    Filters = new List<ViewFilterCellModel>();

                    foreach (ViewFilterCellModel f in filterCells)
                    {
                        if (String.IsNullOrEmpty(f.ParentId))
                        {
                            if (filterCells.Any(x => x.ParentId == f.Id && x != f))
                            {
                                f.HasChildren = true;
                            }

                            Filters.Add(f);
                        }
                    }

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Filters)));
                }
                else if (filter.HasChildren)
                {
                    Filters = new List<ViewFilterCellModel>();

                    ViewFilterCellModel viewFilter = new ViewFilterCellModel(filter.Filter);
                    viewFilter.HasParent = true;
                    viewFilter.HasChildren = false;
                    Filters.Add(viewFilter);


                    foreach (ViewFilterCellModel f in filterCells)
                    {
                        if (f.ParentId == filter.Id)
                        {
                            if (filterCells.Any(x => x.ParentId == f.Id && x != f))
                            {
                                f.HasChildren = true;
                            }

                            Filters.Add(f);
                        }
                    }

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Filters)));
                }
                else
                {
                    // Leaf cells toggle selection. When SelectedFilters is already at the cap,
                    // tapping an unselected leaf changes nothing, but the notifications still
                    // fire.
                    if (filter.IsSelectable)
                    {
                        if (!filter.Selected)
                        {
                            if (SelectedFilters.Count < maximumFilters)
                            {
                                filter.Selected = true;
                                SelectedFilters.Add(filter);
                            }
                        }
                        else
                        {
                            SelectedFilters.Remove(filter);
                            filter.Selected = false;
                        }

                        filter.NotifyChanged();

                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Filters)));
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedFilters)));
                        // SelectedListHeight is computed from the selection count, so it must be
                        // raised whenever SelectedFilters changes.
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedListHeight)));
                    }
                }
            }
        }

        /// <summary>
        /// Deselects all filters, returns to the root level, clears the sort and empties the text;
        /// the popup stays open until applied or exited.
        /// </summary>
        private void clearMethod()
        {
            // Each cell is unflagged and notified before the collection is cleared, so cells shown
            // on the current level redraw without a checkmark.
            foreach (ViewFilterCellModel filter in SelectedFilters)
            {
                filter.Selected = false;
                filter.NotifyChanged();
            }

            SelectedFilters.Clear();

            Filters = new List<ViewFilterCellModel>();

            foreach (ViewFilterCellModel f in filterCells)
            {
                if (String.IsNullOrEmpty(f.ParentId))
                {
                    if (filterCells.Any(x => x.ParentId == f.Id && x != f))
                    {
                        f.HasChildren = true;
                    }

                    Filters.Add(f);
                }
            }

            if (currentSort != null)
            {
                currentSort.Selected = false;
                currentSort.IsAscending = false;
                currentSort.IsDescending = false;
                currentSort.NotifyChanged();
                currentSort = null;
            }

            FilterText = "";

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FilterText)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Filters)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedFilters)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedListHeight)));
        }

        /// <summary>
        /// Gathers the current choices and passes them to the callback, then closes all popups.
        /// </summary>
        private void applyMethod()
        {
            List<ItemBrowseFilter> filters = new List<ItemBrowseFilter>();
            ItemBrowseSort sort = null;

            if (currentSort != null)
            {
                // Direction is written to the same ItemBrowseSort instance that was passed in
                // browseSorts, so the caller's object changes as well.
                sort = currentSort.Sort;

                if (currentSort.IsDescending)
                {
                    sort.Direction = -1;
                }
                else
                {
                    sort.Direction = 1;
                }
            }

            // Filters are sent in SelectedFilters order: initial ones in browseFilters order, then
            // later taps in the order they were made.
            foreach (ViewFilterCellModel filter in SelectedFilters)
            {
                filters.Add(filter.Filter);
            }

            onFilterApplied?.Invoke(filters, sort, FilterText);

            // PopAllAsync is not awaited, so this returns before the popups finish closing.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
        }

        private void exitMethod()
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
        }
        #endregion Methods

        #region Properties

        public string Title { get; set; }
        public List<ViewFilterCellModel> Filters { get; set; } = new List<ViewFilterCellModel>();
        public List<ViewSortCellModel> Sorts { get; set; } = new List<ViewSortCellModel>();
        public ObservableCollection<ViewFilterCellModel> SelectedFilters { get; set; } = new ObservableCollection<ViewFilterCellModel>();
        public Command ItemTapped { get; set; }
        public TapCommand ExitCommand { get; set; }
        public TapCommand ClearCommand { get; set; }
        public TapCommand ApplyCommand { get; set; }
        /// <summary>
        /// Each selected row is 48 units tall, so three selected filters give a height of 144.
        /// </summary>
        public double SelectedListHeight => SelectedFilters.Count * 48;
        public string FilterText { get; set; } = "";
        public bool ShowFilterText { get; set; }
        /// <summary>
        /// Collapses the text-filter row to zero height when the text filter is hidden.
        /// </summary>
        public double FilterTextHeight => ShowFilterText ? 48 : 0;

        #endregion Properties
    }

    /// <summary>
    /// Wraps one ItemBrowseFilter with the display state of its row; the view model sets the state
    /// fields and then calls NotifyChanged.
    /// </summary>
    public class ViewFilterCellModel : INotifyPropertyChanged
    {
        #region Fields

        private ItemBrowseFilter filter;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Fields

        #region Methods

        public ViewFilterCellModel(ItemBrowseFilter filter)
        {
            this.filter = filter;
        }

        public void NotifyChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Defaults to true and nothing shown sets it false, so every leaf can be toggled.
        /// </summary>
        public bool IsSelectable { get; set; } = true;
        public bool Selected { get; set; }
        public bool HasParent { get; set; }
        public bool HasChildren { get; set; }
        /// <summary>
        /// Id and ParentId return an empty string for a null filter, but Description still reads
        /// the filter directly.
        /// </summary>
        public string ParentId => filter == null ? "" : filter.ParentId;
        public string Id => filter == null ? "" : filter.Id;
        /// <summary>
        /// The left column is 32 wide for header rows and selected rows, and collapses to 0
        /// otherwise.
        /// </summary>
        public double Column0Width => HasParent || Selected ? 32 : 0;
        public double Column2Width => HasChildren ? 32 : 0;
        /// <summary>
        /// Header rows get a three-space indent before the description.
        /// </summary>
        public string Description => HasParent ? "   " + filter.Description : filter.Description;
        public ItemBrowseFilter Filter => filter;

        #endregion Properties
    }

    /// <summary>
    /// Wraps one ItemBrowseSort with its row state. IsAscending and IsDescending are set by the
    /// view model, and at most one of them is true.
    /// </summary>
    public class ViewSortCellModel : INotifyPropertyChanged
    {
        #region Fields

        private ItemBrowseSort sort;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Fields

        #region Methods

        public ViewSortCellModel(ItemBrowseSort sort)
        {
            this.sort = sort;
        }

        public void NotifyChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }

        #endregion Methods

        #region Properties

        public double Column0Width => Selected ? 32 : 0;
        public string Description => sort.Description;
        public ItemBrowseSort Sort => sort;
        public bool Selected { get; set; }
        public bool IsAscending { get; set; }
        public bool IsDescending { get; set; }

        #endregion Properties
    }
}
