using Xamarin.Forms;

namespace Shared.Resources
{
    /// <summary>
    /// Typed access to the app's resource dictionary. A missing key or a value of another type
    /// gives default(T).
    /// </summary>
    public static class ResourceContainer
    {
        private static ResourceDictionary resources;

        public static void Init(ResourceDictionary dictionary)
        {
            resources = dictionary;
        }

        public static T Get<T>(string key)
        {
            if (resources != null && resources.TryGetValue(key, out object value) && value is T)
                return (T)value;

            return default(T);
        }

        public static void Set(string key, object value)
        {
            resources[key] = value;
        }
    }
}
