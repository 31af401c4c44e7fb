/*
 * Gives each of an option's choices its own quantity entry, filled in from the stored pairs, and
 * rebuilds the stored text from the entries that hold a positive number.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Xamarin.Forms;

namespace Shared.Views.Options
{
    /// <summary>
    /// A quantity for each choice; stored as "choice:quantity" pairs, comma separated, for the
    /// choices given a quantity above zero.
    /// </summary>
    public class OptionListQtyView : OptionBaseView
    {
        private List<Entry> entries = new List<Entry>();

        public OptionListQtyView(Item item, Option option, bool keepViewAliveOnDone, bool isTileVisible) : base(item, option, keepViewAliveOnDone, isTileVisible)
        {
            // Parses "A:2, B:1" into {A:"2", B:"1"}. Pieces without exactly one colon are dropped,
            // and a choice named twice makes ToDictionary throw.
            var stored = (option.Value ?? "").Split(',').Select(x => x.Split(':')).Where(x => x.Length == 2).ToDictionary(x => x[0].Trim(), x => x[1].Trim());
            StackLayout rows = new StackLayout();
            foreach (string choice in option.Options)
            {
                // A stored quantity is shown as its stored text, and a choice with no stored pair
                // gets an empty entry.
                Entry entry = new Entry { Placeholder = "QTY " + choice, Keyboard = Keyboard.Numeric, WidthRequest = 60, Text = stored.TryGetValue(choice, out string qty) ? qty : "" };
                entries.Add(entry);
                rows.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = choice, FontSize = 18, HorizontalOptions = LayoutOptions.FillAndExpand }, entry } });
            }
            Build(rows);
        }

        /// <summary>
        /// entries[i] lines up with option.Options[i] because the constructor built the entries in
        /// that order. Example: entries "2", "", "0.5" for A, B, C give "A:2, C:0.5", since empty,
        /// zero, negative or unparsable entries are left out.
        /// </summary>
        protected override string Value => string.Join(", ", option.Options.Select((choice, i) =>
            double.TryParse(entries[i].Text, NumberStyles.Any, CultureInfo.InvariantCulture, out double qty) && qty > 0 ? choice + ":" + qty.ToString(CultureInfo.InvariantCulture) : null).Where(x => x != null));
    }
}
