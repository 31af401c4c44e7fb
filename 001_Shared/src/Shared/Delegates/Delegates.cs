/*
 * Declares the delegate signatures used for events across the app, grouped into nesting classes.
 * They cover item and flag clicks, header and item lifecycle, status and counter changes,
 * navigation, camera visibility, sort choice and focus requests. No behaviour is defined here.
 */
using System.Threading.Tasks;
using Shared.Controls.Buttons;
using Shared.Enums;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Headers.Base;
using Shared.ViewCellModels.Items;

namespace Shared.Delegates
{
    public class Delegates
    {
        public delegate void OnItemFlagClickedHandler(Item item, TileFlagButtonModel model);
        public delegate void OnItemTileActionClickedHandler(Item item, TileActionViewModel model);
        public delegate void OnFlagClickedHandler(TileFlagButtonModel model);
        /// <summary>
        /// Returns a bool. When several handlers are attached, the invoker sees only the last
        /// handler's result.
        /// </summary>
        public delegate bool OnQueryView(string query);

        public delegate void OnActionTakenDelegate(string action);
        
        public delegate void OnHeaderCreatedDelegate(Header header);
        public delegate void OnHeaderDeletedDelegate(Header header);
        public delegate void OnItemDeletedDelegate(Item item);
        public delegate void OnItemModifiedDelegate(Item item);
        public delegate void OnCounterChangedDelegate(int counter);
        public delegate void OnStatusTextChangedDelegate(string text);
        public delegate void OnStatusChangedDelegate(Status status);
        public delegate void OnCategorySelectedDelegate(Category category);
        public delegate void OnBackDelegate();
        /// <summary>
        /// The optional argument lets invokers call the delegate with no argument, which passes
        /// null.
        /// </summary>
        public delegate void OnDoneDelegate(object obj = null);
        public delegate void OnValueChangedDelegate();
        public delegate void OnHeaderProblemDelegate();
        public delegate void OnActionRequestedDelegate(object obj);
        public delegate void OnItemFocusedDelegate(ItemViewCellModel item);

        /// <summary>
        /// Returns a Task so the invoker can await the handler. With several handlers attached,
        /// only the last one's Task is returned.
        /// </summary>
        public delegate Task OnCameraVisibilityDelegate(bool isVisible);
    }

    public class SortDelegates
    {
        public delegate void OnSortSelected(SortField field, SortDirection direction);
    }

    public class FocusDelegates
    {
        public delegate void OnFocusRequestedHandler();
        public delegate void OnFocusDismissedHandler();
    }
}
