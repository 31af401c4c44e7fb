/*
 * Gathers the customers, types, parameters and other setup of a new header, then Build turns them
 * into either an Order or an AR. For an order, the whole architect is handed to the Order
 * constructor. For an AR, only the temporary flag, the user's device ID and the customer, type and
 * parameter lists are copied, so totals, startups, shortcuts, dashboard items, filters and sorts
 * are not carried over.
 */
using System.Collections.Generic;
using Shared.Dashboard;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Enums;
using Shared.Ordering.Headers.Base;
using Shared.Setup.Config;
using Shared.WebApi.Objects;
using Type = Shared.Ordering.Auxiliary.Type;

namespace Shared.Ordering.Headers.Architects
{
    /// <summary>
    /// Collects what a new header is made of while it is being created.
    /// </summary>
    public class HeaderArchitect
    {
        public bool Temporary { get; set; }
        public List<Customer> Customers { get; set; } = new List<Customer>();
        public List<Type> Types { get; set; } = new List<Type>();
        public List<Parameter> Parameters { get; set; } = new List<Parameter>();
        public List<Total> Totals { get; set; } = new List<Total>();
        public List<Startup> Startups { get; set; } = new List<Startup>();
        public List<Shortcut> Shortcuts { get; set; } = new List<Shortcut>();
        public List<DashboardItem> DashboardItems { get; set; } = new List<DashboardItem>();
        public ItemBrowseFilters Filters { get; set; } = new ItemBrowseFilters();
        public ItemBrowseSorts Sorts { get; set; } = new ItemBrowseSorts();

        /// <summary>
        /// An AR record when the parameters' TypeOfHeader says AR, else an order.
        /// </summary>
        public Header Build(User user)
        {
            if (new ParameterReader(Parameters).TypeOfHeader != TypeOfHeader.AR)
                return new Order(user, this);

            // Temporary is copied so that AR.Writer.Save skips writing a temporary AR.
            var ar = new AR { Temporary = Temporary, DeviceId = user.DeviceId };
            ar.Customers.AddRange(Customers);
            ar.Types.AddRange(Types);
            ar.Parameters.AddRange(Parameters);
            return ar;
        }
    }
}
