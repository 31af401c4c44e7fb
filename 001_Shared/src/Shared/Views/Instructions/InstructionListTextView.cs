/*
 * Pairs a text entry with one row per option; tapping a row only copies that option into the
 * entry, and the entry's text, edited or not, is the value read when done.
 */
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// Free text, or a tapped choice copied into it.
    /// </summary>
    public class InstructionListTextView : InstructionBaseView
    {
        private Entry entry;

        public InstructionListTextView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone)
        {
            entry = new Entry { StyleId = "entryValue", Text = instruction.Value };
            StackLayout rows = Rows(instruction.Options, (index, row) => entry.Text = instruction.Options[index]);
            Build(new StackLayout { Children = { entry, rows } });
        }

        protected override string Value => entry.Text;
    }
}
