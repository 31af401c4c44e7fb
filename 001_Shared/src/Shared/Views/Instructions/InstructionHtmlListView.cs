/*
 * Reuses InstructionListView unchanged, except that it passes TextType.Html to the protected
 * constructor, which hands it on to Rows.
 */
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// A list whose choices are HTML.
    /// </summary>
    public class InstructionHtmlListView : InstructionListView
    {
        public InstructionHtmlListView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone, TextType.Html)
        {
        }
    }
}
