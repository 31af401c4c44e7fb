using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Shared.ServiceInterfaces;
using Shared.Serializers;

namespace Shared.WebApi.Objects
{
    /// <summary>
    /// This class holds an ItemPackage with all the data that was in an item object, 
    /// plus some fields that form the server sends to the device.
    /// </summary>
    public class ItemPackage
    {
        #region Properties

        // These properties are here to prevent Serialize/Deserialize errors.
        public string Number { get; set; } = "";    // Can't be null or it will throw deserialize error. 
        public string PrintedLabel { get; set; } = "";    // Can't be null or it will throw deserialize error. 


        public long ID { get; set; } = 0;

        public bool Orderable { get; set; }
        public double Qty { get; set; } = 0;    // Can't be null or it will throw deserialize error. 
        public int UOM { get; set; } = 0;    // Can't be null or it will throw deserialize error. 

        public int InputMillis { get; set; } = 0;    // Can't be null or it will throw deserialize error. 


        public double QtyOnHand { get; set; }          // Saves result values in case the user switches UOM between qty (CS) and each (EA)
        public double PAR { get; set; }

        public double Percent { get; set; }          // This value gets set from Item = itemPackage.Percent; in order.edit_touchup, and used in DetailsGrid in order.composite_view

        public bool Touched { get; set; }

        public bool Printed { get; set; }

        public bool OverrideApplied { get; set; }

        public bool Deleted { get; set; }

        public string ListId { get; set; }

        public double UOM1OnHand { get; set; } = -1;          // -1 means not set
        public double UOM2OnHand { get; set; } = -1;          // -1 means not set

        // Just record this for reference
        public string OriginalItem { get; set; } = "";    // Can't be null or it will throw deserialize error. 
        public string OriginalDescription { get; set; } = "";  // Can't be null or it will throw deserialize error. 

        public string CustomValue1 { get; set; }

        public string CustomValue2 { get; set; }

        public string CustomValue3 { get; set; }

        public string CustomValue4 { get; set; }

        public int ScanditTestScans { get; set; }

        public int ScanditProdScans { get; set; }



        // 10/11/20 - A hold over from version .9.5.7, received the data from the server and stored it here in the package.
        //            Now we are using the SQLite DB to manage this data.
        public List<OptionPackage> OptionResults { get; set; } = new List<OptionPackage>();

        public System.DateTime Created { get; set; }    // Needs to be dated and time stamped
        public System.DateTime Modified { get; set; }  // Needs to be dated and time stamped

        #endregion

        /// <summary>
        /// Lets the JSON serializer create an empty package and then set properties. Any field
        /// missing from the payload keeps the default given above.
        /// </summary>
        public ItemPackage()
        {
            
        }

        // Just copy in all the values
        public ItemPackage(Ordering.Elements.Item item)
        {
            // 3/24/23 - Added override ID logic
            if (item.OverrideID > 0)
            {
                // Copies an order item field by field. A positive OverrideID is sent in place of
                // the item's own ID, and zero or a negative value falls back to item.ID.
                this.ID = item.OverrideID;
            }
            else
            {
                this.ID = item.ID;
            }

            this.Number = item.Number;

            this.Qty = item.Qty;
            this.UOM = item.UOM;

            this.Orderable = item.Orderable;
            this.Printed = item.Printed;
            this.PrintedLabel = item.PrintedLabel;

            this.QtyOnHand = item.QtyOnHand;
            this.PAR = item.PAR;
            this.Percent = item.Percent;
            this.OverrideApplied = item.OverrideApplied;

            // Copied as is, so the -1 sentinel survives. Test for unset by comparing with -1,
            // because 0 is a real on-hand count.
            this.UOM1OnHand = item.UOM1OnHand;
            this.UOM2OnHand = item.UOM2OnHand;


            this.OriginalItem = item.OriginalItem;
            this.OriginalDescription = item.OriginalDescription;


            this.Deleted = item.Deleted;    // 10/3/20

            this.ListId = item.ListId;

            // The item's own timestamps are carried over, not restamped here.
            this.Created = item.Created;
            this.Modified = item.Modified;

            this.Touched = item.Touched;


            this.ScanditTestScans = item.ScanditTestScans;
            this.ScanditProdScans = item.ScanditProdScans;


            this.CustomValue1 = item.CustomValue1;
            this.CustomValue2 = item.CustomValue2;
            this.CustomValue3 = item.CustomValue3;
            this.CustomValue4 = item.CustomValue4;


            // With no Details, OptionResults stays the empty list from its initializer and is
            // never null.
            if (item.Details != null) 
            {
                foreach (Ordering.Elements.Auxiliary.Option option in item.Details.OptionList)
                {
                    // One OptionPackage per option, kept in OptionList order.
                    this.OptionResults.Add(new OptionPackage(option));
                }
            }
        }
    }
}
