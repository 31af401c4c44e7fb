namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// An order instruction (meta field) that the rep fills in. Type picks its editor.
    /// </summary>
    public class Instruction
    {
        public string Key { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
        public bool Required { get; set; }
        public bool Alert { get; set; }
    }
}
