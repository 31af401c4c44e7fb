/*
 * Shows the stored value above a button labelled with the instruction's prompt; a tap finishes the
 * editor at once with the current local time as month/day/year and 12-hour time with AM or PM.
 */
using System;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// A single button: tapping it stores the time it was tapped.
    /// </summary>
    public class InstructionButtonView : InstructionBaseView
    {
        public InstructionButtonView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone)
        {
            Button button = new Button { Text = instruction.Description ?? instruction.Key };
            button.Clicked += (s, e) => Done(DateTime.Now.ToString("MM/dd/yyyy hh:mm tt"));
            // null replaces the default DONE text, since the button's own tap calls Done.
            Build(new StackLayout { Children = { new Label { Text = instruction.Value }, button } }, null);
        }
    }
}
