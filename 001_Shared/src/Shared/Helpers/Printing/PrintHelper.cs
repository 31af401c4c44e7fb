/*
 * Supplies print-related values for one ordering item as text. CanPrintTag and CanPrintOnReceipt
 * allow printing only when the item is not deleted and its details allow that output. The price
 * and cost properties format values to two decimals, choosing the column that matches the item's
 * unit of measure. The unit-based properties return empty strings when details are missing.
 */
using System;
using System.Linq;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;

namespace Shared.Helpers.Printing
{
    public class PrintHelper
    {
        private Item item;

        public PrintHelper(Item item)
        {
            this.item = item;
        }

        /// <summary>
        /// All three conditions must pass: not deleted, details present and AllowTagPrint set.
        /// </summary>
        public bool CanPrintTag()
        {
            if (item.Deleted)
            {
                return false;
            }

            if (item.Details == null)
            {
                return false;
            }

            if (!item.Details.AllowTagPrint)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same gate as CanPrintTag, but checked against AllowReceiptPrint.
        /// </summary>
        public bool CanPrintOnReceipt()
        {
            if (item.Deleted)
            {
                return false;
            }

            if (item.Details == null)
            {
                return false;
            }

            if (!item.Details.AllowReceiptPrint)
            {
                return false;
            }

            return true;
        }

        #region Price/Cost

        /// <summary>
        /// The first option whose parameter has OverrideCost 0 and a non-empty value overrides
        /// SRP1. Without one, Details.SRP1 is used, so an SRP1 of 4 prints as "4.00". The "F2"
        /// format follows the current culture's decimal separator.
        /// </summary>
        public string SRP1
        {
            get
            {
                if (item.Details != null)
                {
                    Option option = item.Details.OptionList.FirstOrDefault(x => x.OptionParameter != null && x.OptionParameter.OverrideCost == 0);
                    if (option != null && !String.IsNullOrEmpty(option.Value))
                    {
                        return Converters.Change.ToFloat(option.Value).ToString("F2");
                    }
                    else
                    {
                        return item.Details.SRP1.ToString("F2");
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same as SRP1, but matches OverrideCost 1 and falls back to Details.SRP2.
        /// </summary>
        public string SRP2
        {
            get
            {
                if (item.Details != null)
                {
                    Option option = item.Details.OptionList.FirstOrDefault(x => x.OptionParameter != null && x.OptionParameter.OverrideCost == 1);
                    if (option != null && !String.IsNullOrEmpty(option.Value))
                    {
                        return Converters.Change.ToFloat(option.Value).ToString("F2");
                    }
                    else
                    {
                        return item.Details.SRP2.ToString("F2");
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same as SRP1, but matches OverrideCost 2 and falls back to Details.SRP3.
        /// </summary>
        public string SRP3
        {
            get
            {
                if (item.Details != null)
                {
                    Option option = item.Details.OptionList.FirstOrDefault(x => x.OptionParameter != null && x.OptionParameter.OverrideCost == 2);
                    if (option != null && !String.IsNullOrEmpty(option.Value))
                    {
                        return Converters.Change.ToFloat(option.Value).ToString("F2");
                    }
                    else
                    {
                        return item.Details.SRP3.ToString("F2");
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// UOM values 1 to 3 pick SRP1 to SRP3, which match OverrideCost 0 to 2. For example, UOM 2
        /// uses an option with OverrideCost 1 if one exists. Any other UOM returns an empty string.
        /// </summary>
        public string CurrentSRP
        {
            get
            {
                string srp = "";
                switch (item.UOM)
                {
                    case 1:
                        srp = SRP1;
                        break;
                    case 2:
                        srp = SRP2;
                        break;
                    case 3:
                        srp = SRP3;
                        break;
                }

                return srp;
            }
        }

        public string CurrentCost
        {
            get
            {
                string cost = "";

                // Unlike CurrentSRP, cost has no option override and reads the detail columns
                // directly.
                if (item.Details == null)
                {
                    return "";
                }

                // Any UOM other than 1, 2 or 3 leaves cost empty.
                switch (item.UOM)
                {
                    case 1:
                        cost = item.Details.Cost1.ToString("F2");
                        break;
                    case 2:
                        cost = item.Details.Cost2.ToString("F2");
                        break;
                    case 3:
                        cost = item.Details.Cost3.ToString("F2");
                        break;
                }

                return cost;
            }
        }

        /// <summary>
        /// Reads item.Pricing rather than Details, so it does not check for missing details and
        /// does not switch on UOM.
        /// </summary>
        public string ExtendedSRP
        {
            get
            {
                return item.Pricing.SRP.ToString("F2");
            }
        }

        /// <summary>
        /// Like ExtendedSRP, formats item.Pricing.Cost to two decimals regardless of UOM.
        /// </summary>
        public string ExtendedCost
        {
            get
            {
                return item.Pricing.Cost.ToString("F2");
            }
        }

        #endregion
    }
}
