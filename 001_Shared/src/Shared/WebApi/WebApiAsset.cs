using System;
using System.Net.Http;
using System.Threading.Tasks;
using Shared.Data;
using Shared.WebApi.Base;

namespace Shared.WebApi
{
    /// <summary>
    /// Asks the server of an asset's url for the file's time and size without downloading it.
    /// </summary>
    public class WebApiAsset : WebApiClient
    {
        public WebApiAsset() : base(30000, -1)
        {
        }

        /// <summary>
        /// Null when the server cannot be reached or has no such file.
        /// </summary>
        public async Task<AssetDetails> GetAssetInfo(string assetUrl)
        {
            try
            {
                using (var response = await client.SendAsync(new HttpRequestMessage(HttpMethod.Head, assetUrl)))
                {
                    if (!response.IsSuccessStatusCode)
                        return null;
                    return new AssetDetails
                    {
                        Url = assetUrl,
                        LastModified = response.Content.Headers.LastModified?.UtcDateTime ?? DateTime.MinValue,
                        Size = response.Content.Headers.ContentLength ?? 0
                    };
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
