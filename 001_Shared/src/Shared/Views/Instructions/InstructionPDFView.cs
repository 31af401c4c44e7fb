using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// Shows the document at the instruction's Url; DONE records that it was viewed.
    /// </summary>
    public class InstructionPDFView : InstructionBaseView
    {
        public InstructionPDFView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone)
        {
            Build(new StackLayout { Children = { new Label { Text = instruction.Url }, new WebView { Source = instruction.Url, HeightRequest = 400 } } });
        }

        protected override string Value => "viewed";
    }
}
