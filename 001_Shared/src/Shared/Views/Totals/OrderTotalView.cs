/*
 * Shows an order's totals as a bound list. The view model, built from the order and the filter,
 * supplies the header text, the Totals rows and the back command. Rows of type
 * TotalHeaderViewCellModel get a bold heading template, and every other row gets a label-and-value
 * template. The page keeps no state and only wires up bindings.
 */
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.Ordering.Filters;
using Shared.Ordering.Headers;
using Shared.ViewCellModels.Totals;
using Shared.ViewModels.Totals;
using Xamarin.Forms;

namespace Shared.Views.Totals
{
    /// <summary>
    /// The order's totals (an OrderTotalViewModel): a header row for each block, then its totals
    /// with the label on the left and the value on the right; BACK returns.
    /// </summary>
    public class OrderTotalView : ELRANEXContentPage
    {
        public OrderTotalView(Order order, CheckInFilterItem filter)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new OrderTotalViewModel(Navigation, order, filter);
            // The page's BackCommand is bound to the view model's command, the same one the BACK
            // button runs.
            SetBinding(BackCommandProperty, new Binding("BackCommand"));

            HeaderPanel header = new HeaderPanel();
            header.SetBinding(HeaderPanel.TopLineProperty, "PrimaryHeaderDisplayString");
            header.SetBinding(HeaderPanel.BottomLineProperty, "SecondaryHeaderDisplayString");

            // SelectionMode None keeps rows from being highlighted when tapped, since the rows are
            // read-only.
            ListView list = new ListView { ItemTemplate = new TotalTemplateSelector(), SelectionMode = ListViewSelectionMode.None, VerticalOptions = LayoutOptions.FillAndExpand };
            list.SetBinding(ListView.ItemsSourceProperty, "Totals");

            NavigationButton back = new NavigationButton { Text = "BACK", HeightRequest = 60 };
            back.SetBinding(NavigationButton.CommandProperty, "BackCommand");
            back.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");

            Content = new StackLayout { Spacing = 0, Children = { header, list, back } };
        }

        private class TotalTemplateSelector : DataTemplateSelector
        {
            /// <summary>
            /// Each template is made once per selector and reused for every row of its kind. Its
            /// lambda builds a fresh cell each time one is needed.
            /// </summary>
            private readonly DataTemplate headerTemplate = new DataTemplate(() =>
            {
                Label text = new Label { FontAttributes = FontAttributes.Bold, FontSize = 16, Padding = new Thickness(6, 9, 6, 3) };
                text.SetBinding(Label.TextProperty, "Text");
                return new ViewCell { View = text };
            });

            private readonly DataTemplate entryTemplate = new DataTemplate(() =>
            {
                Label label = new Label { FontSize = 14 };
                label.SetBinding(Label.TextProperty, "Label");
                // EndAndExpand pushes the value to the row's right edge, away from its label.
                Label value = new Label { FontSize = 14, HorizontalOptions = LayoutOptions.EndAndExpand };
                value.SetBinding(Label.TextProperty, "Value");
                return new ViewCell { View = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(12, 3, 6, 3), Children = { label, value } } };
            });

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                // Anything that is not a header model, null included, gets the entry template.
                return item is TotalHeaderViewCellModel ? headerTemplate : entryTemplate;
            }
        }
    }
}
