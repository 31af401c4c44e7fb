// Stand-in for P42.Utils: only the names the app imports without using anything from them
// (P42.Utils, P42.Utils.Constants).
namespace P42.Utils
{
    // Only imported (`using static` in ViewFilterPopup.Layout.cs); it makes the namespace exist.
    public static class Constants
    {
    }
}
