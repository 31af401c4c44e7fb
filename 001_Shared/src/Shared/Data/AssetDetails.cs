using System;

namespace Shared.Data
{
    /// <summary>
    /// A downloaded file's url with the time and size the server gave for it.
    /// </summary>
    public class AssetDetails
    {
        public string Url { get; set; }
        public DateTime LastModified { get; set; }
        public long Size { get; set; }

        /// <summary>
        /// Same time and size; false against no entry.
        /// </summary>
        public bool IsEqual(AssetDetails other)
        {
            return other != null && other.LastModified == LastModified && other.Size == Size;
        }
    }
}
