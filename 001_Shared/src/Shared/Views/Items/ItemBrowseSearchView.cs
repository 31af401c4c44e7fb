using Shared.Ordering.Headers;

namespace Shared.Views.Items
{
    /// <summary>
    /// The browse screen with no items to start: its search text browses the service's items.
    /// </summary>
    public class ItemBrowseSearchView : ItemBrowseView
    {
        public ItemBrowseSearchView(Order order) : base(order, null)
        {
        }
    }
}
