/*
 * Response for customer data; the alias makes Customer the ordering Customer type. Every property
 * starts as a new empty instance, so a freshly built response has no null members.
 */
using System.Collections.Generic;
using IxvoNix.DTO.Responses.Base;
using Shared.Ordering.Auxiliary;
using Shared.WebApi.Objects;
using Shared.Legacy.Objects;
using Customer = Shared.Ordering.Auxiliary.Customer;

namespace IxvoNix.DTO.Responses
{
    public class CustomerResponseRev : Response
    {
        public CustomerSet CustomerSet { get; set; } = new CustomerSet();
        public List<Customer> Customers { get; set; } = new List<Customer>();

        public ItemBrowseParameters Parameters { get; set; } = new ItemBrowseParameters();
        public ItemBrowseFilters Filters { get; set; } = new ItemBrowseFilters();
        public ItemBrowseSorts Sorts { get; set; } = new ItemBrowseSorts();
    }
}
