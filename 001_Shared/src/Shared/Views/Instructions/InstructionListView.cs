/*
 * Shows each option as a row, and a tap finishes the editor at once with that option's text. The
 * public constructor uses plain text; the protected one lets subclasses choose the TextType passed
 * to Rows.
 */
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// The choices one per row; a tapped choice is stored.
    /// </summary>
    public class InstructionListView : InstructionBaseView
    {
        public InstructionListView(Header header, Instruction instruction, bool keepViewAliveOnDone) : this(header, instruction, keepViewAliveOnDone, TextType.Text)
        {
        }

        protected InstructionListView(Header header, Instruction instruction, bool keepViewAliveOnDone, TextType textType) : base(header, instruction, keepViewAliveOnDone)
        {
            Build(Rows(instruction.Options, (index, row) => Done(instruction.Options[index]), textType), null);
        }
    }
}
