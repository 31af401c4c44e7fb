/*
 * Plain data holder pairing a User with lists of Customer and order Type; it has no logic, and
 * every property starts null.
 */
using System;
using System.Collections.Generic;
using Shared.Ordering.Auxiliary;
using Shared.Setup.Config;
using Type = Shared.Ordering.Auxiliary.Type;

namespace IxvoNix.DTO.Requests
{
    public class OrderTypeRequest
    {
        public User User { get; set; }
        public List<Customer> Customers { get; set; }
        public List<Type> OrderTypes { get; set; }
    }
}
