using System.Collections.Generic;
using IxvoNix.DTO.Responses.Base;
using Shared.WebApi.Offline.Assets;

namespace IxvoNix.DTO.Responses
{
    /// <summary>
    /// The sets of offline files to download: the database and the procedures of each call.
    /// </summary>
    public class OfflineAssetResponse : Response
    {
        public List<OfflineAssetSet> Sets { get; set; } = new List<OfflineAssetSet>();
    }
}
