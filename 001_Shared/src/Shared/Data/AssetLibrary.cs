/*
 * Keeps a saved list of asset URLs, each with a last-modified time and size, in a file named
 * assetlibrary.xml in the folder given by the platform's IFileSystem service. The list is loaded
 * into one shared instance the first time any public method runs, because each of them calls
 * prepare first. Set, Remove and Reset change that instance in memory and then write the whole
 * collection back through Serializer. Get only reads from memory.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

using Shared.ServiceInterfaces;
using Shared.WebApi;
using Shared.FileSystem;

namespace Shared.Data
{
    public class AssetLibrary
    {
        /// <summary>
        /// Shared instance. It stays null until prepare either loads it from the file or creates an
        /// empty one.
        /// </summary>
        private static AssetLibrary assets;
        public List<AssetDetails> Collection = new List<AssetDetails>();

        public static void Set(string url, DateTime lastModified, long size)
        {
            prepare();

            // Get compares URLs by exact string equality and returns the first match, so Set
            // updates that entry in place and adds no duplicate.
            AssetDetails asset = Get(url);

            if (asset == null)
            {
                asset = new AssetDetails
                {
                    Url = url,
                    LastModified = lastModified,
                    Size = size
                };

                assets.Collection.Add(asset);
            }
            else
            {
                asset.LastModified = lastModified;
                asset.Size = size;
            }

            save(assets);
        }

        public static void Remove(string url)
        {
            prepare();

            AssetDetails asset = Get(url);

            if (asset != null)
            {
                assets.Collection.Remove(asset);
            }

            // The file is written again even when no entry matched the URL.
            save(assets);
        }

        public static AssetDetails Get(string url)
        {
            prepare();

            return assets.Collection.FirstOrDefault(x => x.Url == url);
        }

        public static void Reset()
        {
            prepare();

            assets.Collection.Clear();

            save(assets);
        }

        private static void prepare()
        {
            if (assets == null)
            {
                // If Load returns null, for example when nothing has been saved yet, the code
                // below falls back to an empty library.
                assets = new Serializer().Load();

                if (assets == null)
                {
                    assets = new AssetLibrary();
                }
            }
        }

        private static void save(AssetLibrary assets)
        {
            new Serializer().Save(assets);
        }

        public class Serializer : FileSerializer<AssetLibrary>
        {
            protected override string Path
            {
                // The folder is looked up through DependencyService each time the path is read.
                get { return DependencyService.Get<IFileSystem>().Path + "/assetlibrary.xml"; }
            }
        }
    }
}
