/*
 * Plain data holder for a browse call, carrying user, active order key, customers, order types,
 * browse parameters, a Filter and a Value string. The Type alias makes OrderTypes the ordering
 * Type rather than System.Type.
 */
using System;
using System.Collections.Generic;
using Shared.WebApi.Objects;
using Shared.Setup.Config;
using Shared.Ordering.Auxiliary;
using Type = Shared.Ordering.Auxiliary.Type;

namespace IxvoNix.DTO.Requests
{
    public class ItemBrowseRequest
    {
        public User User { get; set; }
        public string ActiveOrderKey { get; set; }
        public List<Customer> Customers { get; set; }
        public BrowseRequestParameters Parameters { get; set; }
        public List<Type> OrderTypes { get; set; }
        public Filter Filter { get; set; }
        public string Value { get; set; }
    }
}
