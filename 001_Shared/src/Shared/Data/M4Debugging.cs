/*
 * Static helpers over one text file, m4debug.txt in the app's file-system folder: test whether it
 * exists, read all of it, append one line, or delete it. Each call resolves IFileSystem and
 * rebuilds the path, so no state is kept between calls.
 */
using Xamarin.Forms;

using Shared.ServiceInterfaces;

namespace Shared.Data
{
    public class M4Debugging
    {
        public static bool Exists()
        {
            string path = DependencyService.Get<IFileSystem>().Path + "/m4debug.txt";
            return DependencyService.Get<IFileSystem>().FileExists(path);
        }

        public static string Read()
        {
            string path = DependencyService.Get<IFileSystem>().Path + "/m4debug.txt";
            return DependencyService.Get<IFileSystem>().ReadAllText(path);
        }

        public static void Log(string text)
        {
            string path = DependencyService.Get<IFileSystem>().Path + "/m4debug.txt";
            DependencyService.Get<IFileSystem>().AppendLine(path, text);
        }

        public static void Delete()
        {
            string path = DependencyService.Get<IFileSystem>().Path + "/m4debug.txt";
            DependencyService.Get<IFileSystem>().Delete(path);
        }
    }
}
