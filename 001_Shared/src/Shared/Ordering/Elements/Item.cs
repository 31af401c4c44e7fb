using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Shared.Data.Interfaces;
using Shared.Data.Repositories;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Serializers;
using Shared.Transmission.Objects;

namespace Shared.Ordering.Elements
{
    /// <summary>
    /// One line of an order, stored with its order's ID as ParentID. The looked-up details are
    /// kept as JSON in DetailsBlob.
    /// </summary>
    public class Item : SendableEntity
    {
        public Item()
        {
            databaseWriter = new Item.Writer(this);
        }

        public Item(Order order, string number) : this()
        {
            Order = order;
            ParentID = order.ID;
            Number = number;
        }

        public long ParentID { get; set; }
        public string Number { get; set; }
        public string ListId { get; set; }
        public double Qty { get; set; }
        public int UOM { get; set; } = 1;
        public bool Orderable { get; set; }
        public bool Touched { get; set; }
        public bool Printed { get; set; }
        public string PrintedLabel { get; set; }
        public int QtyOnHand { get; set; }
        public int PAR { get; set; }
        public double Percent { get; set; }
        public bool OverrideApplied { get; set; }
        public double UOM1OnHand { get; set; } = -1;
        public double UOM2OnHand { get; set; } = -1;
        public string OriginalItem { get; set; }
        public string OriginalDescription { get; set; }

        /// <summary>
        /// The numbers a lookup replaced by their substitutes, each followed by a comma.
        /// </summary>
        public string SubstitutionChain { get; set; } = "";

        [SQLite.Ignore]
        [JsonIgnore]
        public bool OrderDeleted => Order != null && Order.Deleted;
        public int ScanditTestScans { get; set; }
        public int ScanditProdScans { get; set; }
        public string CustomValue1 { get; set; }
        public string CustomValue2 { get; set; }
        public string CustomValue3 { get; set; }
        public string CustomValue4 { get; set; }

        /// <summary>
        /// The extended values: the quantity times the SRP and cost of the item's unit of measure
        /// (UOM 1, 2 or 3), and times the unit savings; zero without details.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public ItemPricing Pricing
        {
            get
            {
                float[] srp = { Details?.SRP1 ?? 0, Details?.SRP2 ?? 0, Details?.SRP3 ?? 0 };
                float[] cost = { Details?.Cost1 ?? 0, Details?.Cost2 ?? 0, Details?.Cost3 ?? 0 };
                int unit = UOM >= 1 && UOM <= 3 ? UOM - 1 : 0;
                return new ItemPricing { SRP = (float)Qty * srp[unit], Cost = (float)Qty * cost[unit], Savings = (float)Qty * (Details?.Savings ?? 0) };
            }
        }

        [SQLite.Ignore]
        [JsonIgnore]
        public Order Order { get; set; }

        [SQLite.Ignore]
        [JsonIgnore]
        public ItemDetail Details { get; set; }

        /// <summary>
        /// Every detail the lookup gave; more than one leaves the item ambiguous.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public List<ItemDetail> ItemDetails { get; set; } = new List<ItemDetail>();

        public string DetailsBlob
        {
            get
            {
                return JSON.Serialize(Details);
            }
            set
            {
                if (value != null)
                    Details = JSON.Deserialize<ItemDetail>(value);
            }
        }

        /// <summary>
        /// True when search is one of the detail's comma-separated search keys.
        /// </summary>
        public bool ContainsSearchKey(string search)
        {
            if (Details?.SearchKeys == null)
                return false;

            return Details.SearchKeys.Split(',').Any(x => x.Trim() == search);
        }

        /// <summary>
        /// The item takes the detail's number, so an item added by UPC or search key is then
        /// found by its number, and can be ordered.
        /// </summary>
        public void ApplyDetails(ItemDetail detail)
        {
            Details = detail;
            Number = detail.Number;
            Orderable = true;
        }

        /// <summary>
        /// A lookup's answer: the first detail applies, and the order's screens hear of it.
        /// </summary>
        public void ApplyDetails(List<ItemDetail> details)
        {
            ItemDetails = details;
            ApplyDetails(details[0]);
            Order?.NotifyItemModified(this);
        }

        /// <summary>
        /// Items of a temporary order are never written. A true flag marks the item for sending.
        /// </summary>
        public void Save(bool flagToSynchronize = true)
        {
            if (Order != null)
            {
                if (Order.Temporary)
                    return;

                ParentID = Order.ID;
            }

            databaseWriter.Save(flagToSynchronize);

            if (flagToSynchronize)
                Sync();
        }

        public class Writer : IDatabaseWriter
        {
            private Item _item;
            Repository<Item> repository = new Repository<Item>();

            public Writer(Item item)
            {
                _item = item;
            }

            public void Save(bool applyModifiedDateTime = true)
            {
                _item.ID = repository.Save(_item, applyModifiedDateTime);
            }

            public void ForceSave()
            {
                _item.ID = repository.Save(_item, false);
            }

            public void Remove()
            {
                repository.Delete(_item);
            }

            public void ReportSynced()
            {
                repository.Update(_item);
            }
        }
    }
}
