/*
 * Edits a yes/no instruction with a checkbox whose label toggles it as well, so the whole row acts
 * as the control.
 */
using Shared.Commands;
using Shared.Converters;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// Checked stores "true"; unchecked stores "", so a required checkbox must be checked.
    /// </summary>
    public class InstructionCheckBoxView : InstructionBaseView
    {
        private CheckBox box;

        public InstructionCheckBoxView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone)
        {
            // A missing value is read as "" before ToBool, so ToBool is never called on null here.
            box = new CheckBox { IsChecked = (instruction.Value ?? "").ToBool() };
            Label label = new Label { Text = instruction.Description ?? instruction.Key, VerticalTextAlignment = TextAlignment.Center };
            // Tapping the label flips the box just as tapping the box itself would.
            label.GestureRecognizers.Add(new TapGestureRecognizer { Command = new TapCommand(() => box.IsChecked = !box.IsChecked, tapThresholdMillis: 300) });
            Build(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { box, label } });
        }

        protected override string Value => box.IsChecked ? "true" : "";
    }
}
