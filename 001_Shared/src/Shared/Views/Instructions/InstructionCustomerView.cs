using System.Linq;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// One of the header's customers; the tapped one's number is stored.
    /// </summary>
    public class InstructionCustomerView : InstructionBaseView
    {
        public InstructionCustomerView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone)
        {
            Build(Rows(header.Customers.Select(x => x.Name + " (" + x.Number + ")").ToList(), (index, row) => Done(header.Customers[index].Number)), null);
        }
    }
}
