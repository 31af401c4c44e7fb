/*
 * Downloads each configured asset whose server-side details differ from its stored record, while a
 * loading page shows progress. For every asset in settings.Configuration.Assets it asks
 * WebApiAsset for the current details and compares them with AssetLibrary. On a difference it
 * replaces the local file through IDownloader and rewrites the library entry. Settings are saved
 * once after the loop, so the updated asset file names persist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Shared.Data;
using Shared.ServiceInterfaces;
using Shared.Setup;
using Shared.Setup.Config.Properties;
using Shared.WebApi;

using Xamarin.Forms;
using static Shared.General.LoadingPage;

namespace Shared.Helpers.Assets
{
    public class AssetHelper
    {
        Settings settings;

        public AssetHelper(Settings settings)
        {
            this.settings = settings;
        }

        public async Task Download()
        {
            IFileSystem fileSystem = DependencyService.Get<IFileSystem>();
            WebApiAsset api = new WebApiAsset();                 

            // With no configured assets, nothing is shown, downloaded or saved.
            if (settings.Configuration.Assets.Count > 0)
            {
                await Show("retrieving assets...");

                await Task.Delay(1000);

                int count = 0;
                foreach(Asset asset in settings.Configuration.Assets)
                {
                    count++;
                    String url = asset.Value;
                    String fileName = Path.GetFileName(url);

                    SetText("retrieving assets...\r\n" + count.ToString() + " of " + settings.Configuration.Assets.Count.ToString() + "\r\n" + fileName);

                    AssetDetails details = await api.GetAssetInfo(url);
                    AssetDetails stored = AssetLibrary.Get(url);

                    // A null reply from the server skips the asset and leaves its file and library
                    // record untouched.
                    if (details != null && !details.IsEqual(stored))
                    {
                        details.Url = url;

                        String file = fileSystem.Path + "/" + fileName;
                        // Only the bare file name is kept on the asset, not the full path built
                        // above.
                        asset.FileName = fileName;

                        if (fileSystem.FileExists(file))
                        {
                            fileSystem.Delete(file);
                        }

                        // If the download throws, the library update is skipped and the old record
                        // stays. The loop then moves on to the next asset.
                        try
                        {
                            await Task.Delay(50);

                            DependencyService.Get<IDownloader>().Download(url, file);
                            AssetLibrary.Remove(url);
                            AssetLibrary.Set(details.Url, details.LastModified, details.Size);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                settings.Save();

                await Hide();
            }
        }
    }
}
