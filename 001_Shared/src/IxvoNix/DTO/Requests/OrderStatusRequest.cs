/*
 * Plain data holder with a User, a single OrderKey, and order types taken from the legacy
 * OrderType class.
 */
using Shared.Setup.Config;
using System.Collections.Generic;
using Shared.Legacy.Objects;

namespace IxvoNix.DTO.Requests
{
    public class OrderStatusRequest
    {
        public User User { get; set; }
        public List<OrderType> Types { get; set; }
        public string OrderKey { get; set; }
    }
}
