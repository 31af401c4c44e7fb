/*
 * Sends JSON requests over one HttpClient per instance and turns the replies back into objects.
 * Get returns the reply text as it arrives, while PostBackup, Post and PostWithFile serialize the
 * argument with the shared JSON serializer, post it and deserialize the reply into T. Each method
 * tries up to maximumAttempts times when sending or reading throws, and a reply with any HTTP
 * status counts as an answer. Post and PostWithFile catch every failure and report it through
 * PostResult.Successful, whereas PostBackup and Get let the last attempt's exception reach the
 * caller. The url property gives derived classes a base address: the brand's service URL when set,
 * otherwise productionUrl.
 */
using System;
using Shared.Data;
using Xamarin.Forms;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Shared.ServiceInterfaces;
using Shared.Serializers;

namespace Shared.WebApi.Base
{
    public class WebApiClient
    {
        double minutesToCacheResults = -1;
        protected int maximumAttempts = 3;
        /// <summary>
        /// Every call made through this instance shares this one client, which bypasses any system
        /// proxy.
        /// </summary>
        protected HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
        protected string productionUrl = "https://api.supplier-service.example/api";

        /// <summary>
        /// Returns App.Brand.ServiceURL when it is non-empty; every other path, including one where
        /// a supplier ServiceUrl is set, ends at productionUrl.
        /// </summary>
        protected string url
        {
            get
            {
                var appUrl = App.Brand.ServiceURL;
                if (!String.IsNullOrEmpty(appUrl))
                    return appUrl;
                else
                {
                    if (Shared.Legacy.Data.Settings.Current == null)
                        return productionUrl;
                    var mainUrl = Shared.Legacy.Data.Settings.Current.Supplier?.ServiceUrl ?? "";
                    if (String.IsNullOrEmpty(mainUrl))
                        return productionUrl;
                    return productionUrl; // the production url is used in all cases until all is set up
                }
            }
        }

        /// <summary>
        /// The timeout is set here, before any request, because HttpClient refuses changes to
        /// Timeout once it has sent one. For example, (5000, 10) gives each attempt a five-second
        /// limit.
        /// </summary>
        public WebApiClient(double timeoutMillis, double cacheResultsMinutes)
        {
            this.minutesToCacheResults = cacheResultsMinutes;
            client.Timeout = TimeSpan.FromMilliseconds(timeoutMillis);
        }


        /// <summary>
        /// Every post method builds its request body through this, so the shared serializer's
        /// settings decide the format on the wire.
        /// </summary>
        protected string contentToJSON(Object obj)
        {
            return JSON.Serialize(obj);
        }

        protected async Task<T> PostBackup<T>(string route, Object obj) where T : new()
        {
            string stringContent = contentToJSON(obj);

            int retries = maximumAttempts;
            int attempt = 0;

            bool successful = false;
            string responseJson = "";
            // At most three attempts: attempt goes 0→1, 1→2, 2→3, and the fourth check, 3 < 3,
            // fails. Only an exception leads to another attempt, and the third one's reaches the
            // caller. A reply with any HTTP status ends the loop as successful.
            while (!successful && (attempt++ < retries))
            {
                try
                {
                    // Each attempt sends new content, since a sent one may have been disposed.
                    var content = new StringContent(stringContent, Encoding.UTF8,
                      "application/json");
                    var response = await client.PostAsync(route, content);

                    responseJson = await response.Content.ReadAsStringAsync();
                    successful = true;
                    break;
                }
                catch (Exception e) when (attempt < retries)
                {
                    var m = e.Message;
                }
            }

            // After the loop, responseJson holds the body of the one reply that arrived, whatever
            // its status.
            return Shared.Serializers.JSON.Deserialize<T>(responseJson);
        }

        protected async Task<string> Get(string route)

        {
            int retries = maximumAttempts;
            int attempt = 0;

            bool successful = false;
            string responseJson = "";
            // Same three-attempt rule as PostBackup: when every attempt throws, the third one's
            // exception reaches the caller.
            while (!successful && (attempt++ < retries))
            {
                try
                {
                    var response = await client.GetAsync(route);

                    responseJson = await response.Content.ReadAsStringAsync();
                    successful = true;
                    break;
                }
                catch (Exception e) when (attempt < retries)
                {
                    var m = e.Message;
                }
            }

            // The text is returned without parsing, and an error status still yields its body.
            return responseJson;
        }

        protected async Task<PostResult<T>> Post<T>(string route, Object obj) where T : new()
        {
            PostResult<T> postResult = new PostResult<T>();
            string stringContent = contentToJSON(obj);

            int retries = maximumAttempts;
            int attempt = 0;

            bool successful = false;
            string responseJson = "";
            // Unlike PostBackup, the catch below has no filter, so a third failure is caught as
            // well; the loop then ends with successful still false and responseJson still empty.
            while (!successful && (attempt++ < retries))
            {
                try
                {
                    var content = new StringContent(stringContent, Encoding.UTF8,
                    "application/json");
                    var response = await client.PostAsync(route, content);

                    responseJson = await response.Content.ReadAsStringAsync();
                    successful = true;
                    break;
                }
                catch (Exception e)
                {
                    var m = e.Message;
                }
            }

            postResult.Value = Shared.Serializers.JSON.Deserialize<T>(responseJson);
            // True only means that a reply body was read, so an error status from the server still
            // sets it.
            postResult.Successful = successful;
            return postResult;
        }

        protected async Task<PostResult<T>> PostWithFile<T>(string route, Object obj, string fileToInclude) where T : new()
        {
            PostResult<T> postResult = new PostResult<T>();
            string stringContent = contentToJSON(obj);

            // The file is read in full before the retry loop, so every attempt sends the same
            // bytes, and a missing file throws here, outside the retries.
            byte[] bytes = System.IO.File.ReadAllBytes(fileToInclude);
            var ifs = DependencyService.Get<IFileSystem>();
            var stream = ifs.GetStream(fileToInclude);
            stream.Read(bytes, 0, (int)stream.Length);
            stream.Dispose();

            int retries = maximumAttempts;
            int attempt = 0;

            bool successful = false;
            string responseJson = "";
            while (!successful && (attempt++ < retries))
            {
                try
                {
                    // Each attempt builds a new multipart body, with the JSON part first and then
                    // the file bytes as a part named "file".
                    var content = new MultipartFormDataContent();

                    content.Add(new StringContent(stringContent, Encoding.UTF8, "application/json"));

                    ByteArrayContent byteArrayContent = new ByteArrayContent(bytes);
                    content.Add(byteArrayContent, "file", "filename.ext");
                    var response = await client.PostAsync(route, content);

                    responseJson = await response.Content.ReadAsStringAsync();
                    successful = true;
                    break;
                }
                catch (Exception e)
                {
                    var m = e.Message;
                }
            }

            postResult.Value = Shared.Serializers.JSON.Deserialize<T>(responseJson);
            postResult.Successful = successful;
            return postResult;
        }

        /// <summary>
        /// Pairs the deserialized reply with whether any attempt got a reply; its new() constraint
        /// matches the one on Post and PostWithFile.
        /// </summary>
        public class PostResult<T> where T : new()
        {
            public T Value;
            public bool Successful;
        }

    }

}
