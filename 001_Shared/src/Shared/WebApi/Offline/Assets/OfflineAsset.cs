/*
 * Describes a single offline asset by its URL alone.
 */
namespace Shared.WebApi.Offline.Assets
    {
    public class OfflineAsset
        {
        public OfflineAsset()
            {
            }
        public string Url { get; set; }
        }
    }
