using System.Windows.Input;
using Shared.Ordering.Elements;

namespace Shared.ViewCellModels.Items
{
    /// <summary>
    /// One item row of an item list.
    /// </summary>
    public class ItemViewCellModel
    {
        public Item Item { get; set; }
        public ICommand LinkTappedCommand { get; set; }
    }
}
