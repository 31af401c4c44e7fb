using System.Linq;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Containers;

namespace Shared.ViewModels.Creation
{
    /// <summary>
    /// One customer of the customer list, grouped by whether it has an open order.
    /// </summary>
    public class CustomerViewCellModel
    {
        public CustomerViewCellModel(Customer customer)
        {
            Customer = customer;
        }

        public Customer Customer { get; }
        public string Name => Customer.Name;
        public string Number => Customer.Number;

        public string ActiveOrderText => HeaderContainer.All.Any(x => !x.Deleted && !x.Sent && x.HasCustomerLike(Customer)) ? "OPEN ORDERS" : "CUSTOMERS";
    }
}
