/*
 * Declares one contract for plugging customer-specific behavior into shared order screens. Factory
 * methods hand back pages, views, view cells and helper objects for creating, starting, sending
 * and offline downloading orders. Properties supply display text and header colors, and subheader
 * strings are computed per order.
 */
using System.Collections.Generic;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Architects;
using Shared.Setup;
using Shared.ViewModels.Creation;
using Shared.WebApi.Objects;
using Xamarin.Forms;

namespace Shared.Customization
{
    public interface ICustomizer
    {
        void PostActivateActions();
        Page GetCustomCustomerList(INavigation navigation, HeaderArchitect architect, Legacy.Objects.CustomerSet customerSet, List<Customer> customers, Delegates.Delegates.OnHeaderCreatedDelegate onHeaderCreated);
        /// <summary>
        /// Both factories take the same navigation, settings and order, so each helper is built
        /// around a single order.
        /// </summary>
        ICustomCreator GetCreator(INavigation navigation, Settings settings, Order order);
        ICustomStarter GetStarter(INavigation navigation, Settings settings, Order order);
        ICustomPostSend GetPostSend();
        ICustomSender GetSender();
        ICustomPostOfflineDownload GetPostOfflineDownload();
        ICustomPreOfflineDownload GetPreOfflineDownload();
        View GetItemTile();
        ViewCell GetItemViewCell();
        TypeItemViewCellModel GetTypeItemViewCellModel(HeaderArchitect architect, TypePromptItem item);

        string OfflineText { get; }
        string StartNewOrderText { get; }

        string GetSubHeader1(Order order);
        string GetSubHeader2(Order order);

        Color HeaderFontColor { get; }
        Color HeaderBackColor { get; }
        Color HeaderForeColor { get; }

        /// <summary>
        /// The returned bool tells the caller whether the implementation handled the given action
        /// text.
        /// </summary>
        bool HandleCustomAction(string actionText);
    }
}
