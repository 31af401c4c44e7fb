using System.Collections.Generic;
using Shared.Data;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Views.Items;
using Shared.WebApi.Objects;
using Xamarin.Forms;
using static Shared.Delegates.Delegates;

namespace Shared.Views.Ordering.Factories
{
    /// <summary>
    /// Makes the page of a category's items: the item-set PDF when the service's display is a
    /// "pdf" one (and PDFs are allowed and it was not dismissed for good), else the plain list.
    /// </summary>
    public static class ItemListViewFactory
    {
        public static Page Category(Order order, Category category, Filter filter, ItemSetDisplay itemSetDisplay, List<ItemDetail> itemDetails,
            OnDoneDelegate onDone, OnBackDelegate onBack, bool allowPDF, bool allowDismissal, bool showMessage)
        {
            if (showMessage && !string.IsNullOrEmpty(itemSetDisplay?.OnShowMessage))
                Application.Current.MainPage.DisplayAlert(itemSetDisplay.OnShowTitle, itemSetDisplay.OnShowMessage, "Okay");

            string flag = "pdf_" + category.ID;
            if (allowPDF && itemSetDisplay?.Type?.ToLower() == "pdf" && !string.IsNullOrEmpty(itemSetDisplay.DocumentPath) && !Flags.Has(flag))
                return new ItemPDFView(category, order, itemDetails, itemSetDisplay, onDone, allowDismissal, flag);

            return new ItemActionListView(order, category, null, itemSetDisplay, itemDetails) { OnDone = onDone, OnBack = onBack };
        }
    }
}
