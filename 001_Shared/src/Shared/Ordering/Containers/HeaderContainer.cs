using System.Collections.Generic;
using System.Linq;
using Shared.Data.Repositories;
using Shared.Ordering.Elements;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Base;
using Shared.Setup;

namespace Shared.Ordering.Containers
{
    /// <summary>
    /// The headers stored on the device, orders with their items and AR records, newest first. A
    /// header held already stays the same object, so the screens that show it see one order.
    /// </summary>
    public static class HeaderContainer
    {
        public static List<Header> All { get; private set; } = new List<Header>();

        public static void Populate(Settings settings)
        {
            Repository<Item> itemRepository = new Repository<Item>();
            List<Header> headers = new List<Header>();

            foreach (Order order in new Repository<Order>().Get())
            {
                Header held = All.FirstOrDefault(x => x is Order && x.Key == order.Key);
                if (held == null)
                    order.Initialize(itemRepository.Get(x => x.ParentID == order.ID));
                headers.Add(held ?? order);
            }

            headers.AddRange(new Repository<AR>().Get().Select(ar => All.FirstOrDefault(x => x is AR && x.Key == ar.Key) ?? ar));

            All = headers.OrderByDescending(x => x.Created).ToList();
        }

        public static void Remove(Header header)
        {
            All.Remove(header);
        }
    }
}
