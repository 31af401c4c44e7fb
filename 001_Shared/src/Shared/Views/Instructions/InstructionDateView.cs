/*
 * Edits a date instruction with a DatePicker and writes the chosen date back in the same fixed
 * format, using the invariant culture both ways so the stored text does not depend on the device's
 * locale.
 */
using System;
using System.Globalization;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Xamarin.Forms;

namespace Shared.Views.Instructions
{
    /// <summary>
    /// The date is kept as MM/dd/yyyy; it starts at the stored date, else today.
    /// </summary>
    public class InstructionDateView : InstructionBaseView
    {
        private DatePicker picker;

        public InstructionDateView(Header header, Instruction instruction, bool keepViewAliveOnDone) : base(header, instruction, keepViewAliveOnDone)
        {
            DateTime date;
            // A null, empty or differently formatted value fails the exact parse and the picker
            // starts at today.
            if (!DateTime.TryParseExact(instruction.Value, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                date = DateTime.Today;

            picker = new DatePicker { Date = date, Format = "MM/dd/yyyy" };
            Build(picker);
        }

        protected override string Value => picker.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
    }
}
