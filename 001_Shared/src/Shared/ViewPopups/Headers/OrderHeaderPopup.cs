/*
 * Builds the popup for one order, with labels and buttons bound by property name to the
 * OrderHeaderPopupViewModel passed in. Customer, detail and status text come from the model's
 * OrderModel, and two warning labels show only while their model flags are true. Each button
 * except PRINT SETUP runs a model command through the button helper, and that helper can also bind
 * the button's visibility and text. PRINT SETUP is handled here: it closes the popup, then opens
 * the print setup page for the model's order.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Shared.ViewModels.Headers;
using Shared.Views.Printing;
using Xamarin.Forms;

namespace Shared.ViewPopups.Headers
{
    /// <summary>
    /// The popup a swipe over an order on the home screen opens: the order, its instructions
    /// (meta) with their warnings, send, receipt and label printing with the print setup, delete
    /// and close.
    /// </summary>
    public class OrderHeaderPopup : PopupPage
    {
        public OrderHeaderPopup(OrderHeaderPopupViewModel model)
        {
            BindingContext = model;

            Label customer = new Label { FontAttributes = FontAttributes.Bold, FontSize = 18 };
            // Dotted paths such as "OrderModel.CustomerText" resolve against the model set as
            // BindingContext above.
            customer.SetBinding(Label.TextProperty, "OrderModel.CustomerText");
            Label detail = new Label();
            detail.SetBinding(Label.TextProperty, "OrderModel.DetailText");
            Label status = new Label();
            status.SetBinding(Label.TextProperty, "OrderModel.StatusText");
            Label requirements = new Label { Text = "REQUIRED INSTRUCTIONS MISSING", TextColor = Color.Red };
            // nameof gives only the last name, "HasMetaRequirements", so the binding path is that
            // property of the binding context.
            requirements.SetBinding(IsVisibleProperty, nameof(model.HasMetaRequirements));
            Label warning = new Label { Text = "INSTRUCTIONS TO CHECK", TextColor = Color.OrangeRed };
            warning.SetBinding(IsVisibleProperty, nameof(model.HasMetaWarning));

            Button printSetup = new Button { Text = "PRINT SETUP" };
            printSetup.Clicked += async (s, e) =>
            {
                // The popup is popped first, so the setup page is pushed onto the main page's
                // navigation with no popup left over it.
                await PopupNavigation.Instance.PopAsync();
                // model.OrderModel.Order is read at click time, so the order the model holds then
                // is the one passed to PrintSetupView.
                await Application.Current.MainPage.Navigation.PushAsync(new PrintSetupView(model.OrderModel.Order), false);
            };

            Content = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = 12,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    customer, detail, status, requirements, warning,
                    button("META", nameof(model.MetaCommand), null, nameof(model.MetaText)),
                    button("SEND", nameof(model.SendCommand), nameof(model.IsSendVisible)),
                    button("PRINT RECEIPT", nameof(model.ReceiptCommand), nameof(model.IsReceiptVisible)),
                    button("PRINT LABELS", nameof(model.LabelsCommand), nameof(model.IsLabelVisible)),
                    printSetup,
                    button("DELETE", nameof(model.DeleteCommand)),
                    button("CLOSE", nameof(model.CloseCommand)),
                }
            };
        }

        /// <summary>
        /// The command is always bound, while visibility and text are bound only when their paths
        /// are given. DELETE and CLOSE pass neither, so they stay visible and keep their fixed
        /// text.
        /// </summary>
        private static Button button(string text, string command, string isVisible = null, string textBinding = null)
        {
            Button button = new Button { Text = text };
            button.SetBinding(Button.CommandProperty, command);
            if (isVisible != null)
                button.SetBinding(IsVisibleProperty, isVisible);
            if (textBinding != null)
                button.SetBinding(Button.TextProperty, new Binding(textBinding) { TargetNullValue = text });
            return button;
        }
    }
}
