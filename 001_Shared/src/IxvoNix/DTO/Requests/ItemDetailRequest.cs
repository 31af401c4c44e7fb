/*
 * Plain data holder for a detail lookup, carrying user, active order key, customers and order
 * types, a Value string and LookupParameters. It has no defaults, so unset members stay null.
 */
using System;
using System.Collections.Generic;
using Shared.Setup.Config;
using Shared.WebApi.Objects;
using Shared.Ordering.Auxiliary;
using Type = Shared.Ordering.Auxiliary.Type;

namespace IxvoNix.DTO.Requests
{
    public class ItemDetailRequest
    {
        public User User { get; set; }
        public string ActiveOrderKey { get; set; }
        public List<Customer> Customers { get; set; }
        public List<Type> OrderTypes { get; set; }
        public string Value { get; set; }
        public LookupParameters Params { get; set; }
    }
}
