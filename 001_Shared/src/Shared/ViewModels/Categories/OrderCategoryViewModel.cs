/*
 * Order-specific CategoryViewModel that fills in the base class's screen hooks. A deeper level
 * opens as another OrderCategoryView and a category's items open through
 * ItemListViewFactory.Category. Both pushes are made without animation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Views.Categories;
using Shared.Views.Ordering.Factories;
using Shared.WebApi.Objects;
using Xamarin.Forms;

namespace Shared.ViewModels.Categories
{
    /// <summary>
    /// The order's category list: a deeper level opens as another list, a category's items as
    /// their list (or PDF); adding the selected categories returns to the order.
    /// </summary>
    public class OrderCategoryViewModel : CategoryViewModel
    {
        public OrderCategoryViewModel(INavigation navigation, Order order, CategorySet categorySet, List<Category> categories, List<Category> previous)
            : base(navigation, order, categorySet, categories, previous)
        {
        }

        public override string SecondaryHeaderDisplayString => "CATEGORIES";

        protected override async Task showNextCategoryScreen(CategorySet categorySet, List<Category> categories, List<Category> newSequence)
        {
            // The order and the extended category sequence travel with the new screen, so each
            // level receives the path of categories that led to it.
            await navigation.PushAsync(new OrderCategoryView(order, categorySet, categories, newSequence), false);
        }

        protected override async Task showItemListScreen(Category category, Filter filter, ItemSetDisplay itemSetDisplay, List<ItemDetail> itemDetails)
        {
            // The factory receives the filter, display settings and item details that the base
            // class supplies.
            await navigation.PushAsync(ItemListViewFactory.Category(order, category, filter, itemSetDisplay, itemDetails, null, null, true, true, true), false);
        }

        protected override void addSelectedComplete()
        {
            // Finishing an add ends in the same way as the base class's doneMethod.
            doneMethod();
        }
    }
}
