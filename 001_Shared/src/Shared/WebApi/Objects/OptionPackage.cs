using Shared.Ordering.Elements.Auxiliary;

namespace Shared.WebApi.Objects
{
    /// <summary>
    /// An item option as it is sent to the service.
    /// </summary>
    public class OptionPackage : OrderInstructionPackage
    {
        public OptionPackage()
        {
        }

        public OptionPackage(Option option) : base(option)
        {
        }
    }
}
