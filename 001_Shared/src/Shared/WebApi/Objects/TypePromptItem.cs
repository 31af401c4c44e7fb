using Shared.Ordering.Auxiliary;

namespace Shared.WebApi.Objects
{
    /// <summary>
    /// One order type the type prompt offers, as the service sends it.
    /// </summary>
    public class TypePromptItem
    {
        public Type Type { get; set; }
    }
}
