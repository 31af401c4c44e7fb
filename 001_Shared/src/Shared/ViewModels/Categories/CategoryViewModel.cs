/*
 * Backs a category browsing screen. Each supplied Category is wrapped in a cell model wired to
 * this view model's shared tap commands. The full list is kept in `all`, and a filtered copy is
 * exposed as Categories. Tapping a category appends it to the path of categories already walked
 * and either fetches subcategories for the next screen or loads items by browse or search.
 * Checkbox selection with AddSelected searches every selected category, merges the results by item
 * number and adds the new items to the order. Opening screens and the post-add action go through
 * virtual hooks that are empty here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using IxvoNix.DTO.Requests;
using IxvoNix.DTO.Responses;

using Shared.Commands;
using Shared.Extensions;
using Shared.Helpers.Navigation;
using Shared.ViewCellModels.Categories;
using Shared.ViewModels.Base;
using Shared.WebApi;
using Shared.WebApi.Objects;
using Shared.Views.Categories;
using Shared.Views.Items;
using Shared.Views.Ordering;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Views.Dashboards;

using Shared.Helpers;
using Shared.Setup;

namespace Shared.ViewModels.Categories
{
    public class CategoryViewModel : BaseViewModel
    {
        #region Member Variables
        protected Order order;
        protected ParameterReader parameterReader;
        protected SettingsReader settingsReader;
        /// <summary>
        /// Categories chosen on earlier screens. Each tap copies this list and appends to the copy,
        /// so this list is not changed after construction.
        /// </summary>
        private List<Category> sequence = new List<Category>();
        /// <summary>
        /// Every cell built for this screen, unfiltered. Search rebuilds Categories from it, and a
        /// successful delete removes the cell from both lists so a later search cannot bring it
        /// back.
        /// </summary>
        private List<CategoryViewCellModel> all = new List<CategoryViewCellModel>();

        private bool allSelected;

        /// <summary>
        /// Supplies SearchType for the search filter and may be null, in which case the search
        /// matches by substring.
        /// </summary>
        private CategorySet categorySet;
        #endregion

        #region View Model Properties
        /// <summary>
        /// The comparison is ordinal and case-sensitive, so only the exact setting value
        /// "dashboard" shows the button.
        /// </summary>
        public virtual bool ShowDoneButton
        {
            get
            {
                if (settingsReader.HomeScreen == "dashboard")
                    return true;
                return false;
            }
        }

        public virtual ImageSource DoneImage
        {
            get
            {
                return ImageSource.FromResource("Shared.Resources.Images.circle_meta.png");
            }
        }

        public virtual string DoneText
        {
            get
            {

                if (settingsReader.HomeScreen == "dashboard")
                    return "TO DASHBOARD";
                
                return "DONE";

            }
        }

        /// <summary>
        /// Checks the full list rather than the filtered one, so the checkbox column does not
        /// disappear while a search hides every selectable cell.
        /// </summary>
        public virtual bool ShowCheckBox
        {
            get
            {
                return (all.Any(x => x.IsSelectable));                
            }
        }

        public virtual bool ShowAddButton
        {
            get
            {
                return false;
            }
        }

        public ObservableCollection<CategoryViewCellModel> Categories { get; set; } = new ObservableCollection<CategoryViewCellModel>();
        /// <summary>
        /// The setter raises AllUnselected too, because that property is derived from this one and
        /// has no notification of its own.
        /// </summary>
        public bool AllSelected
        {
            get
            {
                return allSelected;
            }
            set
            {
                if (allSelected != value)
                {
                    allSelected = value;
                    NotifyPropertyChanged("AllSelected");
                    NotifyPropertyChanged("AllUnselected");
                }
            }
        }
        public bool AllUnselected { get { return !AllSelected; } }

        public double SelectAllColumnWidth
        {
            get
            {
                if (ShowCheckBox)
                    return 70;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Computed on read from the visible cells only, so selected cells hidden by a search do
        /// not count. Code that changes selection must raise AddAllRowHeight itself, as the
        /// selection handlers do.
        /// </summary>
        public double AddAllRowHeight
        {
            get
            {
                if (Categories.Any(x => x.Selected))
                    return 60;
                else
                    return 0;
            }
        }
        #endregion

        #region Commands
        public TapCommand DoneCommand { get; set; }
        public TapCommand CategoryTappedCommand{ get; set; }
        public TapCommand CategorySelectedCommand { get; set; }
        public TapCommand CategorySwipedCommand { get; set; }

        public TapCommand SelectAllCommand { get; set; }

        public TapCommand AddSelectedCommand { get; set; }

        public Command TextChangedCommand { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Cells in `all` and Categories are the same instances, so selection state survives
        /// filtering. The previous path is copied into sequence and may be null on the first
        /// screen.
        /// </summary>
        public CategoryViewModel(INavigation navigation, Order order, CategorySet categorySet, List<Category> categories, List<Category> previous = null)
            : base(navigation)
        {
            this.order = order;
            this.categorySet = categorySet;
            if (order != null)
                parameterReader = new ParameterReader(order.Parameters);
            else
                parameterReader = new ParameterReader();

            // Reads the settings field inherited from the base view model, so the base constructor
            // must have set it first.
            settingsReader = new SettingsReader(settings);

            TextChangedCommand = new Command(searchTextChanged);
            SelectAllCommand = new TapCommand(selectAllMethod);
            AddSelectedCommand = new TapCommand(addSelectedMethod);
            CategoryTappedCommand = new TapCommand(categoryTappedCommand);
            CategorySelectedCommand = new TapCommand(categorySelectedCommand);
            CategorySwipedCommand = new TapCommand(categorySwipedCommand);
            DoneCommand = new TapCommand(doneMethod);

            foreach (Category category in categories)
            {
                CategoryViewCellModel viewCell = new CategoryViewCellModel(category);
                viewCell.CategoryTappedCommand = CategoryTappedCommand;
                viewCell.CheckboxTappedCommand = CategorySelectedCommand;
                viewCell.SwipeRightCommand = CategorySwipedCommand;
                all.Add(viewCell);
            }

            Categories.AddRange(all);
            if (previous != null)
                this.sequence.AddRange(previous);
        }

        /// <summary>
        /// Null text counts as empty and restores the full list. Matching ignores case on
        /// Description. For example, "ch" matches "Chairs" and "Arches" by substring, but only
        /// "Chairs" when SearchType is "startswith" (in any casing).
        /// </summary>
        private void searchTextChanged(object obj)
        {
            string searchText = obj?.ToString() ?? "";
            string searchType = "";
            if (categorySet != null && categorySet.SearchType != null)
                searchType = categorySet.SearchType.ToLower();

            ObservableCollection<CategoryViewCellModel> newCategoryViewCellModels = new ObservableCollection<CategoryViewCellModel>();

            if (string.IsNullOrEmpty(searchText))
            {
                newCategoryViewCellModels.AddRange(all);
            }
            else if (searchType == "startswith")
            {
                newCategoryViewCellModels.AddRange(all.FindAll(x => x.Description.ToLower().StartsWith(searchText.ToLower())));
            }
            else 
            {
                newCategoryViewCellModels.AddRange(all.FindAll(x => x.Description.ToLower().Contains(searchText.ToLower())));
            }

            // Replaces the collection instance instead of changing it in place, so the explicit
            // notification is needed for the view to rebind. AddAllRowHeight is not re-raised
            // here.
            this.Categories = newCategoryViewCellModels;

            NotifyPropertyChanged("Categories");
        }

        #endregion

        #region Abstract Functions
        /// <summary>
        /// Called while the wait screen is still showing. categoryTappedCommand hides it after the
        /// returned task completes.
        /// </summary>
        protected virtual async Task showNextCategoryScreen(CategorySet categorySet, List<Category> categories, List<Category> newSequence)
        {

        }

        protected virtual async Task showItemListScreen(Category category, Filter filter, ItemSetDisplay itemSetDisplay, List<ItemDetail> itemDetails)
        {
        }
        #endregion

        #region Button Handlers
        /// <summary>
        /// Flips one cell's selection and refreshes the add row. A non-null argument that is not a
        /// CategoryViewCellModel would fail at the cast's use.
        /// </summary>
        private async void categorySelectedCommand(object obj)
        {
            if (obj == null)
                return;

            CategoryViewCellModel viewCellModel = obj as CategoryViewCellModel;
            viewCellModel.Selected = !viewCellModel.Selected;
            NotifyPropertyChanged("AddAllRowHeight");
        }
        
        /// <summary>
        /// Cells that are not deletable are ignored. The user must confirm, and the cell is removed
        /// locally only after the web API reports success.
        /// </summary>
        private async void categorySwipedCommand(object obj)
        {
            if (obj == null)
                return;

            var viewCell = obj as CategoryViewCellModel;
            if (!viewCell.IsDeletable)
                return;

            if (await Application.Current.MainPage.DisplayAlert("Delete?", "Are you sure you want to delete this category?", "Yes", "No"))
            {
                await ShowWaitScreen("Removing category...");
                WebApiCategory webApiCategory = new WebApiCategory(settings);
                bool success = await webApiCategory.Delete(settings.User, order, viewCell.Category);
                await HideWaitScreen();
                if (success)
                {
                    all.Remove(viewCell);
                    Categories.Remove(viewCell);
                }
                else
                {
                    await DisplayAlert("Failed to Delete", "Sorry, but we were unable to delete your category.  Please try again, or contact support of the problem persists.", "Okay");
                }
            }
            
        }

        /// <summary>
        /// Builds the path as sequence plus the tapped category. For example, with sequence [A, B],
        /// tapping C sends [A, B, C]. With subcategories and a non-empty reply, the next category
        /// screen opens. Otherwise items are loaded for the same path.
        /// </summary>
        private async void categoryTappedCommand(object obj)
        {
            if (obj == null)
                return;

            var categoryViewCellModel = obj as CategoryViewCellModel;

            var category = categoryViewCellModel.Category;

            List<Category> newSequence = new List<Category>();
            newSequence.AddRange(sequence);
            newSequence.Add(category);

            if (category.HasSubcategories)
            {
                await ShowWaitScreen("retrieving lists...");
                var webApiCategory = new WebApiCategory(settings);
                CategoryResponseRev response = await webApiCategory.Get(settings.User, order, newSequence);
                // An empty subcategory reply falls through to item loading, replacing the wait
                // text.
                if (response.Categories.Count > 0)
                {
                    await showNextCategoryScreen(response.CategorySet, response.Categories, newSequence);
                    await HideWaitScreen();
                    return;
                }
            }
            // The category ID "*" only changes the wait message to a longer one. It is still
            // loaded through the same browse or search path below.
            if (category.ID == "*")
                await ShowWaitScreen("Loading ALL ITEMS.\r\n\r\n\r\n\r\nThis could take up to 60 seconds...");
            else
                await ShowWaitScreen("retrieving items...");

            // Browse sends the ID of every category in the path, in order, as keywords. The browse
            // view is pushed only when both the response and its BrowsableItems are non-null.
            // Otherwise the wait screen is just hidden.
            if (category.BrowseResults)
            {
                BrowseRequestParameters browseRequestParameters = new BrowseRequestParameters();
                browseRequestParameters.Keywords = new List<string>();
                foreach (var cat in newSequence)
                {
                    browseRequestParameters.Keywords.Add(cat.ID);
                }
                WebApiItem webApiItem = new WebApiItem(settings);
                ItemBrowseResponse response = (await webApiItem.Browse(settings.User, order, browseRequestParameters));

                if (response != null && response.BrowsableItems != null)
                {
                    ItemBrowseView itemBrowseView = new ItemBrowseView(order, response.BrowsableItems);
                    await navigation.PushAsync(itemBrowseView, false);
                }
            }
            else
            {
                // The search hook receives the last path entry, which is the tapped category,
                // along with the same filter used for the request.
                Filter filter = new Filter(newSequence);
                WebApiItem webApiItem = new WebApiItem(settings);
                ItemSearchResponseRev response = await webApiItem.Search(settings.User, order, filter);

                await showItemListScreen(newSequence.Last(), filter, response.ItemSetDisplay, response.ItemDetails);
            }

            await HideWaitScreen();
        }

        /// <summary>
        /// Applies the toggled flag only to currently visible cells, so cells hidden by a search
        /// keep their previous selection.
        /// </summary>
        private async void selectAllMethod(object obj)
        {
            AllSelected = !AllSelected;

            foreach (var viewCell in Categories)
            {
                viewCell.Selected = AllSelected;
            }
            NotifyPropertyChanged("AddAllRowHeight");
        }

        /// <summary>
        /// Categories are searched one at a time in display order, each updating the wait text with
        /// its description. Results are merged by item number before anything touches the order.
        /// </summary>
        private async void addSelectedMethod(object obj)
        {
            bool dialogResult = await DisplayAlert("Add Selected?", "Are you sure you want to add all items from the selected categories?\r\n\r\nThis could potentially take some time.\r\n\r\nWhen this process is complete, you will be returned to your order.", "Yes", "No");
            if (!dialogResult)
                return;

            await ShowWaitScreen("Retrieving items from all selected categories...");
            Dictionary<string, ItemDetail> allItemDetails = new Dictionary<string, ItemDetail>();
            
            foreach (CategoryViewCellModel viewCell in Categories)
            {
                if (viewCell.Selected)
                {
                    var category = viewCell.Category;
                    await ShowWaitScreen("Retrieving items from all selected categories...\r\n " + category.Description);
                    await Task.Delay(250);
                    List<Category> newSequence = new List<Category>();
                    newSequence.AddRange(sequence);
                    newSequence.Add(category);

                    WebApiItem webApiItem = new WebApiItem(settings);

                    Filter filter = new Filter(newSequence);

                    ItemSearchResponseRev response = await webApiItem.Search(settings.User, order, filter);
                    if (response.ItemDetails.Count > 0)
                    {
                        foreach (ItemDetail itemDetail in response.ItemDetails)
                        {
                            // The first category that returns an item wins its ListId. For
                            // example, if item 100 appears in selected categories X then Y, it is
                            // tagged with X's ID and Y's copy is dropped.
                            if (!allItemDetails.ContainsKey(itemDetail.Number))
                            {
                                itemDetail.ListId = category.ID;
                                allItemDetails.Add(itemDetail.Number, itemDetail);
                            }
                        }
                    }
                } 
            }

            await ShowWaitScreen("Adding " + allItemDetails.Count.ToString() + " items to your order...");

            await Task.Delay(250);

            foreach (ItemDetail itemDetail in allItemDetails.Values)
            {
                // Items already in the order are skipped, so running AddSelected twice does not
                // duplicate lines.
                if (order.Find(itemDetail.Number,false) == null)
                {
                    Item item = new Item(order, itemDetail.Number);
                    item.ApplyDetails(itemDetail);
                    item.ListId = itemDetail.ListId;
                    item.Save(true);
                    order.Add(item);
                }
                
            }

            // A single notification after all additions, rather than one per item.
            order.NotifyItemModified(null);

            await HideWaitScreen();

            addSelectedComplete();

        }

        /// <summary>
        /// Runs after the wait screen is hidden. The base version does nothing.
        /// </summary>
        protected virtual void addSelectedComplete()
        { }

        /// <summary>
        /// In dashboard mode, this removes every page strictly between the first OrderDashboardView
        /// and the top page, then calls BackMethod. For example, with the stack [Order, Dashboard,
        /// C1, C2, C3], it removes C1 and C2. Without a dashboard in the stack, or with the
        /// dashboard on top, it does nothing.
        /// </summary>
        public async void doneMethod()
        {
            NavigationHelper navigationHelper = new NavigationHelper(navigation);

            if (settingsReader.HomeScreen == "dashboard")
            {
                // A snapshot copy keeps indices stable while RemovePage shrinks the live stack
                // inside the loop.
                var navigationStack = navigation.NavigationStack.ToList();

                int dashboardIndex = navigationStack.FindIndex(x => x is OrderDashboardView);
                int lastIndex = navigation.NavigationStack.Count - 1;

                if (dashboardIndex < 0)
                    return;

                if (lastIndex <= dashboardIndex)
                    return;

                for (int n = dashboardIndex + 1; n < lastIndex; n = n + 1)
                {
                    Page page = navigationStack[n];
                    navigation.RemovePage(page);
                }
                BackMethod();

            }
            else
            {
                // Otherwise it pops back to the OrderView, then pops one more page.
                await navigationHelper.PopToViewType(typeof(OrderView));
                navigation.PopAsync(false);
            }
         }
        #endregion
    }
}
