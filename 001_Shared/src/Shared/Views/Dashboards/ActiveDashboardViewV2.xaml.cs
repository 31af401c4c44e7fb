using Shared.ViewModels.Dashboards;
using System;
using Xamarin.Forms;

namespace Shared.Views.Dashboards
{
    public partial class ActiveDashboardViewV2 : Shared.Controls.Pages.ELRANEXContentPage
    {
        public ActiveDashboardViewV2(OnHeaderSelectedHandler onHeaderSelected)
        {
            InitializeComponent();
            // The page shows its own header and back button instead.
            NavigationPage.SetHasNavigationBar(this, false);
            // Null architect: the view model starts without a chosen order header setup.
            BindingContext = new ActiveDashboardViewModelV2(Navigation, null, onHeaderSelected);
        }

        public ActiveDashboardViewV2(Ordering.Headers.Architects.HeaderArchitect architect, OnHeaderSelectedHandler onHeaderSelected)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new ActiveDashboardViewModelV2(Navigation, architect, onHeaderSelected);
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            var widget = sender as Shared.ViewCells.Dashboards.DashboardCarouselViewCell;
            var viewcellmodel = widget.BindingContext as Shared.ViewCellModels.Dashboards.DashboardTypeViewCellModel;
            // The tapped card's view model is the command parameter; a tap the command disallows
            // does nothing.
            if (viewcellmodel.itemTappedCommand.CanExecute(viewcellmodel))
            {
                viewcellmodel.itemTappedCommand.Execute(viewcellmodel);
            }
        }
    }
}
