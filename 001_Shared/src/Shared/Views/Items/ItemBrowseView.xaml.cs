/*
 * Builds an item-browsing page in code: an eight-row grid holding a header button strip, filter
 * label, search bar, item list, count label, totals and bottom navigation. Nearly every value and
 * command is bound by name to the view model that the order-taking constructor sets as
 * BindingContext. A camera overlay spans all rows and is filled from that model.
 */
using Shared.Controls.Panels;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Converters;
using Shared.Ordering.Headers;
using Shared.ViewCellModels.Items;
using Shared.ViewModels.Items;
using Shared.ViewModels.Orders;
using Shared.WebApi.Objects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.DataSource;
using SyncList = Syncfusion.ListView.XForms;


namespace Shared.Views.Items
{
    public partial class ItemBrowseView : Shared.Controls.Pages.ELRANEXContentPage
    {
        private Grid gridMain;
        private HeaderPanel ctlHeader;
        private StackLayout stackButtons;
        private Entry searchEntry;
        private CircleButton btnSearch;
        private Grid gridCameraArea;
        private SyncList.SfListView lstItems;
        private NavigationButton btnBack;
        private NavigationButton btnDash;

        /// <summary>
        /// Bindings here stay unresolved until a BindingContext is assigned.
        /// </summary>
        public ItemBrowseView()
        {
            InitializeComponent();
            base.SetWhiteDefaultColor = false;
            this.SetBinding(ELRANEXContentPage.BackgroundColorProperty, new Binding("BackgroundColor"));
            this.SetBinding(ELRANEXContentPage.BackCommandProperty, new Binding("BackCommand"));
        }

        /// <summary>
        /// The browse screen for an order's items, grouped when the items name a group field.
        /// </summary>
        public ItemBrowseView(Order order, BrowsableItems items) : this()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            var model = new ItemBrowseViewModel(Navigation, order, items);
            // Each row is cast to ItemViewCellModel, and its item's value in the group field
            // becomes the group key.
            if (model.GroupField != "")
                lstItems.DataSource.GroupDescriptors.Add(new GroupDescriptor { KeySelector = x => OrderViewModel.field(((ItemViewCellModel)x).Item, model.GroupField) });
            BindingContext = model;
            gridCameraArea.Children.Add(model.CameraView(order));
        }

        private static ImageSource LoadImage(string source)
        {
            // ProvideValue is given no service provider.
            return (ImageSource)new ImageResourceExtension { Source = source }.ProvideValue(null);
        }

        /// <summary>
        /// Row 3 is fixed at height 0 and holds no child.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("TemplateConverter", new GroupHeaderConverter());
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(StyleProperty, "pageStyle");

            gridMain = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            gridMain.RowDefinitions.Add(new RowDefinition { Height = 50 });
            var filterRow = new RowDefinition();
            filterRow.SetBinding(RowDefinition.HeightProperty, "FilterTextHeight");
            gridMain.RowDefinitions.Add(filterRow);
            var searchRow = new RowDefinition();
            searchRow.SetBinding(RowDefinition.HeightProperty, "SearchRowHeight");
            gridMain.RowDefinitions.Add(searchRow);
            gridMain.RowDefinitions.Add(new RowDefinition { Height = 0 });
            gridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gridMain.RowDefinitions.Add(new RowDefinition { Height = 20 });
            var totalRow = new RowDefinition();
            totalRow.SetBinding(RowDefinition.HeightProperty, "TotalRowHeight");
            gridMain.RowDefinitions.Add(totalRow);
            gridMain.RowDefinitions.Add(new RowDefinition { Height = 60 });
            gridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Header
            ctlHeader = new HeaderPanel();
            ctlHeader.SetValue(HeaderPanel.SettingsEnabledProperty, true);
            ctlHeader.SetBinding(HeaderPanel.TopLineProperty, "PrimaryHeaderDisplayString");
            ctlHeader.SetBinding(HeaderPanel.BottomLineProperty, "SecondaryHeaderDisplayString");
            ctlHeader.SetBinding(HeaderPanel.HamburgerHeaderProperty, "SlideoutHeaderString");
            ctlHeader.SetBinding(HeaderPanel.MenuOptionsProperty, "HamburgerMenuItems");
            ctlHeader.SetBinding(HeaderPanel.SlideoutCommandProperty, "SlideoutCommand");
            Grid.SetRow(ctlHeader, 0);
            Grid.SetColumn(ctlHeader, 0);
            Grid.SetColumnSpan(ctlHeader, 1);
            gridMain.Children.Add(ctlHeader);

            // Header buttons
            var scrollButtons = new ScrollView
            {
                Margin = new Thickness(55, 0, 0, 0),
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(scrollButtons, 0);
            scrollButtons.SetDynamicResource(BackgroundColorProperty, "colorBackgroundDark");
            stackButtons = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(stackButtons, 0);
            stackButtons.SetDynamicResource(BackgroundColorProperty, "colorBackgroundDark");
            scrollButtons.Content = stackButtons;
            gridMain.Children.Add(scrollButtons);

            // Filter text
            var gridFilter = new Grid { ColumnSpacing = 0 };
            Grid.SetRow(gridFilter, 1);
            gridFilter.SetBinding(IsVisibleProperty, "HasFilterText");
            var lblFilter = new Label();
            lblFilter.SetBinding(Label.TextProperty, "FilterSortText");
            Grid.SetColumn(lblFilter, 0);
            lblFilter.HorizontalTextAlignment = TextAlignment.Center;
            lblFilter.BackgroundColor = Color.LightGray;
            lblFilter.VerticalTextAlignment = TextAlignment.Center;
            lblFilter.TextColor = Color.Black;
            lblFilter.FontSize = 12;
            lblFilter.Margin = new Thickness(0);
            lblFilter.FontAttributes = FontAttributes.Bold;
            gridFilter.Children.Add(lblFilter);
            gridMain.Children.Add(gridFilter);

            // Search bar
            var gridSearch = new Grid();
            gridSearch.SetBinding(IsVisibleProperty, "IsSearchVisible");
            gridSearch.HeightRequest = 40;
            gridSearch.ColumnSpacing = 0;
            gridSearch.RowSpacing = 0;
            gridSearch.HorizontalOptions = LayoutOptions.Fill;
            gridSearch.VerticalOptions = LayoutOptions.Start;
            Grid.SetRow(gridSearch, 2);
            gridSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = 60 });
            gridSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = 60 });

            var btnCamera = new CircleButton();
            btnCamera.StyleId = nameof(btnCamera);
            btnCamera.ForeImage = LoadImage("Shared.Resources.Images.circle_barcode.png");
            btnCamera.SetBinding(IsVisibleProperty, "AllowCameraScanning");
            btnCamera.HeightRequest = 40;
            btnCamera.WidthRequest = 40;
            btnCamera.HorizontalOptions = LayoutOptions.Center;
            btnCamera.VerticalOptions = LayoutOptions.Center;
            btnCamera.Margin = new Thickness(0);
            Grid.SetRow(btnCamera, 0);
            Grid.SetColumn(btnCamera, 0);
            btnCamera.SetBinding(CircleButton.CommandProperty, "CameraCommand");
            gridSearch.Children.Add(btnCamera);

            searchEntry = new Entry
            {
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(searchEntry, 0);
            Grid.SetColumn(searchEntry, 1);
            searchEntry.ClearButtonVisibility = ClearButtonVisibility.Never;
            searchEntry.Placeholder = "search for...";
            searchEntry.BackgroundColor = Color.FromHex("#EEEEEE");
            searchEntry.TextColor = Color.Black;
            searchEntry.SetBinding(Entry.ReturnCommandProperty, "SearchCommand");
            searchEntry.FontSize = 14;
            searchEntry.FontAttributes = FontAttributes.Bold;
            searchEntry.SetBinding(InputView.KeyboardProperty, "KeyboardType");
            searchEntry.SetBinding(Entry.TextProperty, "SearchText", BindingMode.TwoWay);
            gridSearch.Children.Add(searchEntry);

            btnSearch = new CircleButton();
            btnSearch.ForeImage = LoadImage("Shared.Resources.Images.circle_search.png");
            btnSearch.HeightRequest = 40;
            btnSearch.WidthRequest = 40;
            btnSearch.HorizontalOptions = LayoutOptions.Center;
            btnSearch.Margin = new Thickness(0);
            Grid.SetRow(btnSearch, 0);
            Grid.SetColumn(btnSearch, 2);
            btnSearch.SetBinding(CircleButton.CommandProperty, "SearchCommand");
            gridSearch.Children.Add(btnSearch);
            gridMain.Children.Add(gridSearch);

            // Camera scan area
            gridCameraArea = new Grid();
            Grid.SetRow(gridCameraArea, 0);
            Grid.SetRowSpan(gridCameraArea, 8);
            Grid.SetColumnSpan(gridCameraArea, 1);
            gridCameraArea.BackgroundColor = Color.Transparent;
            gridCameraArea.SetBinding(IsVisibleProperty, "CameraScanVisible");
            gridMain.Children.Add(gridCameraArea);

            // Item list
            lstItems = new SyncList.SfListView();
            lstItems.BackgroundColor = Color.White;
            Grid.SetRow(lstItems, 4);
            lstItems.AutoFitMode = SyncList.AutoFitMode.None;
            lstItems.Orientation = SyncList.Orientation.Vertical;
            lstItems.SetBinding(SyncList.SfListView.AllowGroupExpandCollapseProperty, "CollapsableGroups");
            lstItems.SetBinding(SyncList.SfListView.ItemSizeProperty, "ItemTileHeight");
            lstItems.SetBinding(SyncList.SfListView.TapCommandProperty, "ItemTappedCommand");
            lstItems.SetBinding(SyncList.SfListView.ItemTemplateProperty, "ItemTemplate");
            lstItems.SetBinding(SyncList.SfListView.ItemsSourceProperty, "VisibleItems");
            lstItems.GroupHeaderTemplate = new DataTemplate(LoadGroupHeaderTemplate);
            lstItems.LayoutManager = new SyncList.GridLayout { SpanCount = 1 };
            gridMain.Children.Add(lstItems);

            // Visible item count
            var gridItemCount = new Grid();
            Grid.SetRow(gridItemCount, 5);
            gridItemCount.SetDynamicResource(BackgroundColorProperty, "colorBackgroundDark");
            var lblItemCount = new Label();
            lblItemCount.SetBinding(Label.TextProperty, "VisibleItemText");
            Grid.SetColumn(lblItemCount, 0);
            lblItemCount.HorizontalTextAlignment = TextAlignment.Center;
            lblItemCount.VerticalTextAlignment = TextAlignment.Center;
            lblItemCount.SetDynamicResource(Label.TextColorProperty, "fontLight");
            lblItemCount.FontSize = 14;
            lblItemCount.Margin = new Thickness(0);
            lblItemCount.FontAttributes = FontAttributes.Bold;
            gridItemCount.Children.Add(lblItemCount);
            gridMain.Children.Add(gridItemCount);

            // Totals
            var pnlTotals = new TotalPanel();
            pnlTotals.SetBinding(BindingContextProperty, "TotalModel");
            pnlTotals.VerticalOptions = LayoutOptions.End;
            Grid.SetRow(pnlTotals, 6);
            Grid.SetColumn(pnlTotals, 0);
            Grid.SetColumnSpan(pnlTotals, 1);
            pnlTotals.SetDynamicResource(TotalPanel.BackColorProperty, "colorBackgroundDark");
            pnlTotals.SetDynamicResource(TotalPanel.FontColorProperty, "fontLight");
            pnlTotals.SetBinding(IsVisibleProperty, "ShowTotals");
            gridMain.Children.Add(pnlTotals);

            // Bottom navigation
            var gridNavigation = new Grid();
            Grid.SetRow(gridNavigation, 7);
            Grid.SetColumnSpan(gridNavigation, 1);
            gridNavigation.RowSpacing = 0;
            gridNavigation.ColumnSpacing = 0;
            gridNavigation.SetDynamicResource(BackgroundColorProperty, "colorBackgroundDark");
            gridNavigation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            gridNavigation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            gridNavigation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            btnBack = new NavigationButton();
            btnBack.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
            btnBack.SetValue(NavigationButton.TextProperty, "DONE");
            btnBack.ImageIcon = LoadImage("Shared.Resources.Images.circle_back.png");
            btnBack.SetValue(NavigationButton.TextPaddingProperty, new Thickness(3, 0, 0, 0));
            btnBack.SetValue(NavigationButton.IconAlignmentProperty, LayoutOptions.Start);
            btnBack.SetValue(NavigationButton.ImagePaddingProperty, new Thickness(5));
            btnBack.SetValue(NavigationButton.HorizontalTextAlignmentProperty, TextAlignment.Start);
            btnBack.HorizontalOptions = LayoutOptions.Fill;
            btnBack.VerticalOptions = LayoutOptions.Fill;
            btnBack.SetBinding(NavigationButton.CommandProperty, "BackCommand");
            Grid.SetColumn(btnBack, 0);
            gridNavigation.Children.Add(btnBack);

            var btnFilter = new ShortcutButton();
            Grid.SetColumn(btnFilter, 1);
            btnFilter.SetDynamicResource(ShortcutButton.BackColorProperty, "colorBackgroundDark");
            btnFilter.ImageIcon = LoadImage("Shared.Resources.Images.circle_filter.png");
            btnFilter.SetValue(ShortcutButton.TextProperty, "FILTER/SORT");
            btnFilter.IsVisible = true;
            btnFilter.SetValue(ShortcutButton.ImagePaddingProperty, new Thickness(0, 5, 0, 0));
            btnFilter.SetValue(ShortcutButton.FontSizeProperty, 10d);
            btnFilter.SetBinding(ShortcutButton.CommandProperty, "FilterCommand");
            gridNavigation.Children.Add(btnFilter);

            btnDash = new NavigationButton();
            btnDash.SetBinding(IsVisibleProperty, "ShowDashButton");
            btnDash.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
            btnDash.SetValue(NavigationButton.TextProperty, "TO DASH");
            btnDash.ImageIcon = LoadImage("Shared.Resources.Images.circle_meta.png");
            btnDash.SetValue(NavigationButton.TextPaddingProperty, new Thickness(0, 0, 3, 0));
            btnDash.SetValue(NavigationButton.IconAlignmentProperty, LayoutOptions.End);
            btnDash.SetValue(NavigationButton.ImagePaddingProperty, new Thickness(5));
            btnDash.SetValue(NavigationButton.HorizontalTextAlignmentProperty, TextAlignment.End);
            btnDash.HorizontalOptions = LayoutOptions.Fill;
            btnDash.VerticalOptions = LayoutOptions.Fill;
            btnDash.SetBinding(NavigationButton.CommandProperty, "DashCommand");
            Grid.SetColumn(btnDash, 2);
            gridNavigation.Children.Add(btnDash);
            gridMain.Children.Add(gridNavigation);

            Content = gridMain;
        }
    }
}
