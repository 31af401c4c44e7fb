/*
 * Holds the payment-service customers returned in a lookup's Results list.
 */
using System.Collections.Generic;

namespace Shared.WebApi.FTNI
{
    public class CustomerResponse
    {
        public List<EPayCustomer> Results { get; set; }
    }
}
