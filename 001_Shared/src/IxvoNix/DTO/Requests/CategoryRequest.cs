/*
 * Plain data holder carrying a User, the active order key, and lists of customers, order types and
 * categories. It has no logic or defaults.
 */
using System;
using System.Collections.Generic;
using Shared.Ordering.Auxiliary;
using Shared.Setup.Config;
using Type = Shared.Ordering.Auxiliary.Type;

namespace IxvoNix.DTO.Requests
{
    public class CategoryRequest
    {
        public User User { get; set; }
        public string ActiveOrderKey { get; set; }
        public List<Customer> Customers { get; set; }
        public List<Type> OrderTypes { get; set; }
        public List<Category> Categories { get; set; }
    }
}
