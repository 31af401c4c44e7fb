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
    /// The headers stored on the device, orders with their items and AR records, newest first.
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
                order.Initialize(itemRepository.Get(x => x.ParentID == order.ID));
                headers.Add(order);
            }

            headers.AddRange(new Repository<AR>().Get());

            All = headers.OrderByDescending(x => x.Created).ToList();
        }

        public static void Remove(Header header)
        {
            All.Remove(header);
        }
    }
}
