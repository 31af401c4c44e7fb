/*
 * Edits a date option with a date picker, reading and writing the stored text in one fixed,
 * culture-free format.
 */
using System;
using System.Globalization;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Xamarin.Forms;

namespace Shared.Views.Options
{
    /// <summary>
    /// The date is kept as MM/dd/yyyy; it starts at the stored date, else today.
    /// </summary>
    public class OptionDateView : OptionBaseView
    {
        private DatePicker picker;

        public OptionDateView(Item item, Option option, bool keepViewAliveOnDone, bool isTileVisible) : base(item, option, keepViewAliveOnDone, isTileVisible)
        {
            DateTime date;
            // A null or empty value, or any text not in exactly this format, fails the parse, and
            // the picker starts at today.
            if (!DateTime.TryParseExact(option.Value, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                date = DateTime.Today;

            picker = new DatePicker { Date = date, Format = "MM/dd/yyyy" };
            Build(picker);
        }

        /// <summary>
        /// With the invariant culture the separators stay slashes, so 5 March 2024 is stored as
        /// 03/05/2024 whatever the device's locale.
        /// </summary>
        protected override string Value => picker.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
    }
}
