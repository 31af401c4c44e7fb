/*
 * Edits an option as free text, with the option's choices listed below the entry.
 */
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Xamarin.Forms;

namespace Shared.Views.Options
{
    /// <summary>
    /// Free text, or a tapped choice copied into it.
    /// </summary>
    public class OptionListTextView : OptionBaseView
    {
        private Entry entry;

        public OptionListTextView(Item item, Option option, bool keepViewAliveOnDone, bool isTileVisible) : base(item, option, keepViewAliveOnDone, isTileVisible)
        {
            entry = new Entry { StyleId = "entryValue", Text = option.Value };
            // Tapping a choice overwrites whatever was typed. The value is then read from the
            // entry through Value rather than stored at once.
            Build(new StackLayout { Children = { entry, Rows(option.Options, (index, row) => entry.Text = option.Options[index]) } });
        }

        protected override string Value => entry.Text;
    }
}
