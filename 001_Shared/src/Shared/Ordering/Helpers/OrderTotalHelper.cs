/*
 * Builds per-group counts and sums from an order's items and writes them into the display text of
 * the order's totals. The constructor keeps the totals whose Section matches the requested type,
 * ignoring case, and decides whether per-group buckets are needed. Calculate rebuilds the
 * Calculations dictionary: one "*" bucket for every counted item, plus one bucket per
 * TotalGroupId. Apply is called after that: it finds each total's bucket from its label, fills in
 * the placeholders and saves the order. On a fresh helper, calling Apply before Calculate finds no
 * buckets and blanks every total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Enums;
using Shared.Ordering.Elements.Helpers;
using Shared.Ordering.Enums;
using Shared.Ordering.Filters;
using Shared.Ordering.Headers;

namespace Shared.Ordering.Helpers
{
    public class OrderTotalHelper
    {
        private Order order;
        private ParameterReader parameterReader;
        /// <summary>
        /// Set by Calculate and read by increment; null means no check-in filtering is applied.
        /// </summary>
        private CheckInFilterItem filter;

        public List<Total> Totals { get; private set; }
        public int TotalCount => Totals.Count;

        private CheckInItemHelper checkInHelper;
        private ReceivingItemHelper receivingHelper = new ReceivingItemHelper();
        private TypeOfHeader typeOfHeader;

        /// <summary>
        /// Keyed by TotalGroupId, with "*" holding the sums over all counted items; Calculate
        /// clears it every time it runs.
        /// </summary>
        public Dictionary<string, Values> Calculations = new Dictionary<string, Values>();

        public OrderTotalHelper(Order order, string typeOfTotal = null)
        {
            this.checkInHelper = new CheckInItemHelper();
            this.order = order;
            this.parameterReader = new ParameterReader(order.Parameters);
            this.typeOfHeader = parameterReader.TypeOfHeader;

            if (typeOfTotal != null)
            {
                this.Totals = order.Totals.FindAll(x => x.Section.ToLower() == typeOfTotal.ToLower());

                // Group buckets are filled only when a chosen total mentions "group" in its label
                // or the section is "general"; otherwise only the "*" bucket is built.
                if (Totals.Any(x => x.Label.ToLower().Contains("group")) || typeOfTotal.ToLower() == "general")
                {
                    hasGroupTotal = true;
                }
            }
        }

        private bool hasGroupTotal = false;

        public void Calculate(CheckInFilterItem filter = null)
        {
            this.filter = filter;
            Calculations.Clear();
            var items = order.All();

            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];

                // An item is counted only if it is orderable, not deleted, has details, has at
                // most one ItemDetails entry and has a positive ID. Each such item goes into "*"
                // and, when group buckets are on, also into its own group's bucket.
                if (item.Orderable && !item.Deleted && item.Details != null && item.ItemDetails.Count <= 1 && item.ID > 0)
                {
                    increment(item, "*", "ALL");

                    if (hasGroupTotal && !string.IsNullOrEmpty(item.Details.TotalGroupId))
                    {
                        increment(item, item.Details.TotalGroupId, item.Details.TotalGroupDescription);
                    }
                }
            }
        }

        public void Apply()
        {
            for (int i = 0; i < Totals.Count; i++)
            {
                var total = Totals[i];
                var values = getTotalValueObject(total.Label);

                // A total is blanked when no bucket matches its label, or when HideIfNoSRP is set
                // and some item in the bucket had an SRP of zero or less.
                if (values == null || (total.HideIfNoSRP && values.HasZeroSRP))
                {
                    total.DisplayLabel = "";
                    total.DisplayValue = "";
                }
                else
                {
                    var label = total.Label;
                    var value = total.Value;

                    // The first brace pair in a group label, braces included, is replaced by the
                    // bucket's description before the other placeholders are filled; "Group
                    // {group:12}: {items}" with description "Dairy" and 5 items becomes "Group
                    // Dairy: 5".
                    if (label.ToLower().Contains("group") && label.IndexOf("{") > -1 && label.IndexOf("}") > label.IndexOf("{"))
                    {
                        int start = label.IndexOf("{");
                        int end = label.IndexOf("}");
                        string group = label.Substring(start, end - start + 1);

                        label = label.Replace(group, values.Description);
                    }

                    label = ApplyValuesToString(label, values);
                    value = ApplyValuesToString(value, values);

                    total.DisplayLabel = label;
                    total.DisplayValue = value;
                }
            }

            // Only an order with a positive ID is saved.
            if (order.ID > 0)
            {
                order.Save(false);
            }
        }

        /// <summary>
        /// Each token is replaced everywhere it appears and matching is case-sensitive. Counts
        /// print as plain numbers, weight with two decimals, and money values with "$" and two
        /// decimals, so a Cost of 12.5 gives "$12.50".
        /// </summary>
        public string ApplyValuesToString(string value, Values values)
        {
            value = value.Replace("{completed}", values.Completed.ToString());
            value = value.Replace("{righton}", values.RightOn.ToString());
            value = value.Replace("{over}", values.Over.ToString());
            value = value.Replace("{under}", values.Under.ToString());
            value = value.Replace("{shipped}", values.Shipped.ToString());
            value = value.Replace("{offlist}", values.Offlist.ToString());
            value = value.Replace("{touched}", values.Touched.ToString());
            value = value.Replace("{untouched}", values.Untouched.ToString());
            value = value.Replace("{items}", values.Items.ToString());
            value = value.Replace("{quantity}", values.Quantity.ToString());
            value = value.Replace("{weight}", values.Weight.ToString("F2"));
            value = value.Replace("{par}", values.PAR.ToString());
            value = value.Replace("{qoh}", values.QOH.ToString());
            value = value.Replace("{srp}", "$" + values.SRP.ToString("F2"));
            value = value.Replace("{cost}", "$" + values.Cost.ToString("F2"));
            value = value.Replace("{margin}", "$" + values.Margin.ToString("F2"));
            value = value.Replace("{savings}", "$" + values.Savings.ToString("F2"));

            return value;
        }

        /// <summary>
        /// The bucket is created on first use with the given description, so later items with the
        /// same group ID keep the first description.
        /// </summary>
        private void increment(Item item, string groupId, string groupDescription)
        {
            Values values;

            if (!Calculations.TryGetValue(groupId, out values))
            {
                values = new Values();
                values.Description = groupDescription;
                Calculations.Add(groupId, values);
            }

            // With a filter, an item it excludes adds nothing to the bucket.
            if (filter != null)
            {
                // A filter Abbrev of "*" matches every item. RIGHTON counts as both RightOn and
                // Completed, and any status not listed adds only to Items.
                if (item.Details.CheckInFilter == filter.Abbrev || filter.Abbrev == "*")
                {
                    values.Items++;
                    var status = checkInHelper.GetStatus(item);

                    switch (status)
                    {
                        case CheckInStatus.OFFLIST:
                            values.Offlist++;
                            break;

                        case CheckInStatus.OVER:
                            values.Over++;
                            break;

                        case CheckInStatus.RIGHTON:
                            values.RightOn++;
                            values.Completed++;
                            break;

                        case CheckInStatus.SHIPPED:
                            values.Shipped++;
                            break;

                        case CheckInStatus.UNDER:
                            values.Under++;
                            break;
                    }
                }
                else
                {
                    // The bucket was already created above, so a group whose items are all
                    // excluded still has a bucket with zero counts, and its total is shown rather
                    // than blanked.
                    return;
                }
            }
            else
            {
                // Without a filter, status counts come only for receiving headers; EXACT counts as
                // both RightOn and Completed. Other header types add to Items but get no status
                // counts.
                values.Items++;

                if (typeOfHeader == TypeOfHeader.Receiving)
                {
                    var status = receivingHelper.GetStatus(item);

                    switch (status)
                    {
                        case ReceivingStatus.EXACT:
                            values.RightOn++;
                            values.Completed++;
                            break;

                        case ReceivingStatus.UNDER:
                            values.Under++;
                            break;

                        case ReceivingStatus.OVER:
                            values.Over++;
                            break;
                    }
                }
            }

            values.Quantity += item.Qty;

            if (item.Touched)
            {
                values.Touched++;
            }
            else
            {
                values.Untouched++;
            }

            // Negative on-hand and PAR values are treated as zero, so they never lower the sums.
            values.QOH += item.QtyOnHand >= 0 ? item.QtyOnHand : 0;
            values.PAR += item.PAR >= 0 ? item.PAR : 0;

            if (item.Details != null)
            {
                // Per-unit weight times quantity; a weight of 0.5 with a Qty of 4 adds 2.0.
                values.Weight += item.Details.Weight * (float)item.Qty;
            }

            values.SRP += item.Pricing.SRP;
            values.Cost += item.Pricing.Cost;
            values.Savings += item.Pricing.Savings;

            // A single item with an SRP at or below zero marks the whole bucket, which Apply
            // checks for HideIfNoSRP.
            if (item.Pricing.SRP <= 0)
            {
                values.HasZeroSRP = true;
            }
        }

        /// <summary>
        /// Reads the group ID between the first braces, after the first colon. "{group:12}" gives
        /// "12", and "{12}" with no colon gives "12". A label without braces reads "*".
        /// </summary>
        private Values getTotalValueObject(string label)
        {
            Values values = null;

            if (label.ToLower().Contains("group") && label.IndexOf("{") > -1 && label.IndexOf("}") > label.IndexOf("{"))
            {
                int start = label.IndexOf("{");
                int end = label.IndexOf("}");
                string group = label.Substring(start + 1, end - start - 1);
                // When there is no colon, IndexOf returns -1 and Substring(0) keeps the whole
                // text.
                group = group.Substring(group.IndexOf(':') + 1);
                // A group ID with no bucket leaves values null, which Apply turns into a blank
                // total.
                Calculations.TryGetValue(group, out values);
            }
            else
            {
                Calculations.TryGetValue("*", out values);
            }

            return values;
        }

        /// <summary>
        /// Counts and sums for one bucket. Margin is worked out on each read from the summed SRP
        /// and Cost, so an SRP of 10 and a Cost of 7.5 give 2.5.
        /// </summary>
        public class Values
        {
            public string Description;
            public int Completed = 0;
            public int RightOn = 0;
            public int Over = 0;
            public int Under = 0;
            public int Shipped = 0;
            public int Offlist = 0;
            public int Items = 0;
            public double Quantity = 0;
            public int Touched = 0;
            public int Untouched = 0;
            public int PAR = 0;
            public int QOH = 0;
            public float Weight = 0;
            public float SRP = 0;
            public float Cost = 0;
            public float Margin { get { return SRP - Cost; } }
            public float Savings = 0;
            public bool HasZeroSRP = false;
        }
    }
}
