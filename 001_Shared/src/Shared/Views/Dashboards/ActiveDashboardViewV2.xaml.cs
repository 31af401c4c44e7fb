/*
 * Builds a dashboard page that hides the navigation bar, binds an ActiveDashboardViewModelV2 and,
 * once the XAML content exists, adds a horizontal strip of type cards bound to the view model's
 * Types. Tapping a card runs the tapped item's own command, so each card acts through its own item
 * model rather than the page's view model.
 */
using Shared.Controls.Buttons;
using Shared.Controls.Panels;
using Shared.ViewCells.Dashboards;
using Shared.ViewModels.Dashboards;
using Syncfusion.ListView.XForms;
using System;
using Xamarin.Forms;

namespace Shared.Views.Dashboards
{
    public partial class ActiveDashboardViewV2 : Shared.Controls.Pages.ELRANEXContentPage
    {
        private ActiveDashboardViewV2 @this;
        private HeaderPanel ctlHeader;
        private SfListView lstExisting;
        private BackButton btnBack;

        /// <summary>
        /// Same setup as the other constructor, but the view model gets no architect.
        /// </summary>
        public ActiveDashboardViewV2(OnHeaderSelectedHandler onHeaderSelected)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new ActiveDashboardViewModelV2(Navigation, null, onHeaderSelected);
            // Runs after InitializeComponent because it casts Content to Grid; any other root
            // layout would throw InvalidCastException.
            addTypeCarousel();
        }

        public ActiveDashboardViewV2(Shared.Ordering.Headers.Architects.HeaderArchitect architect, OnHeaderSelectedHandler onHeaderSelected)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new ActiveDashboardViewModelV2(Navigation, architect, onHeaderSelected);
            addTypeCarousel();
        }

        /// <summary>
        /// The open orders' types as cards at the end of the divider row; a card's tap goes to
        /// TapGestureRecognizer_Tapped.
        /// </summary>
        private void addTypeCarousel()
        {
            var carousel = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End };
            BindableLayout.SetItemTemplate(carousel, new DataTemplate(() =>
            {
                var cell = new DashboardCarouselViewCell();
                var tap = new TapGestureRecognizer();
                // Each generated card gets its own recognizer, so the tap's sender is always that
                // card.
                tap.Tapped += TapGestureRecognizer_Tapped;
                cell.GestureRecognizers.Add(tap);
                return cell;
            }));
            // No source is set here, so "Types" resolves against the page's inherited
            // BindingContext, the view model set in the constructor.
            carousel.SetBinding(BindableLayout.ItemsSourceProperty, "Types");
            Grid.SetRow(carousel, 2);
            ((Grid)Content).Children.Add(carousel);
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            var widget = sender as Shared.ViewCells.Dashboards.DashboardCarouselViewCell;
            // The card's BindingContext is the Types item it was generated for.
            var viewcellmodel = widget.BindingContext as Shared.ViewCellModels.Dashboards.DashboardTypeViewCellModel;
            // Execute only runs when the command allows it for this item.
            if (viewcellmodel.itemTappedCommand.CanExecute(viewcellmodel))
            {
                viewcellmodel.itemTappedCommand.Execute(viewcellmodel);
            }
        }
    }
}
