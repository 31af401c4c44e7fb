using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Shared.Permissions
{
    /// <summary>
    /// Asks for the camera and storage permissions the app needs before activation. Where the
    /// platform has no permission model, there is nothing to ask.
    /// </summary>
    public class PermissionHandler
    {
        public async Task CheckAndPrompt()
        {
            try
            {
                await request<Xamarin.Essentials.Permissions.Camera>();
                await request<Xamarin.Essentials.Permissions.StorageWrite>();
            }
            catch (NotImplementedInReferenceAssemblyException)
            {
            }
        }

        private static async Task request<T>() where T : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            if (await Xamarin.Essentials.Permissions.CheckStatusAsync<T>() != PermissionStatus.Granted)
            {
                await Xamarin.Essentials.Permissions.RequestAsync<T>();
            }
        }
    }
}
