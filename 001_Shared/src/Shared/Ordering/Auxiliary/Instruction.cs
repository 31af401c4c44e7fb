using System.Collections.Generic;

namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// An order instruction (meta field) that the rep fills in. Type picks its editor;
    /// Description is its prompt (or a message's text), Options the choices of the list types and
    /// Url the document of a viewpdf.
    /// </summary>
    public class Instruction
    {
        public string Key { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
        public List<string> Options { get; set; } = new List<string>();
        public string Url { get; set; }
        public bool Required { get; set; }
        public bool Alert { get; set; }
    }
}
