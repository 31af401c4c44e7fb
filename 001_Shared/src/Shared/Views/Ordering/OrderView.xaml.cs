/*
 * Builds the order page in code and binds it to an OrderViewModel made for the given order. The
 * constructor must call InitializeComponent first, because that method creates every control and
 * fills the fields that the later lines use. Once the view model becomes the binding context, the
 * row heights, visibility, texts, commands and list items all follow its properties.
 */
using Shared.Controls.Buttons;
using Shared.Controls.Panels;
using FFImageLoading.Forms;
using Shared.AppLinking;
using Shared.Ordering.Headers;
using Shared.ViewModels.Orders;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Shared.Views.Ordering
{
    public partial class OrderView : Controls.Pages.ELRANEXContentPage
    {
        private Grid gridPage;
        private HeaderPanel ctlHeader;
        private Grid grdSearch;
        private CircleButton btnCamera;
        private Xamarin.Forms.Entry entry;
        private CircleButton btnSearch;
        private CircleButton btnKeypadToggle;
        private Grid gridAlert;
        private Label lblTopLine;
        private Grid gridCameraArea;
        private SfListView lstItems;
        private NavigationButton btnBack;
        private NavigationButton btnSend;


        public OrderView(Order order, AppLinkProperties linkProperties)
        {
            // Until this runs, btnCamera and gridCameraArea are null.
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            // The icon buttons are known by their names, as x:Name would give them.
            btnCamera.StyleId = nameof(btnCamera);
            btnSearch.StyleId = nameof(btnSearch);
            btnKeypadToggle.StyleId = nameof(btnKeypadToggle);

            var viewModel = new OrderViewModel(Navigation, order, linkProperties);
            // Bindings declared in InitializeComponent have no source until this assignment.
            BindingContext = viewModel;

            // The camera shows in the camera area while the view model asks for it; its reads go
            // to the same search as typed ones.
            gridCameraArea.Children.Add(viewModel.CameraView(order));
        }

        private static ImageSource LoadImageResource(string source)
        {
            // Resolves an embedded image by resource name without a service provider.
            return (ImageSource)new ImageResourceExtension { Source = source }.ProvideValue(null);
        }

        /// <summary>
        /// Grid rows are 0 header, 1 filter text, 2 search bar, 3–4 items, 5 totals, 6 limit text
        /// and 7 navigation. The alert banner covers rows 0–1, and the camera area covers rows 0–5.
        /// </summary>
        private void InitializeComponent()
        {
            On<iOS>().SetUseSafeArea(true);
            SetDynamicResource(StyleProperty, "pageStyle");
            SetBinding(BackCommandProperty, new Binding("BackCommand"));
            SetWhiteDefaultColor = false;

            gridPage = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            gridPage.SetBinding(BackgroundColorProperty, new Binding("Backcolor"));

            gridPage.RowDefinitions.Add(new RowDefinition { Height = 50 });
            var filterTextRow = new RowDefinition();
            filterTextRow.SetBinding(RowDefinition.HeightProperty, new Binding("FilterTextHeight"));
            gridPage.RowDefinitions.Add(filterTextRow);
            var searchBarRow = new RowDefinition();
            searchBarRow.SetBinding(RowDefinition.HeightProperty, new Binding("SearchBarHeight"));
            gridPage.RowDefinitions.Add(searchBarRow);
            gridPage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gridPage.RowDefinitions.Add(new RowDefinition { Height = 70 });
            gridPage.RowDefinitions.Add(new RowDefinition { Height = 40 });
            var limitTextRow = new RowDefinition();
            limitTextRow.SetBinding(RowDefinition.HeightProperty, new Binding("LimitTextHeight"));
            gridPage.RowDefinitions.Add(limitTextRow);
            gridPage.RowDefinitions.Add(new RowDefinition { Height = 60 });

            // Header
            ctlHeader = new HeaderPanel();
            ctlHeader.SetValue(HeaderPanel.SettingsEnabledProperty, true);
            ctlHeader.SetBinding(HeaderPanel.TopLineProperty, new Binding("PrimaryHeaderDisplayString"));
            ctlHeader.SetBinding(HeaderPanel.BottomLineProperty, new Binding("SecondaryHeaderDisplayString"));
            ctlHeader.SetBinding(HeaderPanel.HamburgerHeaderProperty, new Binding("SlideoutHeaderString"));
            ctlHeader.SetBinding(HeaderPanel.MenuOptionsProperty, new Binding("HamburgerMenuItems"));
            ctlHeader.SetBinding(HeaderPanel.SlideoutCommandProperty, new Binding("SlideoutCommand"));
            Grid.SetRow(ctlHeader, 0);
            Grid.SetColumn(ctlHeader, 0);
            gridPage.Children.Add(ctlHeader);

            var imgWarning = new Image
            {
                Source = LoadImageResource("Shared.Resources.Images.circle_warning.png"),
                HeightRequest = 20,
                WidthRequest = 20,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(3)
            };
            imgWarning.SetBinding(IsVisibleProperty, new Binding("HasWarning"));
            gridPage.Children.Add(imgWarning);

            var imgAlert = new Image
            {
                Source = LoadImageResource("Shared.Resources.Images.circle_alert.png"),
                HeightRequest = 20,
                WidthRequest = 20,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(3)
            };
            imgAlert.SetBinding(IsVisibleProperty, new Binding("HasRequirements"));
            gridPage.Children.Add(imgAlert);

            var btnFilter = new ShortcutButton();
            Grid.SetRow(btnFilter, 0);
            btnFilter.SetDynamicResource(ShortcutButton.BackColorProperty, "colorBackgroundDark");
            btnFilter.ImageIcon = LoadImageResource("Shared.Resources.Images.circle_filter.png");
            btnFilter.SetValue(ShortcutButton.TextProperty, "FILTER");
            btnFilter.SetBinding(IsVisibleProperty, new Binding("AllowFiltering"));
            btnFilter.SetValue(ShortcutButton.ImagePaddingProperty, new Thickness(0, 0, 0, 0));
            btnFilter.SetValue(ShortcutButton.FontSizeProperty, 10d);
            btnFilter.HorizontalOptions = LayoutOptions.End;
            btnFilter.WidthRequest = 50;
            btnFilter.SetBinding(ShortcutButton.CommandProperty, new Binding("FilterSortCommand"));
            gridPage.Children.Add(btnFilter);

            var btnAction = new ShortcutButton();
            Grid.SetRow(btnAction, 0);
            btnAction.SetDynamicResource(ShortcutButton.BackColorProperty, "colorBackgroundDark");
            btnAction.ImageIcon = LoadImageResource("Shared.Resources.Images.circle_asterisk.png");
            btnAction.SetBinding(ShortcutButton.TextProperty, new Binding("ActionButtonText"));
            btnAction.SetBinding(IsVisibleProperty, new Binding("ShowActionButton"));
            btnAction.SetValue(ShortcutButton.ImagePaddingProperty, new Thickness(0, 0, 0, 0));
            btnAction.SetValue(ShortcutButton.FontSizeProperty, 10d);
            btnAction.Margin = new Thickness(0, 0, 53, 0);
            btnAction.HorizontalOptions = LayoutOptions.End;
            btnAction.WidthRequest = 60;
            btnAction.SetBinding(ShortcutButton.CommandProperty, new Binding("OrderActionCommand"));
            gridPage.Children.Add(btnAction);

            // Filter text
            var grdFilterText = new Grid { ColumnSpacing = 0 };
            Grid.SetRow(grdFilterText, 1);
            grdFilterText.SetBinding(IsVisibleProperty, new Binding("HasFilterText"));
            var lblFilterText = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.LightGray,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = 12,
                Margin = new Thickness(0),
                FontAttributes = FontAttributes.Bold
            };
            lblFilterText.SetBinding(Label.TextProperty, new Binding("FilterSortText"));
            Grid.SetColumn(lblFilterText, 0);
            grdFilterText.Children.Add(lblFilterText);
            gridPage.Children.Add(grdFilterText);

            // Search bar
            grdSearch = new Grid { HeightRequest = 60, ColumnSpacing = 0, RowSpacing = 0 };
            grdSearch.SetBinding(IsVisibleProperty, new Binding("SearchBarVisible"));
            Grid.SetRow(grdSearch, 2);
            Grid.SetColumn(grdSearch, 0);
            grdSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = 60 });
            grdSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grdSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = 60 });
            var keypadToggleColumn = new ColumnDefinition();
            keypadToggleColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("KeypadToggleWidth"));
            grdSearch.ColumnDefinitions.Add(keypadToggleColumn);

            btnCamera = new CircleButton();
            btnCamera.SetBinding(IsVisibleProperty, new Binding("AllowCameraScanning"));
            btnCamera.ForeImage = LoadImageResource("Shared.Resources.Images.circle_barcode.png");
            btnCamera.HeightRequest = 40;
            btnCamera.WidthRequest = 40;
            btnCamera.HorizontalOptions = LayoutOptions.Center;
            btnCamera.VerticalOptions = LayoutOptions.Center;
            btnCamera.Margin = new Thickness(0);
            Grid.SetRow(btnCamera, 0);
            Grid.SetColumn(btnCamera, 0);
            btnCamera.SetBinding(CircleButton.CommandProperty, new Binding("CameraCommand"));
            grdSearch.Children.Add(btnCamera);

            entry = new Xamarin.Forms.Entry
            {
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                IsVisible = true,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                ClearButtonVisibility = ClearButtonVisibility.Never,
                BackgroundColor = Color.FromHex("#EEEEEE"),
                TextColor = Color.Black,
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Placeholder = "tap to key item"
            };
            Grid.SetRow(entry, 0);
            Grid.SetColumn(entry, 1);
            entry.SetBinding(InputView.KeyboardProperty, new Binding("KeyboardType"));
            entry.SetBinding(Xamarin.Forms.Entry.TextProperty, new Binding("SearchText", BindingMode.TwoWay));
            entry.SetBinding(Xamarin.Forms.Entry.ReturnCommandProperty, new Binding("TextDoneCommand"));
            grdSearch.Children.Add(entry);

            btnSearch = new CircleButton();
            btnSearch.ForeImage = LoadImageResource("Shared.Resources.Images.circle_search.png");
            btnSearch.HeightRequest = 40;
            btnSearch.WidthRequest = 40;
            btnSearch.HorizontalOptions = LayoutOptions.Center;
            btnSearch.VerticalOptions = LayoutOptions.Center;
            btnSearch.Margin = new Thickness(0);
            Grid.SetRow(btnSearch, 0);
            Grid.SetColumn(btnSearch, 2);
            btnSearch.SetBinding(CircleButton.CommandProperty, new Binding("SearchCommand"));
            grdSearch.Children.Add(btnSearch);

            btnKeypadToggle = new CircleButton();
            btnKeypadToggle.SetBinding(IsVisibleProperty, new Binding("ShowKeypadToggle"));
            btnKeypadToggle.SetBinding(CircleButton.ForeImageProperty, new Binding("KeypadImage"));
            btnKeypadToggle.HeightRequest = 40;
            btnKeypadToggle.WidthRequest = 40;
            btnKeypadToggle.HorizontalOptions = LayoutOptions.Center;
            btnKeypadToggle.VerticalOptions = LayoutOptions.Center;
            btnKeypadToggle.Margin = new Thickness(0);
            Grid.SetRow(btnKeypadToggle, 0);
            Grid.SetColumn(btnKeypadToggle, 3);
            btnKeypadToggle.SetBinding(CircleButton.CommandProperty, new Binding("KeypadToggleCommand"));
            grdSearch.Children.Add(btnKeypadToggle);
            gridPage.Children.Add(grdSearch);

            // Alert banner
            gridAlert = new Grid { IsVisible = false };
            Grid.SetRow(gridAlert, 0);
            Grid.SetRowSpan(gridAlert, 2);
            gridAlert.SetDynamicResource(BackgroundColorProperty, "colorBackgroundDark");
            lblTopLine = new Label
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                Text = "The following items have been flagged as alerts and must be addressed before sending."
            };
            lblTopLine.SetDynamicResource(Label.TextColorProperty, "fontLight");
            gridAlert.Children.Add(lblTopLine);
            gridPage.Children.Add(gridAlert);

            // Camera scan area
            gridCameraArea = new Grid { BackgroundColor = Color.Transparent };
            Grid.SetRow(gridCameraArea, 0);
            Grid.SetRowSpan(gridCameraArea, 6);
            gridCameraArea.SetBinding(IsVisibleProperty, new Binding("CameraScanVisible"));
            gridPage.Children.Add(gridCameraArea);

            // Items
            lstItems = new SfListView();
            Grid.SetRow(lstItems, 3);
            Grid.SetRowSpan(lstItems, 2);
            lstItems.SetBinding(BackgroundColorProperty, new Binding("Backcolor"));
            lstItems.AutoFitMode = AutoFitMode.None;
            lstItems.SetBinding(SfListView.ItemSizeProperty, new Binding("ItemTileHeight"));
            lstItems.SetBinding(SfListView.ItemTemplateProperty, new Binding("ItemTemplate"));
            lstItems.SetBinding(SfListView.ItemsSourceProperty, new Binding("VisibleItems"));
            lstItems.LayoutManager = new GridLayout { SpanCount = 1 };
            gridPage.Children.Add(lstItems);

            // Navigation bar
            var grdNavigation = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            Grid.SetRow(grdNavigation, 7);
            grdNavigation.SetDynamicResource(BackgroundColorProperty, "colorBackgroundDark");
            grdNavigation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            grdNavigation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            grdNavigation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

            btnBack = new NavigationButton();
            btnBack.SetBinding(NavigationButton.TextProperty, new Binding("BackButtonText"));
            btnBack.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
            btnBack.ImageIcon = LoadImageResource("Shared.Resources.Images.circle_back.png");
            btnBack.SetValue(NavigationButton.TextPaddingProperty, new Thickness(3, 0, 0, 0));
            btnBack.SetValue(NavigationButton.IconAlignmentProperty, LayoutOptions.Start);
            btnBack.SetBinding(Grid.ColumnSpanProperty, new Binding("BackColumnSpan"));
            btnBack.SetValue(NavigationButton.ImagePaddingProperty, new Thickness(5));
            btnBack.SetValue(NavigationButton.FontSizeProperty, 16d);
            btnBack.SetValue(NavigationButton.HorizontalTextAlignmentProperty, TextAlignment.Start);
            btnBack.HorizontalOptions = LayoutOptions.Fill;
            btnBack.VerticalOptions = LayoutOptions.Fill;
            btnBack.SetBinding(NavigationButton.CommandProperty, new Binding("BackCommand"));
            grdNavigation.Children.Add(btnBack);

            btnSend = new NavigationButton();
            btnSend.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
            btnSend.SetBinding(NavigationButton.TextProperty, new Binding("DoneText"));
            btnSend.SetBinding(NavigationButton.ImageIconProperty, new Binding("DoneImage"));
            btnSend.SetValue(NavigationButton.ImagePaddingProperty, new Thickness(5));
            btnSend.SetValue(NavigationButton.TextPaddingProperty, new Thickness(0, 0, 3, 0));
            btnSend.SetValue(NavigationButton.HorizontalTextAlignmentProperty, TextAlignment.End);
            btnSend.SetValue(NavigationButton.IconAlignmentProperty, LayoutOptions.End);
            btnSend.SetBinding(NavigationButton.CommandProperty, new Binding("DoneCommand"));
            btnSend.SetBinding(IsVisibleProperty, new Binding("IsBaseSendVisible"));
            btnSend.HorizontalOptions = LayoutOptions.Fill;
            btnSend.VerticalOptions = LayoutOptions.Fill;
            Grid.SetColumn(btnSend, 2);
            grdNavigation.Children.Add(btnSend);

            var btnShortcut = new ShortcutButton();
            Grid.SetColumn(btnShortcut, 1);
            btnShortcut.SetDynamicResource(ShortcutButton.BackColorProperty, "colorBackgroundDark");
            btnShortcut.ImageIcon = LoadImageResource("Shared.Resources.Images.circle_shortcut.png");
            btnShortcut.SetBinding(ShortcutButton.TextProperty, new Binding("Shortcuts[0].Label"));
            btnShortcut.SetBinding(IsVisibleProperty, new Binding("Shortcuts[0].IsVisible"));
            btnShortcut.SetValue(ShortcutButton.ImagePaddingProperty, new Thickness(0, 5, 0, 0));
            btnShortcut.SetValue(ShortcutButton.FontSizeProperty, 10d);
            btnShortcut.SetBinding(ShortcutButton.CommandProperty, new Binding("ShortcutCommand"));
            btnShortcut.SetBinding(ShortcutButton.CommandParameterProperty, new Binding("Shortcuts[0]"));
            grdNavigation.Children.Add(btnShortcut);
            gridPage.Children.Add(grdNavigation);

            // Limit text
            var grdLimitText = new Grid { ColumnSpacing = 0 };
            Grid.SetRow(grdLimitText, 6);
            grdLimitText.SetBinding(IsVisibleProperty, new Binding("HasLimitText"));
            var lblLimitText = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                Margin = new Thickness(0),
                FontAttributes = FontAttributes.Bold
            };
            lblLimitText.SetBinding(Label.TextProperty, new Binding("LimitText"));
            Grid.SetColumn(lblLimitText, 0);
            lblLimitText.SetDynamicResource(BackgroundColorProperty, "colorBackgroundDark");
            lblLimitText.SetDynamicResource(Label.TextColorProperty, "fontLight");
            grdLimitText.Children.Add(lblLimitText);
            gridPage.Children.Add(grdLimitText);

            // Totals
            var pnlTotal = new TotalPanel();
            pnlTotal.SetBinding(BindingContextProperty, new Binding("TotalModel"));
            pnlTotal.VerticalOptions = LayoutOptions.End;
            Grid.SetRow(pnlTotal, 5);
            Grid.SetColumn(pnlTotal, 0);
            pnlTotal.SetDynamicResource(TotalPanel.BackColorProperty, "colorBackgroundDark");
            pnlTotal.SetDynamicResource(TotalPanel.FontColorProperty, "fontLight");
            gridPage.Children.Add(pnlTotal);

            Content = gridPage;
        }
    }
}
