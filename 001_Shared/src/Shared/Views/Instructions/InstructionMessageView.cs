using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// Shows the message; OK records that it was read.
    /// </summary>
    public class InstructionMessageView : InstructionBaseView
    {
        public InstructionMessageView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone)
        {
            Build(new Label { Text = instruction.Description, FontSize = 18 }, "OK");
        }

        protected override string Value => "read";
    }
}
