/*
 * A one-line entry for a free-text instruction, with the instruction's Description as its
 * placeholder; it starts at the stored value, and its text is read when done.
 */
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    public class InstructionTextView : InstructionBaseView
    {
        private Entry entry;

        public InstructionTextView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone)
        {
            entry = new Entry { StyleId = "entryValue", Text = instruction.Value, Placeholder = instruction.Description };
            Build(entry);
        }

        protected override string Value => entry.Text;
    }
}
