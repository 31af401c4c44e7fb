/*
 * Shows one item set's PDF and lets its links add items to the order. The constructor starts the
 * download without waiting for it, so Document arrives later and IsPDFLoading tells the view when
 * it has. Each link tap is checked against the set's ItemDetail list and then raises the matching
 * order item's quantity by one through ItemQtyHelper. DONE pops the screen and then runs the
 * caller's onDone callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Shared.Commands;
using Shared.Data;
using Shared.Helpers.Items;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Ordering.Helpers;
using Shared.Setup;
using Shared.WebApi.Objects;
using Xamarin.Forms;
using static Shared.Delegates.Delegates;

namespace Shared.ViewModels.Items
{
    /// <summary>
    /// An item set shown as its PDF (the display's DocumentPath): a link whose last part is an
    /// item number of the set adds one of that item to the order. DONE closes, and with "do not
    /// show this again" ticked sets the dismissal flag.
    /// </summary>
    public class ItemPDFViewModel : Base.BaseViewModel
    {
        private Category category;
        private Order order;
        private List<ItemDetail> itemDetails;
        private OnDoneDelegate onDone;
        private bool allowDismissal;
        /// <summary>
        /// The value passed to Flags.Set when the dismiss option is ticked at DONE.
        /// </summary>
        private string dismissalFlagValue;

        public ItemPDFViewModel(INavigation navigation, Category category, Order order, List<ItemDetail> itemDetails, ItemSetDisplay itemSetDisplay, OnDoneDelegate onDone, bool allowDismissal, string dismissalFlagValue) : base(navigation)
        {
            this.category = category;
            this.order = order;
            // A null list is kept as an empty one, so every link tap reports "not found" instead
            // of failing.
            this.itemDetails = itemDetails ?? new List<ItemDetail>();
            this.onDone = onDone;
            this.allowDismissal = allowDismissal;
            this.dismissalFlagValue = dismissalFlagValue;

            DismissCommand = new TapCommand(() => { DoNotShow = !DoNotShow; NotifyPropertyChanged(nameof(DoNotShow)); });
            DoneCommand = new TapCommand(doneMethod, tapThresholdMillis: 1000);
            // Not awaited, so the constructor returns while the download runs; itemSetDisplay must
            // not be null.
            load(itemSetDisplay.DocumentPath);
        }

        public Color BackgroundColor => new SettingsReader(settings).BackcolorLight ?? Color.White;
        public override string SecondaryHeaderDisplayString => category?.Description ?? category?.ID ?? "";

        public PDFDocument Document { get; private set; }
        public bool IsPDFLoading { get; private set; } = true;

        public TotalAccessor TotalModel => order.TotalAccessor;
        public bool ShowTotals => true;
        public double TotalRowHeight => 40;

        public bool ShowDismissOption => allowDismissal;
        public bool DoNotShow { get; private set; }
        public ImageSource DoneImage => ImageSource.FromResource("Shared.Resources.Images.circle_done.png", typeof(ItemPDFViewModel).Assembly);

        public TapCommand DismissCommand { get; set; }
        public TapCommand DoneCommand { get; set; }

        private async void load(string path)
        {
            try
            {
                // The whole document is read into memory. Any failure, such as a bad path or no
                // connection, leaves Document null and shows the alert.
                using (var client = new HttpClient())
                    Document = new PDFDocument { Stream = new MemoryStream(await client.GetByteArrayAsync(path)) };
            }
            catch (Exception)
            {
                await DisplayAlert("PDF Unavailable", "The document could not be loaded.", "Okay");
            }
            // Loading is marked as over in both cases so the view stops waiting.
            IsPDFLoading = false;
            NotifyPropertyChanged(nameof(Document));
            NotifyPropertyChanged(nameof(IsPDFLoading));
        }

        /// <summary>
        /// The link's last part (after a '/' or '=') is the item's number.
        /// </summary>
        public async void PDFLinkTapped(string link)
        {
            // Example: a link ending "/items/12345" or "?item=12345" gives "12345"; a null link
            // gives "" and leads to the not-found alert.
            string number = (link ?? "").Split('/', '=').Last();
            ItemDetail detail = itemDetails.FirstOrDefault(x => x.Number == number);
            if (detail == null)
            {
                await DisplayAlert("Not Found", "Item " + number + " is not in this set.", "Okay");
                return;
            }

            Item item = order.Find(number, true);
            if (item == null)
            {
                item = new Item(order, number);
                item.ApplyDetails(detail);
                item.ListId = category?.ID;
                order.Add(item);
            }
            // The quantity rises only when ItemQtyHelper.Assess allows the new value. The item is
            // saved and the order is notified either way, and the alert shows the resulting
            // quantity.
            if (await ItemQtyHelper.Assess(item, item.Qty + 1))
                item.Qty++;
            item.Save(true);
            order.NotifyItemModified(item);
            await DisplayAlert("Added", detail.Description + ": " + item.Qty + " on the order.", "Okay");
        }

        private async void doneMethod()
        {
            // DoNotShow changes only through DismissCommand, and the flag is set only when it is
            // on at DONE.
            if (DoNotShow)
                Flags.Set(dismissalFlagValue);
            // The pop is awaited before onDone runs, so the callback acts after this page has left
            // the stack.
            await navigation.PopAsync(false);
            onDone?.Invoke();
        }

        /// <summary>
        /// Wraps the downloaded stream so the view can bind to it.
        /// </summary>
        public class PDFDocument
        {
            public Stream Stream { get; set; }
        }
    }
}
