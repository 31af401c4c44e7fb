/*
 * Shows an item PDF on a page with no navigation bar, leaving data and behaviour to an
 * ItemPDFViewModel that the constructor builds and sets as the binding context. Taps on links in
 * the Syncfusion PDF viewer go to that view model.
 */
using Shared.Controls.Pages;
using Shared.Ordering;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.ViewModels.Items;
using Shared.WebApi.Objects;
using Shared.Delegates;
using Syncfusion.SfPdfViewer.XForms;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Views.Items
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemPDFView : ELRANEXContentPage
    {
        public Delegates.Delegates.OnDoneDelegate OnDone;

        private SettingsReader settingsReader;
        private Order order;

		public ItemPDFView(Category category, Order order, List<ItemDetail> itemDetails, ItemSetDisplay itemSetDisplay, Delegates.Delegates.OnDoneDelegate onDone, bool allowDismissal, string dismissalFlagValue)
		{
            this.order = order;
			InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The view model gets this page's Navigation and the constructor arguments unchanged,
            // so it handles navigation and the onDone callback.
            ItemPDFViewModel model = new ItemPDFViewModel(this.Navigation, category, order, itemDetails, itemSetDisplay, onDone, allowDismissal, dismissalFlagValue);

            BindingContext = model;
		}
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Intercept the PDF link tap event, so that we can do our own thing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void pdfviewer_HyperlinkClicked(object sender, HyperlinkClickedEventArgs args)
        {
            string link = args.Uri;
            // The cast expects BindingContext to still be the ItemPDFViewModel set in the
            // constructor; any other binding context throws InvalidCastException.
            ItemPDFViewModel ipvm = (ItemPDFViewModel)BindingContext;
            ipvm.PDFLinkTapped(link);
            // Marking the event handled stops the viewer from following the link itself, so only
            // PDFLinkTapped acts on it.
            args.Handled = true;
        }
	}
}
