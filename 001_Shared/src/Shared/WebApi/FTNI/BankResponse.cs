/*
 * Holds the bank accounts returned in a lookup's Results list.
 */
using System.Collections.Generic;

namespace Shared.WebApi.FTNI
{
    public class BankResponse
    {
        public List<Account> Results { get; set; }
    }
}
