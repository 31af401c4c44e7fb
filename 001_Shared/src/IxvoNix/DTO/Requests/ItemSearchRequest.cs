/*
 * Plain data holder for a search, carrying user, active order key, customers and order types, a
 * Filter and the Value string. It has no logic and no defaults.
 */
using System;
using System.Collections.Generic;
using Shared.WebApi.Objects;
using Shared.Setup.Config;
using Shared.Ordering.Auxiliary;
using Type = Shared.Ordering.Auxiliary.Type;

namespace IxvoNix.DTO.Requests
{
    public class ItemSearchRequest
    {
        public User User { get; set; }
        public string ActiveOrderKey { get; set; }
        public List<Customer> Customers { get; set; }
        public List<Type> OrderTypes { get; set; }
        public Filter Filter { get; set; }
        public string Value { get; set; }
    }
}
