/*
 * Client for one backend's web API: each public method joins a path to the base URL given to the
 * constructor, sends one JSON request over its own short-lived HttpClient and turns the JSON reply
 * into a response object. Session posts the stored username and password with the device id.
 * Validate, Customer, Invoice and Bank send a GET with a token string in the URL path, and Invoice
 * and Bank also put a customer id in the query. PayExisting fills in the payment amount of each
 * invoice, totals them and posts the payment. Nothing is shared between calls except the three
 * strings set at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Shared.ServiceInterfaces;
using Shared.WebApi.Base;

using Shared.WebApi.Objects;
using Shared.Serializers;

using Xamarin.Forms;

namespace Shared.WebApi.FTNI
{
	public class WebApiFTNI : WebApiClient
	{
        /// <summary>
        /// Static, so one value serves every instance; 30000 ms is 30 seconds, handed to the base
        /// class together with 60.0.
        /// </summary>
        private static double timeoutMillis = 30000;

        /// <summary>
        /// The base URL is joined to paths that begin with "/", so it should not end with a slash
        /// or the request gets a double slash.
        /// </summary>
        string apiBaseURL = "";
        string username = "";
        string password = "";

        /// <summary>
        /// Stores the three values that every later request reads; none of the methods can change
        /// them afterwards.
        /// </summary>
        public WebApiFTNI(string url, string user, string pass) : base(timeoutMillis, 60.0)
        {
            apiBaseURL = url;
            username = user;
            password = pass;
        }


        /// <summary>
        /// Use this to check the server for existence with the current URL setting.
        /// </summary>
        public async Task<bool> Ping()
        {
            // Stays false on every path except a success status with a non-empty body; what the
            // body contains is not checked.
            bool success = false;

            try
            {
                var baseAddress = apiBaseURL + "/Server/api/Ping";

                // A new client per call, disposed when the using block ends. It keeps HttpClient's
                // default timeout, because timeoutMillis is not applied to it.
                using (var httpClient = new HttpClient())
                {
                    // On a fresh client the Accept list starts empty, so Clear changes nothing
                    // here and the request asks only for application/json.
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var response = await httpClient.GetAsync(baseAddress);

                    if (response.IsSuccessStatusCode)
                    {
                        var dataContent = await response.Content.ReadAsStringAsync();

                        // A success status with an empty body still counts as a failed ping.
                        if (string.IsNullOrEmpty(dataContent) == false)
                        {
                            success = true;
                        }
                    }
                    else
                    {
                        // Caught below like every other failure, so a non-success status ends as
                        // the default return value and never reaches the caller. The same holds in
                        // each method below except PayExisting, which returns the reason.
                        throw (new Exception(String.Format("Failed to call the service. Status code: {0}", response.StatusCode)));

                    }
                }
            }
            catch (System.Net.WebException)
            {
                // TimeOut
            }
            catch (Exception)
            {
            }

            return success;
        }


        /// <summary>
        /// Create session required by backend, which validates username and password,
        /// and creates, saves session and returns token.
        /// </summary>
        public async Task<SessionResponse> Session()
        {
            SessionResponse sessionResponse = null;

            try
            {
                // Resolves the platform's IDevice implementation. If the lookup or the DeviceId
                // read throws, the catch below turns the call into a null result.
                var deviceId = DependencyService.Get<IDevice>().DeviceId;

                var baseAddress = apiBaseURL + "/Authentication/api/Session";

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // The credentials come from the constructor and travel in the JSON body, never
                    // in the URL.
                    var sessionRequest = new SessionRequest { Username = this.username, Password = this.password, DeviceId = deviceId };

                    var postContent = new StringContent(JSON.Serialize(sessionRequest), Encoding.UTF8, "application/json");

                    var response = await httpClient.PostAsync(baseAddress, postContent);

                    if (response.IsSuccessStatusCode)
                    {
                        var dataContent = await response.Content.ReadAsStringAsync();

                        // Deserialize into object
                        sessionResponse = JSON.Deserialize<SessionResponse>(dataContent);
                    }
                    else
                    {

                        // For example, a 401 reply builds the message "Failed to call the service.
                        // Status code: Unauthorized", which the catch then discards.
                        throw (new Exception(String.Format("Failed to call the service. Status code: {0}", response.StatusCode)));

                    }
                }
            }
            catch (System.Net.WebException)
            {
                // TimeOut
            }
            catch (Exception)
            {
            }

            // Null means any failure (network, status, or deserialization), so callers must
            // null-check before reading the token.
            return sessionResponse;
        }


        /// <summary>
        /// Validates authentication token, returns true for success
        /// </summary>
        public async Task<ValidateResponse> Validate(string token)
        {
            ValidateResponse validateResponse = null;

            try
            {
                var deviceId = DependencyService.Get<IDevice>().DeviceId;

                // The token is concatenated without URL escaping, so it must not contain
                // characters such as "/" or "?" that would change the path or start a query.
                var baseAddress = apiBaseURL + "/Authentication/api/Validation/" + token;

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var response = await httpClient.GetAsync(baseAddress);

                    if (response.IsSuccessStatusCode)
                    {
                        var dataContent = await response.Content.ReadAsStringAsync();

                        // Deserialize into object
                        validateResponse = JSON.Deserialize<ValidateResponse>(dataContent);
                    }
                    else
                    {
                        throw (new Exception(String.Format("Failed to call the service. Status code: {0}", response.StatusCode)));

                    }
                }
            }
            catch (System.Net.WebException)
            {
                // TimeOut
            }
            catch (Exception)
            {
            }

            // Null on any failure, the same as Session; a non-null object only means the server
            // answered and the reply parsed.
            return validateResponse;
        }

        public async Task<CustomerResponse> Customer(string token)
        {
            CustomerResponse customerResponse = null;

            try
            {
                var deviceId = DependencyService.Get<IDevice>().DeviceId;

                // Same unescaped-token rule as Validate; only the path segment differs.
                var baseAddress = apiBaseURL + "/Data/api/Customer/" + token;

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var response = await httpClient.GetAsync(baseAddress);

                    if (response.IsSuccessStatusCode)
                    {
                        var dataContent = await response.Content.ReadAsStringAsync();

                        // Deserialize into object
                        customerResponse = JSON.Deserialize<CustomerResponse>(dataContent);
                    }
                    else
                    {
                        throw (new Exception(String.Format("Failed to call the service. Status code: {0}", response.StatusCode)));

                    }
                }
            }
            catch (System.Net.WebException)
            {
                // TimeOut
            }
            catch (Exception)
            {
            }

            return customerResponse;
        }

        public async Task<InvoiceResponse> Invoice(string token, long ePayCustomerId)
        {
            InvoiceResponse invoiceResponse = null;

            try
            {
                var deviceId = DependencyService.Get<IDevice>().DeviceId;

                // For token "abc" and id 42 the path ends
                // "/Data/api/Invoice/abc?epayCustomerId=42"; a long has no group separators, so
                // the query value is plain digits.
                var baseAddress = apiBaseURL + "/Data/api/Invoice/" + token + "?epayCustomerId=" + ePayCustomerId;

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var response = await httpClient.GetAsync(baseAddress);

                    if (response.IsSuccessStatusCode)
                    {
                        var dataContent = await response.Content.ReadAsStringAsync();

                        // Deserialize into object
                        invoiceResponse = JSON.Deserialize<InvoiceResponse>(dataContent);
                    }
                    else
                    {
                        throw (new Exception(String.Format("Failed to call the service. Status code: {0}", response.StatusCode)));

                    }
                }
            }
            catch (System.Net.WebException)
            {
                // TimeOut
            }
            catch (Exception)
            {
            }

            return invoiceResponse;
        }

        public async Task<BankResponse> Bank(string token, long ePayCustomerId)
        {
            BankResponse bankResponse = null;

            try
            {
                var deviceId = DependencyService.Get<IDevice>().DeviceId;

                // Built the same way as the Invoice URL, differing only in the path segment.
                var baseAddress = apiBaseURL + "/Data/api/Bank/" + token + "?epayCustomerId=" + ePayCustomerId;

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var response = await httpClient.GetAsync(baseAddress);

                    if (response.IsSuccessStatusCode)
                    {
                        var dataContent = await response.Content.ReadAsStringAsync();

                        // Deserialize into object
                        bankResponse = JSON.Deserialize<BankResponse>(dataContent);
                    }
                    else
                    {
                        throw (new Exception(String.Format("Failed to call the service. Status code: {0}", response.StatusCode)));

                    }
                }
            }
            catch (System.Net.WebException)
            {
                // TimeOut
            }
            catch (Exception)
            {
            }

            return bankResponse;
        }

        public async Task<PayExistingResponse> PayExisting(string token, long ePayCustomerId, Account account, List<Invoice> invoices)
        {
            // Replaced by the deserialized reply on success, or by an object carrying only a
            // Message on failure.
            PayExistingResponse paymentResponse = null;

            try
            {
                var deviceId = DependencyService.Get<IDevice>().DeviceId;

                var baseAddress = apiBaseURL + "/Mobile/api/Existing/" + token;

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // A null invoices list throws here, and the response tells why.
                    foreach (var invoice in invoices)
                    {
                        // This writes into the caller's own Invoice objects, so every selected
                        // invoice is paid in full, and the change stays even if the request later
                        // fails.
                        invoice.PaymentAmount = invoice.OpenAmount;
                    }
                    // Convert.ToInt64 throws on a non-numeric EPayBankId, which is reported the same way.
                    // PayDate is the device's local time.
                    var request = new PayExistingRequest
                    {
                        EPayCustomerId = ePayCustomerId,
                        EPayBankId = Convert.ToInt64(account.EPayBankId),
                        PayDate = DateTime.Now,

                        SelectedInvoices = invoices
                    };

                    // For example, open amounts 10.00 and 5.50 give Amount 15.50; an empty list
                    // gives 0 and is still posted.
                    request.Amount = request.SelectedInvoices.Sum(x => x.PaymentAmount);

                    var postContent = new StringContent(JSON.Serialize(request), Encoding.UTF8, "application/json");

                    // The POST goes out only after the amounts are set and totalled, so the body
                    // carries both the per-invoice amounts and their sum.
                    var response = await httpClient.PostAsync(baseAddress, postContent);

                    if (response.IsSuccessStatusCode)
                    {
                        var dataContent = await response.Content.ReadAsStringAsync();

                        // Deserialize into object
                        paymentResponse = JSON.Deserialize<PayExistingResponse>(dataContent);

                    }
                    else
                    {
                        // Unlike the other methods, this status message reaches the caller through
                        // the Message set in the catch below.
                        throw (new Exception(String.Format("Failed to call the service. Status code: {0}", response.StatusCode)));

                    }
                }
            }
            catch (System.Net.WebException e)
            {
                // TimeOut
                paymentResponse = new PayExistingResponse { Message = e.Message };
            }
            catch (Exception e)
            {
                // Covers the status failure thrown above as well as serialization, conversion, and
                // null-reference errors.
                paymentResponse = new PayExistingResponse { Message = e.Message };
            }

            // A failure, even after the server has received the request, gives a response with no
            // status flag whose Message tells why, so the caller can say what went wrong.
            return paymentResponse;
        }
    }
}
