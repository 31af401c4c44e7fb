/*
 * Shows one row per ItemDetail, labelled with its description and number; tapping a row adds that
 * item to the order and marks the row ADDED. DONE and BACK both pop the page and then call OnDone
 * or OnBack, so the opener learns which way the list was left.
 */
using System.Collections.Generic;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;
using Shared.WebApi.Objects;
using Xamarin.Forms;
using static Shared.Delegates.Delegates;

namespace Shared.Views.Items
{
    /// <summary>
    /// The items an item's tile action found (for example the others of its category). A tapped
    /// one is added to the order; DONE and BACK return.
    /// </summary>
    public class ItemActionListView : ELRANEXContentPage
    {
        private Order order;
        private Category category;

        /// <summary>
        /// Optional callbacks set by the opener; each runs only after this page has been popped.
        /// </summary>
        public OnDoneDelegate OnDone;
        public OnBackDelegate OnBack;

        public ItemActionListView(Order order, Category category, TileAction action, ItemSetDisplay itemSetDisplay, List<ItemDetail> itemDetails)
        {
            this.order = order;
            this.category = category;
            NavigationPage.SetHasNavigationBar(this, false);
            BackCommand = new TapCommand(() => close(false));

            var rows = new StackLayout { Spacing = 0 };
            // A null itemDetails, as a search with no response passes, gives an empty list instead
            // of an error.
            foreach (ItemDetail detail in itemDetails ?? new List<ItemDetail>())
            {
                var row = new Label { Text = detail.Description + " (" + detail.Number + ")", Padding = new Thickness(6, 12) };
                row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new TapCommand(() => add(detail, row)) });
                rows.Children.Add(row);
            }

            var done = new Button { Text = "DONE", Command = new TapCommand(() => close(true)) };
            var back = new Button { Text = "BACK", Command = BackCommand };

            var page = new Grid { RowSpacing = 0 };
            page.RowDefinitions.Add(new RowDefinition { Height = 50 });
            page.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            page.RowDefinitions.Add(new RowDefinition { Height = 60 });
            page.Children.Add(new HeaderPanel { TopLine = category.Description, BottomLine = "ITEMS" });
            page.Children.Add(new ScrollView { Content = rows }, 0, 1);
            page.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { back, done } }, 0, 2);
            Content = page;
        }

        /// <summary>
        /// Adds the item with its details, unless the order has it already.
        /// </summary>
        private void add(ItemDetail detail, Label row)
        {
            // The order is checked first, so tapping the same row twice adds the item only once;
            // the row is marked ADDED either way.
            if (order.Find(detail.Number, true) == null)
            {
                var item = new Item(order, detail.Number);
                item.ApplyDetails(detail);
                // ListId takes the category's ID, tying the item to the list it was picked from.
                item.ListId = category.ID;
                order.Add(item);
                // Saved straight away, so the addition stays even if the user then leaves with
                // BACK.
                item.Save(true);
            }
            row.Text = detail.Description + " (" + detail.Number + ") - ADDED";
        }

        private async void close(bool done)
        {
            // The pop is awaited before the callback runs, so the opener is back on top when
            // OnDone or OnBack is called.
            await Navigation.PopAsync(false);
            if (done)
                OnDone?.Invoke();
            else
                OnBack?.Invoke();
        }
    }
}
