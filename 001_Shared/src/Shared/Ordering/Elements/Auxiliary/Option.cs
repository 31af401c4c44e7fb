using Shared.Ordering.Auxiliary;

namespace Shared.Ordering.Elements.Auxiliary
{
    /// <summary>
    /// An option of an item and the value the rep gave it, with an instruction's fields: Type
    /// picks its editor, Description is its prompt (or a message's text), Options the choices of
    /// the list types and Url the document of a viewpdf. An option with an OptionParameter may
    /// override one of the item's prices.
    /// </summary>
    public class Option : Instruction
    {
        public OptionParameter OptionParameter { get; set; }
    }

    /// <summary>
    /// OverrideCost 0, 1 or 2 makes the option's value replace SRP1, SRP2 or SRP3.
    /// </summary>
    public class OptionParameter
    {
        public int OverrideCost { get; set; } = -1;
    }
}
