/*
 * A totals-screen row that holds only a block's heading text.
 */
namespace Shared.ViewCellModels.Totals
{
    public class TotalHeaderViewCellModel : TotalViewCellModel
    {
        public TotalHeaderViewCellModel(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
