/*
 * Builds a list row whose labels, buttons and quantity entry are all bound by property name to the
 * row's binding context, so the cell keeps no state of its own. The quantity sits in a fixed-width
 * column to the right of the text.
 */
using Shared.Controls.Buttons;
using Xamarin.Forms;

namespace Shared.Views.Ordering
{
    /// <summary>
    /// The order screen's item row (an ItemViewCellModel): description, number and price, the
    /// quantity entry, the item's tile action and its options.
    /// </summary>
    public class ItemViewCell : ViewCell
    {
        public ItemViewCell()
        {
            var description = new Label { FontAttributes = FontAttributes.Bold, FontSize = 14 };
            description.SetBinding(Label.TextProperty, "Description");

            var number = new Label { FontSize = 12 };
            number.SetBinding(Label.TextProperty, "Number");

            var price = new Label { FontSize = 12 };
            price.SetBinding(Label.TextProperty, "PriceText");

            var action = new Button { FontSize = 10 };
            // Binding paths are resolved at runtime against the row's model. A misspelled or
            // missing property shows a blank or default value rather than causing a compile error.
            action.SetBinding(Button.TextProperty, "Action.Text");
            action.SetBinding(Button.CommandProperty, "ActionCommand");
            // The action and options buttons hide when their model flags are false, so an item
            // without them shows only its text.
            action.SetBinding(VisualElement.IsVisibleProperty, "HasAction");

            var options = new Button { FontSize = 10, Text = "OPTIONS" };
            options.SetBinding(Button.CommandProperty, "OptionsCommand");
            options.SetBinding(VisualElement.IsVisibleProperty, "HasOptions");

            var qty = new Entry { Keyboard = Keyboard.Numeric, WidthRequest = 60, HorizontalTextAlignment = TextAlignment.Center };
            // The binding is two-way, so text typed here is written back to the model's Qty
            // property.
            qty.SetBinding(Entry.TextProperty, new Binding("Qty", BindingMode.TwoWay));
            qty.SetBinding(Entry.PlaceholderProperty, "QtyPlaceholder");

            var grid = new Grid { Padding = new Thickness(6, 3), ColumnSpacing = 3 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The first column takes the remaining width. The second is 70 units wide, which
            // leaves room for the 60-wide entry.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 70 });
            grid.Children.Add(new StackLayout { Spacing = 0, Children = { description, number, price, new StackLayout { Orientation = StackOrientation.Horizontal, Children = { action, options } } } });
            Grid.SetColumn(qty, 1);
            grid.Children.Add(qty);

            View = grid;
        }
    }
}
