/*
 * Lists an order's instructions as tappable rows, each opening the editor that
 * InstructionViewFactory creates for it. The rows are rebuilt in OnAppearing, so a value saved in
 * an editor shows once that editor is popped and this page appears again. When the order has no
 * instructions, they are first fetched from the web service for the user and the order's customers
 * and types, then saved on the order.
 */
using System.Linq;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.Ordering.Factories;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.WebApi;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// The order's instructions (meta) with their values; a tapped one opens in the editor its
    /// type picks. An order without instructions takes those the service gives for its customers
    /// and types.
    /// </summary>
    public class InstructionView : ELRANEXContentPage
    {
        private Order order;
        private StackLayout rows = new StackLayout { Padding = 6 };

        public InstructionView(Order order)
        {
            this.order = order;
            NavigationPage.SetHasNavigationBar(this, false);
            BackCommand = new TapCommand(() => Navigation.PopAsync(false), tapThresholdMillis: 1000);

            NavigationButton back = new NavigationButton { Text = "BACK", Command = BackCommand, HeightRequest = 60 };
            back.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
            Content = new StackLayout
            {
                Children =
                {
                    new HeaderPanel { TopLine = order.HumanRedableId, BottomLine = order.ParameterReader.LabelOrderMeta ?? "META" },
                    new ScrollView { Content = rows, VerticalOptions = LayoutOptions.FillAndExpand },
                    back
                }
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (order.Instructions.Count == 0)
            {
                // If the service returns nothing or an empty list, the order keeps no instructions
                // and is not saved, so the fetch runs again on the next appearance.
                var response = await new WebApiOrder(Settings.Instance).Meta(Settings.Instance.User, order.Customers, order.Types);
                if (response != null && response.Instructions.Count > 0)
                {
                    order.Instructions = response.Instructions;
                    order.Save();
                }
            }

            // Cleared first so that each appearance rebuilds the list instead of adding a second
            // copy of every row.
            rows.Children.Clear();
            foreach (var instruction in order.Instructions)
            {
                // An empty value shows REQUIRED or "-" according to Required, so missing required
                // entries stand out.
                string value = string.IsNullOrEmpty(instruction.Value) ? (instruction.Required ? "REQUIRED" : "-") : instruction.Value;
                Label row = new Label { Text = (instruction.Description ?? instruction.Key) + ": " + value, FontSize = 18, Padding = new Thickness(0, 6) };
                row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new TapCommand(async () =>
                {
                    // false is the keepViewAliveOnDone argument; a null result leaves the tap
                    // without effect.
                    var view = new InstructionViewFactory().Create(order, instruction, false);
                    if (view != null)
                        await Navigation.PushAsync(view.Page, false);
                }, tapThresholdMillis: 1000) });
                rows.Children.Add(row);
            }
        }
    }
}
