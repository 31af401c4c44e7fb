// Stand-in for FFImageLoading's CachedImage (FFImageLoading.Forms): the app only imports the
// namespace (usings and an xmlns), so this is a plain Image that makes the namespace exist.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
    }
}
