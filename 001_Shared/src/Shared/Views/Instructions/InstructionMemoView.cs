/*
 * A multi-line editor 200 units tall for free-text instructions; it starts with the stored value,
 * and its current text is what is read when done.
 */
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    public class InstructionMemoView : InstructionBaseView
    {
        private Editor editor;

        public InstructionMemoView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone)
        {
            editor = new Editor { StyleId = "entryValue", Text = instruction.Value, HeightRequest = 200 };
            Build(editor);
        }

        protected override string Value => editor.Text;
    }
}
