using Shared.Ordering.Auxiliary;

namespace Shared.WebApi.Objects
{
    /// <summary>
    /// A header's instruction (meta field) and the value the rep gave it, as sent to the service.
    /// </summary>
    public class OrderInstructionPackage
    {
        public OrderInstructionPackage()
        {
        }

        public OrderInstructionPackage(Instruction instruction)
        {
            Key = instruction.Key;
            Type = instruction.Type;
            Value = instruction.Value;
        }

        public string Key { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
    }
}
