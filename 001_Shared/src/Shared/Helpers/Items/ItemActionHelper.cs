/*
 * Handles two item interactions in the ordering screens. ItemActionHelper shows a loading page,
 * searches items in the tile action's category and drops the current item from the results. It
 * then pushes a list view whose done and back handlers both save the item and call the caller's
 * onBack. ItemQtyHelper asks the user to confirm a quantity change that first reaches an item's
 * high quantity.
 */
using System;
using System.Threading.Tasks;
using IxvoNix.DTO.Responses;
using Shared.Controls.Buttons;
using Shared.Ordering.Elements;
using Shared.Setup;
using Shared.Views.Items;
using Xamarin.Forms;

namespace Shared.Helpers.Items
{
    public class ItemActionHelper
    {
        /// <summary>
        /// Being async void, this method cannot be awaited by callers. The action "lists", and any
        /// action other than "items", only shows and hides the loading page.
        /// </summary>
        public async void ShowItems(INavigation navigation, Settings settings, Ordering.Headers.Order order, Item item, TileActionViewModel model, Delegates.Delegates.OnBackDelegate onBack)
        {
            await General.LoadingPage.Show("retrieving items...");

            TileAction action = model.TileAction;
            WebApi.Objects.Filter filter = new WebApi.Objects.Filter();
            filter.Categories.Add(new Shared.Ordering.Auxiliary.Category(action.Property));

            if (action.Action == "lists")
            {

            }
            else if (action.Action == "items")
            {
                WebApi.WebApiItem api = new WebApi.WebApiItem(settings);
                ItemSearchResponseRev response = await api.Search(settings.User, order, filter, "");

                Ordering.Auxiliary.Category category = new Ordering.Auxiliary.Category();
                category.ID = model.Text;
                category.Description = model.Text;

                if (response.ItemDetails != null)
                {
                    // Removes the item the action was opened from, matched by Number, so that it
                    // does not appear in its own list.
                    response.ItemDetails.RemoveAll(x => x.Number == item.Number);
                }

                ItemActionListView view = new ItemActionListView(order, category, action, response.ItemSetDisplay, response.ItemDetails);
                view.OnDone = (o) =>
                {
                    updateActionItem(item);
                    onBack?.Invoke();
                };

                view.OnBack = () =>
                {
                    updateActionItem(item);
                    onBack?.Invoke();
                };

                await navigation.PushAsync(view, false);
            }

            await General.LoadingPage.Hide();
        }

        private void updateActionItem(Item item)
        {
            // Items with an ID of 0 or less are neither stamped nor saved.
            if (item.ID > 0)
            {
                item.Modified = DateTime.Now;
                item.Save(true);
            }
        }
    }

    public class ItemQtyHelper
    {
        public static async Task<Boolean> Assess(Item item, Double newQuantity)
        {
            bool increment = true;
            // The prompt appears only when the change crosses the threshold from below. With a
            // high quantity of 10, going from 8 to 12 asks, but going from 10 to 12 does not.
            if (newQuantity >= getHighQuantity(item) && item.Qty < getHighQuantity(item) )
            {
                bool answer = await Application.Current.MainPage.DisplayAlert("High Quantity", "This increase to " + newQuantity.ToString() + " will meet or exceed the high quantity value of " + getHighQuantity(item).ToString() + " for this item.\r\n\r\nAre you sure?", "Yes", "No");
                if(!answer)
                {
                    increment = false;
                }
            }

            // Returns false only when the user answers No; every other path returns true.
            return increment;
        }

        private static Double getHighQuantity(Item item)
        {
            // With no details the threshold is 0, so a prompt requires a current quantity below 0.
            if (item.Details == null)
                return 0;

            Double high = item.Details.HighQty;
            // A HighQty of 0 or less becomes 99999.
            if (high <= 0)
                high = 99999;

            return high;
        }
    }
}
