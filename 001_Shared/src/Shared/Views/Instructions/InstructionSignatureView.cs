/*
 * A one-line italic entry with a Signature placeholder that holds the signer's typed name; it
 * starts at the stored value, and its text is what is read when done.
 */
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// The signer signs by writing their name.
    /// </summary>
    public class InstructionSignatureView : InstructionBaseView
    {
        private Entry entry;

        public InstructionSignatureView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone)
        {
            entry = new Entry { StyleId = "entryValue", Text = instruction.Value, Placeholder = "Signature", FontAttributes = FontAttributes.Italic };
            Build(entry);
        }

        protected override string Value => entry.Text;
    }
}
