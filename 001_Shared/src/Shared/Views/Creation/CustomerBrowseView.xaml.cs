using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;

using Shared.Resources;
using Shared.ViewModels.Creation;
using Shared.WebApi.Objects;
using P42.Utils;
using static Shared.Delegates.Delegates;
using Shared.Ordering.Headers.Architects;
using Shared.Legacy.Objects;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Ordering.Auxiliary;

namespace Shared.Views.Creation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerBrowseView : ELRANEXContentPage
    {
        public CustomerBrowseView(HeaderArchitect architect, CustomerSet customerSet, List<Customer> customers, ItemBrowseFilters filters, ItemBrowseSorts sorts, ItemBrowseParameters parameters, OnHeaderCreatedDelegate onHeaderCreated)
        {
            // Must run first, because the steps below use lstCustomers, the layout it builds.
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            // Two columns is the default; the "columns" parameter replaces it only when parameters
            // exist and that value is present.
            var columns = 2;
            if (parameters != null && parameters.GetParameterValue("columns") != null)
                columns = parameters.GetParameterIntValue("columns");

            // The column count only takes effect when the list uses a GridLayout; with any other
            // layout manager it is ignored.
            var grid = lstCustomers.LayoutManager as GridLayout;
            if (grid != null)
                grid.SpanCount = columns;

            // Sections the list by each item's ActiveOrderText; the key selector casts every item
            // to CustomerViewCellModel, so the data source must hold only that type.
            lstCustomers.DataSource.GroupDescriptors.Add(new GroupDescriptor()
            {
                PropertyName = "ActiveOrderText",
                KeySelector = (object customer) => (customer as CustomerViewCellModel).ActiveOrderText
            });


            // The view model gets onAddHotButtons as a callback, so the buttons appear whenever
            // the view model calls it, not during construction.
            BindingContext = new CustomerBrowseViewModel(Navigation, architect, customerSet, customers, filters, sorts, parameters, onHeaderCreated, onAddHotButtons);
        }

        /// <summary>
        /// Builds one styled button per hot button and appends it to stackButtons; the panel is not
        /// cleared first, so each call adds to what is already there.
        /// </summary>
        private void onAddHotButtons(List<HotButton> hotButtons, ItemBrowseParameters parameters)
        {
            // Colors come as hex strings; a null or empty value keeps the theme resource chosen
            // below.
            var backColor = parameters.GetParameterValue("BUTTON BACKCOLOR");
            var fontColor = parameters.GetParameterValue("BUTTON FONTCOLOR");
            var borderColor = parameters.GetParameterValue("BUTTON BORDERCOLOR");
            var cornerRadius = parameters.GetParameterIntValue("BUTTON CORNER RADIUS");

            var buttonBackColor = ResourceContainer.Get<Color>("colorBackgroundDark");
            if (!string.IsNullOrEmpty(backColor))
                buttonBackColor = Color.FromHex(backColor);
            
            var buttonFontColor = ResourceContainer.Get<Color>("fontLight");
            if (!string.IsNullOrEmpty(fontColor))
                buttonFontColor  = Color.FromHex(fontColor);

            var buttonBorderColor = ResourceContainer.Get<Color>("colorBackgroundLight");
            if (!string.IsNullOrEmpty(borderColor))
                buttonBorderColor = Color.FromHex(borderColor);

            // A radius of zero or less becomes 3, so for example −2 gives 3 while 5 stays 5.
            if (cornerRadius <= 0)
                cornerRadius = 3;

            foreach (var hotButton in hotButtons)
            {
                var button = new Button();
                button.Text = hotButton.Description;
                button.WidthRequest = 70;
                button.FontSize = 10;
                button.FontAttributes = FontAttributes.Bold;
                button.HorizontalOptions = LayoutOptions.Start;
                button.Margin = new Thickness(3);
                button.Padding = new Thickness(0);
                // The hot button is the binding context, so the Command binds to its TappedCommand
                // and "." passes that same hot button as the command parameter.
                button.BindingContext = hotButton;
                button.BorderColor = buttonBorderColor;
                button.BorderWidth = 1;
                button.CornerRadius = cornerRadius;
                button.BackgroundColor = buttonBackColor;
                button.TextColor = buttonFontColor;
                button.SetBinding(Button.CommandProperty, "TappedCommand");
                button.SetBinding(Button.CommandParameterProperty, ".");

                stackButtons.Children.Add(button);
                    
            }
        }
        

    }
}
