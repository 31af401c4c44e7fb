/*
 * Edits an option as one line of free text, starting from the stored value with the description as
 * the placeholder. The entry's text, null included, is the value.
 */
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Xamarin.Forms;

namespace Shared.Views.Options
{
    public class OptionTextView : OptionBaseView
    {
        private Entry entry;

        public OptionTextView(Item item, Option option, bool keepViewAliveOnDone, bool isTileVisible) : base(item, option, keepViewAliveOnDone, isTileVisible)
        {
            entry = new Entry { StyleId = "entryValue", Text = option.Value, Placeholder = option.Description };
            Build(entry);
        }

        protected override string Value => entry.Text;
    }
}
