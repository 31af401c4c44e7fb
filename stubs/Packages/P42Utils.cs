// Stand-in for P42.Utils: only the names the app imports without using anything from them
// (P42.Utils, P42.Utils.Constants, P42.Utils.ReflectionExtended).
namespace P42.Utils
{
    // Only imported (`using static` in ViewFilterPopup.2.xaml.cs); it makes the namespace exist.
    public static class Constants
    {
    }
}

namespace P42.Utils.ReflectionExtended
{
    // Only imported (ItemBrowseView.2.xaml.cs); it makes the namespace exist.
    public static class ReflectionExtensions
    {
    }
}
