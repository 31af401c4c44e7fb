using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;

namespace Shared.Views.Options
{
    /// <summary>
    /// The choices one per row; a tapped choice is stored.
    /// </summary>
    public class OptionListView : OptionBaseView
    {
        public OptionListView(Item item, Option option, bool keepViewAliveOnDone, bool isTileVisible) : base(item, option, keepViewAliveOnDone, isTileVisible)
        {
            Build(Rows(option.Options, (index, row) => Done(option.Options[index])), null);
        }
    }
}
