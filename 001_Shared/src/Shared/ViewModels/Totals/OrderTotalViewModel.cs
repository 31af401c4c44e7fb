/*
 * Fills the totals screen with header and entry rows for one order. OrderTotalHelper calculates
 * value buckets: "*" for all items, plus one per group code. The order's Total templates then get
 * their placeholders replaced with each bucket's numbers. Templates in the "general" section
 * render once under "ALL ITEMS", and "group" templates render once per group bucket under that
 * group's description.
 */
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Filters;
using Shared.Ordering.Headers;
using Shared.Ordering.Helpers;
using Shared.ViewCellModels.Totals;
using Shared.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Shared.ViewModels.Totals
{
    public class OrderTotalViewModel : BaseViewModel
    {
        Order order;

        CheckInFilterItem filter;

        public ObservableCollection<TotalViewCellModel> Totals { get; set; } = new ObservableCollection<TotalViewCellModel>();

        public override string SecondaryHeaderDisplayString => "TOTALS";


        public OrderTotalViewModel(INavigation navigation, Order order, CheckInFilterItem filter) : base(navigation)
        {
            this.order = order;
            this.filter = filter;

            this.populate();
        }



        void populate()
        {
            // An order with no entries returns before anything is added, leaving Totals empty.
            if (this.order.All().Count == 0)
            {
                return;
            }

            this.Totals.Clear();

            // Calculate the totals to be shown
            OrderTotalHelper orderTotalHelper = new OrderTotalHelper(this.order, "general");
            // The filter passes through to the calculation, so the numbers cover only what it
            // selects.
            orderTotalHelper.Calculate(filter);

            // Get all totals related to the general area
            List<Total> totals = new List<Total>();
            // The section match ignores case, so "General" and "GENERAL" also count.
            totals = this.order.Totals.FindAll(x => x.Section.ToLower() == "general");

            // The header is added before the "*" check, so an order with no counted item shows
            // only this header.
            this.Totals.Add(new TotalHeaderViewCellModel("ALL ITEMS"));

            // No counted item (only deleted or not yet looked up ones) leaves no "*" bucket.
            OrderTotalHelper.Values values;
            if (!orderTotalHelper.Calculations.TryGetValue("*", out values))
            {
                return;
            }

            foreach (Total total in totals)
            {
                string value = total.Value;

                // Each placeholder becomes the bucket's number. For example, "{completed} of
                // {items}" with Completed 3 and Items 10 gives "3 of 10", and "{srp}" with SRP
                // 12.5 gives "$12.50". Text without placeholders passes through unchanged.
                value = value.Replace("{items}", values.Items.ToString());
                value = value.Replace("{completed}", values.Completed.ToString());
                value = value.Replace("{righton}", values.RightOn.ToString());
                value = value.Replace("{over}", values.Over.ToString());
                value = value.Replace("{under}", values.Under.ToString());
                value = value.Replace("{shipped}", values.Shipped.ToString());
                value = value.Replace("{offlist}", values.Offlist.ToString());
                value = value.Replace("{quantity}", values.Quantity.ToString());
                value = value.Replace("{srp}", "$" + values.SRP.ToString("F2"));
                value = value.Replace("{cost}", "$" + values.Cost.ToString("F2"));
                value = value.Replace("{margin}", "$" + values.Margin.ToString("F2"));

                this.Totals.Add(new TotalEntryViewCellModel(total.Label, value));
            }

            totals = this.order.Totals.FindAll(x => x.Section.ToLower() == "group");

            // Group sections appear only when at least one "group" template exists.
            if (totals.Count > 0)
            {
                // Groups appear in the order the Calculations keys are enumerated; "*" is skipped
                // because it was already shown as "ALL ITEMS".
                foreach (string code in orderTotalHelper.Calculations.Keys)
                {
                    if (code == "*")
                    {
                        continue;
                    }

                    values = orderTotalHelper.Calculations[code];

                    // Each group's header shows its description in upper case, followed by every
                    // group template filled with that group's values.
                    this.Totals.Add(new TotalHeaderViewCellModel(values.Description.ToUpper()));

                    foreach (Total total in totals)
                    {
                        string value = total.Value;

                        value = value.Replace("{items}", values.Items.ToString());
                        value = value.Replace("{completed}", values.Completed.ToString());
                        value = value.Replace("{righton}", values.RightOn.ToString());
                        value = value.Replace("{over}", values.Over.ToString());
                        value = value.Replace("{under}", values.Under.ToString());
                        value = value.Replace("{shipped}", values.Shipped.ToString());
                        value = value.Replace("{offlist}", values.Offlist.ToString());
                        value = value.Replace("{quantity}", values.Quantity.ToString());
                        value = value.Replace("{srp}", "$" + values.SRP.ToString("F2"));
                        value = value.Replace("{cost}", "$" + values.Cost.ToString("F2"));
                        value = value.Replace("{margin}", "$" + values.Margin.ToString("F2"));

                        this.Totals.Add(new TotalEntryViewCellModel(total.Label, value));
                    }
                }
            }
        }
    }
}
