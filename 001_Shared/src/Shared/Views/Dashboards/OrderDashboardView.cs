/*
 * Builds an order's dashboard in code and binds every part to an OrderDashboardViewModel that is
 * created last, so the bindings set up here resolve once BindingContext is assigned. The page is a
 * five-row, two-column grid: a 50-unit header, a carousel row and a bottom row whose heights come
 * from the view model, a star row with the scrolling button grid, and a 60-unit row with BACK on
 * the left and the cart on the right. The empty gridButtons grid is handed to the view model, and
 * this class adds no children to it.
 */
using Shared.AppLinking;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.FTNI;
using Shared.Ordering.Headers;
using Shared.ViewModels.Dashboards;
using Xamarin.Forms;

namespace Shared.Views.Dashboards
{
    /// <summary>
    /// An order's dashboard of tiles, filled by OrderDashboardViewModel: the carousel on top, the
    /// grid of buttons (in a ScrollView) in the middle, the bottom row with its title, then the
    /// cart and BACK. parentView names the tile it was opened from (null on the main dashboard).
    /// </summary>
    public class OrderDashboardView : ELRANEXContentPage
    {
        public OrderDashboardView(Order order, AppLinkProperties linkProperties, string parentView)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            SetWhiteDefaultColor = false;
            // An order opened looks up its own customer on its FTNI screens.
            if (parentView == null) FTNISession.Reset();
            this.SetBinding(BackgroundColorProperty, "BackgroundColor");
            this.SetBinding(BackCommandProperty, "BackCommand");

            var header = new HeaderPanel { SettingsEnabled = true };
            header.SetBinding(HeaderPanel.TopLineProperty, "PrimaryHeaderDisplayString");
            header.SetBinding(HeaderPanel.BottomLineProperty, "SecondaryHeaderDisplayString");
            header.SetBinding(HeaderPanel.HamburgerHeaderProperty, "SlideoutHeaderString");
            header.SetBinding(HeaderPanel.MenuOptionsProperty, "HamburgerMenuItems");
            header.SetBinding(HeaderPanel.SlideoutCommandProperty, "SlideoutCommand");

            var gridButtons = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            var scroll = new ScrollView { Content = gridButtons };

            var bottomTitle = new Label { FontAttributes = FontAttributes.Bold };
            bottomTitle.SetBinding(Label.TextProperty, "BottomTitleParameters.Text");
            bottomTitle.SetBinding(HeightRequestProperty, "BottomTitleParameterHeight");
            var bottom = new StackLayout { Spacing = 0, Children = { bottomTitle, tiles("BottomItems", "BottomItemWidth") } };

            var cart = new NavigationButton();
            cart.SetBinding(NavigationButton.BackColorProperty, "CartBackgroundColor");
            // The format puts two spaces before the count, so a CartItemString of "3" shows as
            // "CART  3".
            cart.SetBinding(NavigationButton.TextProperty, new Binding("CartItemString", stringFormat: "CART  {0}"));
            cart.SetBinding(NavigationButton.CommandProperty, "CartCommand");
            var back = new BackButton();
            back.SetBinding(BackButton.CommandProperty, "BackCommand");

            var carouselRow = new RowDefinition();
            carouselRow.SetBinding(RowDefinition.HeightProperty, "CarouselRowHeight");
            var bottomRow = new RowDefinition();
            bottomRow.SetBinding(RowDefinition.HeightProperty, "BottomRowHeight");
            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = 50 }, carouselRow, new RowDefinition(), bottomRow, new RowDefinition { Height = 60 } },
                ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() },
            };
            // Add(view, left, right, top, bottom) uses exclusive ends, so (0, 2, 0, 1) spans both
            // columns of row 0; the carousel, scroll and bottom rows span both columns the same
            // way, while BACK and the cart take one column each of the last row.
            grid.Children.Add(header, 0, 2, 0, 1);
            grid.Children.Add(tiles("CarouselItems", "CarouselItemWidth"), 0, 2, 1, 2);
            grid.Children.Add(scroll, 0, 2, 2, 3);
            grid.Children.Add(bottom, 0, 2, 3, 4);
            grid.Children.Add(back, 0, 4);
            grid.Children.Add(cart, 1, 4);
            Content = grid;

            // Assigned after the layout is built so every binding above is already in place; the
            // view model also gets Navigation, the button grid it fills, and the link data, order
            // and parent tile.
            BindingContext = new OrderDashboardViewModel(Navigation, gridButtons, linkProperties, order, parentView);
        }

        /// <summary>
        /// A sideways row of the tiles at path, each tile the given width.
        /// </summary>
        private static View tiles(string path, string widthPath)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            BindableLayout.SetItemTemplate(row, new DataTemplate(() =>
            {
                var tile = new DashboardButton();
                tile.SetBinding(HeightRequestProperty, "Height");
                // Inside the template a tile's BindingContext is its own item, which supplies
                // Height, but the width lives on the page's view model, so it is read through the
                // row's BindingContext, e.g. BindingContext.CarouselItemWidth for the carousel.
                tile.SetBinding(WidthRequestProperty, new Binding("BindingContext." + widthPath, source: row));
                return tile;
            }));
            // The tiles come from the view model's collection at path, and the horizontal
            // ScrollView lets a row wider than the screen be scrolled.
            row.SetBinding(BindableLayout.ItemsSourceProperty, path);
            return new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = row };
        }
    }
}
