/*
 * Lets several options be picked: each row shows an [X] or [ ] mark, and a tap toggles that option
 * in the chosen list and redraws that row's text.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// Each choice toggled on a tap; the chosen ones are stored comma-separated.
    /// </summary>
    public class InstructionMultiValueView : InstructionBaseView
    {
        private List<string> chosen;

        public InstructionMultiValueView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone)
        {
            // Only stored parts that are still options are kept, so stale or empty parts from
            // Split drop out; e.g. "a,,z" with options a and b starts with only a.
            chosen = (instruction.Value ?? "").Split(',').Where(x => instruction.Options.Contains(x)).ToList();
            StackLayout rows = Rows(instruction.Options.Select(text).ToList(), (index, row) =>
            {
                string option = instruction.Options[index];
                if (!chosen.Remove(option))
                    chosen.Add(option);
                row.Text = text(option);
            });
            Build(rows);
        }

        private string text(string option)
        {
            return (chosen.Contains(option) ? "[X] " : "[ ] ") + option;
        }

        /// <summary>
        /// Joined in option order, not tap order, so tapping b then a stores "a,b".
        /// </summary>
        protected override string Value => string.Join(",", instruction.Options.Where(x => chosen.Contains(x)));
    }
}
