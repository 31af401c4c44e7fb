/*
 * Plain data holder carrying a User, customers and order types, plus an earlier CheckInFilter in
 * Previous. Every property starts null.
 */
using System;
using System.Collections.Generic;
using Shared.Ordering.Auxiliary;
using Shared.Setup.Config;
using Shared.Ordering.Filters;
using Type = Shared.Ordering.Auxiliary.Type;

namespace IxvoNix.DTO.Requests
{
    public class CheckInFilterRequest
    {
        public User User { get; set; }
        public List<Customer> Customers { get; set; }
        public List<Type> OrderTypes { get; set; }
        public CheckInFilter Previous { get; set; }
    }
}
