/*
 * Turns an Order into the flat object posted to the service. Header fields are assigned from the
 * order, each instruction becomes an OrderInstructionPackage, and each entry of order.All()
 * becomes an ItemPackage. The parameterless constructor leaves every member at its default, so the
 * object can be filled member by member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Ordering.Headers;

namespace Shared.WebApi.Objects
{
    /// <summary>
    /// An order as it is sent to the service: the header fields, its instructions as
    /// OrderInstructionPackage and every item, deleted ones included, as ItemPackage.
    /// </summary>
    public class OrderPackage
    {
        public OrderPackage()
        {
        }

        public OrderPackage(Order order)
        {
            OrderKey = order.Key;
            HRID = order.HumanRedableId;
            DeviceId = order.DeviceId;
            Deleted = order.Deleted;
            Customers = order.Customers;
            OrderTypes = order.Types;
            // Both lists are built here with ToList, so instructions or items added to the order
            // after construction are not in the package.
            OrderMetaData = order.Instructions.Select(x => new OrderInstructionPackage(x)).ToList();
            Items = order.All().Select(x => new ItemPackage(x)).ToList();
            Created = order.Created;
            Modified = order.Modified;
        }

        public string OrderKey { get; set; }
        public string HRID { get; set; }
        public string DeviceId { get; set; }
        public bool Deleted { get; set; }
        public List<Shared.Ordering.Auxiliary.Customer> Customers { get; set; }
        public List<Shared.Ordering.Auxiliary.Type> OrderTypes { get; set; }
        public List<OrderInstructionPackage> OrderMetaData { get; set; }
        public List<ItemPackage> Items { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
    }
}
