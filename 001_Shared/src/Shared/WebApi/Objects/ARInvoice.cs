/*
 * Holds one invoice for transfer: two forms of its number, a date kept as text, an amount and a
 * description, built either empty or from a row dictionary read by lowercase keys.
 */
using System.Collections.Generic;
using Shared.Converters;

namespace Shared.WebApi.Objects
    {
    public class ARInvoice
        {
        public ARInvoice()
            {
            }
        public ARInvoice(Dictionary<string,object> row)
            {
            Number = row.ToString("number");
            NumberDisplay = row.ToString("numberdisplay");
            Date = row.ToString("date");
            // Amount is the only field read through the float converter; Date stays a string as
            // read from the row.
            Amount = row.ToFloat("amount");
            Description = row.ToString("description");
            }
        public string Number { get; set; }
        public string NumberDisplay { get; set; }
        public string Date { get; set; }
        public float Amount { get; set; }
        public string Description { get; set; }
        }
    }
