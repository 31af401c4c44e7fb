using Shared.Ordering.Elements.Auxiliary;

namespace Shared.WebApi.Objects
{
    /// <summary>
    /// An item option as it is sent to the service.
    /// </summary>
    public class OptionPackage
    {
        public OptionPackage()
        {
        }

        public OptionPackage(Option option)
        {
            Key = option.Key;
            Type = option.Type;
            Value = option.Value;
        }

        public string Key { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
    }
}
