/*
 * Base class for the instruction editors: it keeps the header and instruction it was made for, and
 * its Build overload takes the prompt and the required flag from the instruction before passing
 * them to EditorPage's Build. Subclasses override Value to report what their own control holds.
 */
using Shared.Controls.Pages;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Shared.Views.Instructions.Interfaces;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// An instruction's editor: the instruction's prompt above it. Done stores the value on the
    /// instruction and saves the header.
    /// </summary>
    public abstract class InstructionBaseView : EditorPage, IInstructionView
    {
        protected Header header;
        protected Instruction instruction;

        protected InstructionBaseView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(keepViewAliveOnDone)
        {
            this.header = header;
            this.instruction = instruction;
        }

        protected override string Value
        {
            get
            {
                return instruction.Value;
            }
        }

        protected void Build(View editor, string doneText = "DONE")
        {
            // An instruction without a Description is prompted by its Key instead.
            Build(instruction.Description ?? instruction.Key, instruction.Required, editor, doneText);
        }

        protected override void Store(string value)
        {
            instruction.Value = value;
            header.Save();
        }
    }
}
