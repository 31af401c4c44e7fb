// Stand-in for P42.Utils: the one extension the app calls (HasProperty), and the names it imports
// without using anything from them (P42.Utils.Constants, P42.Utils.ReflectionExtended).
using System.Linq;
using System.Reflection;

namespace P42.Utils
{
    public static class ObjectExtensions
    {
        // True when the object's type has a public property of that name.
        public static bool HasProperty(this object obj, string propertyName)
        {
            if (obj == null || string.IsNullOrEmpty(propertyName))
                return false;
            return obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Any(p => p.Name == propertyName);
        }
    }

    // Only imported (`using static` in ViewFilterPopup.2.xaml.cs).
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
