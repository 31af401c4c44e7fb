/*
 * Shows an option as a checkbox with its label beside it, and records the box's state as the
 * option's value.
 */
using Shared.Commands;
using Shared.Converters;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Xamarin.Forms;

namespace Shared.Views.Options
{
    /// <summary>
    /// Checked stores "true"; unchecked stores "", so a required checkbox must be checked.
    /// </summary>
    public class OptionCheckBoxView : OptionBaseView
    {
        private CheckBox box;

        public OptionCheckBoxView(Item item, Option option, bool keepViewAliveOnDone, bool isTileVisible) : base(item, option, keepViewAliveOnDone, isTileVisible)
        {
            // A null stored value is turned into an empty string before ToBool is called on it.
            box = new CheckBox { IsChecked = (option.Value ?? "").ToBool() };
            Label label = new Label { Text = option.Description ?? option.Key, VerticalTextAlignment = TextAlignment.Center };
            // A tap on the label flips the box, so the whole row toggles and not only the small
            // box.
            label.GestureRecognizers.Add(new TapGestureRecognizer { Command = new TapCommand(() => box.IsChecked = !box.IsChecked, tapThresholdMillis: 300) });
            Build(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { box, label } });
        }

        protected override string Value => box.IsChecked ? "true" : "";
    }
}
