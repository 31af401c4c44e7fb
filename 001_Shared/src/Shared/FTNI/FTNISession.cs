/*
 * Holds one process-wide FTNI session. Validate creates it from the first credentials it receives,
 * checks any stored token against the API and clears the token if it is no longer active, asks for
 * a new token when none is left, and then picks the customer whose CustomerId matches. Later calls
 * keep the first session's User, Pass and Url, but the API client is built from the arguments of
 * each call. Reset drops the session, so the next Validate starts over.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Shared.WebApi.FTNI;

namespace Shared.FTNI
{
    public class FTNISession
    {
        public static FTNISession Current;

        public static async void Reset()
        {
            Current = null;
        }

        public static async Task Validate(string user, string pass, string url, string customerId)
        {
            if (Current == null) Current = new FTNISession { User = user, Pass = pass, Url = url };

            var api = new WebApiFTNI(url, user, pass);

            if (!String.IsNullOrEmpty(Current.Token))
            {
                var vresult = await api.Validate(Current.Token);

                // A null or inactive result clears the token, so the block below requests a new
                // session.
                if (vresult == null || !vresult.IsActive)
                {
                    Current.Token = "";
                }
            }

            if (String.IsNullOrEmpty(Current.Token))
            {
                var sresult = await api.Session();

                if (sresult != null)
                {
                    Current.Token = sresult.EncryptedToken;
                }
            }

            // The customer is looked up only while none is stored. If no customer matches, the
            // value stays null and the lookup is tried again on the next Validate.
            if (Current.EPayCustomer == null)
            {
                var cresult = await api.Customer(Current.Token);

                if (cresult != null)
                {
                    Current.EPayCustomer = cresult.Results.FirstOrDefault(x => x.CustomerId == customerId);
                }
            }
        }

        public string User { get; set; }
        public string Pass { get; set; }
        public string Url { get; set; }
        public EPayCustomer EPayCustomer { get; set; }
        public string Token { get; set; }
    }
}
