/*
 * An order header that owns an in-memory item list, lazily built total and option-tracker helpers,
 * and a nested Writer that persists it through a repository. The constructor that takes a user and
 * an architect copies the architect's collections into the new order. Initialize attaches loaded
 * items back to this order. Item changes are announced through the two delegates, which
 * NewInstance carries over to clones. Writer.Save skips locked, temporary and subclass instances,
 * and it removes a deleted order's temp folder before storing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Shared.Data;
using Shared.Data.Interfaces;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Headers.Architects;
using Shared.Ordering.Headers.Base;
using Shared.Ordering.Helpers;
using Shared.Serializers;
using Shared.ServiceInterfaces;
using Shared.Setup.Config;
using Shared.WebApi.Objects;
using SQLite;
using Xamarin.Forms;
using static Shared.Delegates.Delegates;

namespace Shared.Ordering.Headers
{
	public class Order : Header
	{
		[JsonIgnore]
		public OnItemModifiedDelegate OnItemModified;
		[JsonIgnore]
		public OnItemDeletedDelegate OnItemDeleted;

		public void NotifyItemModified(Item item)
		{
			this.OnItemModified?.Invoke(item);
		}

		public void NotifyItemDeleted(Item item)
		{
			this.OnItemDeleted?.Invoke(item);
		}

		private TotalAccessor totalAccessor;
		private OrderOptionTracker tracker;

		[SQLite.Ignore]
		[JsonIgnore]		
		public List<Total> Totals { get; set; } = new List<Total>();

		[SQLite.Ignore]
		[JsonIgnore]
		public List<Startup> Startups { get; set; } = new List<Startup>();

		[SQLite.Ignore]
		[JsonIgnore]
		private List<Item> items { get; set; } = new List<Item>();
		
		/// <summary>
		/// Every order gets its own Writer, so Header.Save, Lock and ForceSave reach the
		/// repository.
		/// </summary>
		public Order() :base()
		{
			databaseWriter = new Order.Writer(this);
		}
		/// <summary>
		/// The architect's entries are appended to the default empty lists. Filters is recreated
		/// first, while Sorts is appended to its default instance.
		/// </summary>
		public Order(User user, HeaderArchitect architect) : this()
		{
			Temporary = architect.Temporary;
			Customers.AddRange(architect.Customers);
			Types.AddRange(architect.Types);
			Parameters.AddRange(architect.Parameters);
			Totals.AddRange(architect.Totals);
			Startups.AddRange(architect.Startups);
			Shortcuts.AddRange(architect.Shortcuts);
			DashboardItems.AddRange(architect.DashboardItems);

			Filters = new ItemBrowseFilters();

			if (architect.Filters!=null)
				Filters.Collection.AddRange(architect.Filters.Collection);

			if (architect.Sorts != null)
				Sorts.Collection.AddRange(architect.Sorts.Collection);

			this.DeviceId = user.DeviceId;
		}

		

		/// <summary>
		/// OverrideKey wins when it is set. Otherwise ID, the 17-digit created time and DeviceId
		/// are joined with underscores; ID 12 and DeviceId "d1" give "12_&lt;time&gt;_d1". Before
		/// the first save ID is still 0, so the key and the temp folder path derived from it change
		/// once the writer stores the new ID.
		/// </summary>
		public override String Key
		{
			get
			{
				if (!string.IsNullOrEmpty(OverrideKey)) return OverrideKey;

				return ID + "_" + Created.ToString("yyyyMMddhhmmssfff") + "_" + DeviceId;
			}
		}
		public String TotalBlob
		{
			get
			{
				return JSON.Serialize(Totals);
			}
			set
			{
				if (value != null)
					Totals = JSON.Deserialize<List<Total>>(value);
			}
		}

		[SQLite.Ignore]
		[JsonIgnore]
		public TotalAccessor TotalAccessor
		{
			get
			{
				if(totalAccessor==null)
				{
					totalAccessor = new TotalAccessor(this);
				}
				return totalAccessor;
			}
		}
		[SQLite.Ignore]
		[JsonIgnore]
		public OrderOptionTracker OptionTracker
		{
			get
			{
				if(tracker==null)
				{
					tracker = new OrderOptionTracker(this);
				}
				return tracker;
			}
		}
		public String OptionTrackerData { get; set; }


		/// <summary>
		/// Clones through a JSON round trip in which the Blob strings rebuild the collections. The
		/// private item list is not serialized, so the clone starts with no items. ID is reset to
		/// 0, Deleted is cleared, and the delegates are copied by hand because JSON skips them.
		/// </summary>
		public Order NewInstance()
		{
			Order clone = JSON.Deserialize<Order>(JSON.Serialize(this));
			clone.ID = 0;
			clone.Deleted = false;
			clone.OnItemModified = this.OnItemModified;
			clone.OnItemDeleted = this.OnItemDeleted;
			return clone;
		}
		/// <summary>
		/// Deleted items are skipped, and Number is checked first. With byItemOnly, nothing else is
		/// tried. Otherwise the item's search keys and then UPC1 to UPC4 are checked. The first
		/// item in list order that matches wins, and null is returned if none does.
		/// </summary>
		public Item Find(String search, bool byItemOnly=false)
		{
			Item match = null;
			foreach(var item in items)
			{
				if (item.Deleted) continue;

				if (item.Number == search)
					return item;

				if (byItemOnly) continue;

				if (item.ContainsSearchKey(search))
					return item;

				if (item.Details != null)
				{
					if (item.Details.UPC1 == search)
						return item;
					if (item.Details.UPC2 == search)
						return item;
					if (item.Details.UPC3 == search)
						return item;
					if (item.Details.UPC4 == search)
						return item;
				}

			}
			return match;
		}
		public void Add(Item item)
		{
			items.Add(item);
		}
		public void Remove(Item item)
		{
			items.Remove(item);
		}
		/// <summary>
		/// The list is cleared first, and each item gets its Order back-reference set. Add does not
		/// set this reference.
		/// </summary>
		public void Initialize(List<Item> initial)
		{
			items.Clear();
			foreach(Item i in initial)
			{
				i.Order = this;
				items.Add(i);
			}
		}
		public void ClearAllItems()
		{
			items.Clear();
		}
		/// <summary>
		/// Returns the live list, deleted items included. GetItemCount, by contrast, counts only
		/// items that are not deleted.
		/// </summary>
		public List<Item> All()
		{
			return items;
		}

		public override int GetItemCount()
		{
			return items.Where(x => !x.Deleted).Count();
		}

        [SQLite.Ignore]
        [JsonIgnore]
        public int ItemsToPrint { get; set; }

		public class Writer : IDatabaseWriter
		{
			private Order _order;
			Shared.Data.Repositories.Repository<Order> repository = new Data.Repositories.Repository<Order>();

			public Writer(Order order)
			{
				_order = order;
			}
			/// <summary>
			/// Save returns early for locked, temporary or subclass orders, which is why Lock goes
			/// through ForceSave. Failures while deleting the temp folder are swallowed, so the
			/// repository save still runs. The ID it returns is stored back on the order.
			/// </summary>
			public void Save(bool applyModifiedDateTime = true)
			{
				if (_order.Locked)
					return;

				if (_order.Temporary)
					return;

				if (_order.GetType() != typeof(Order))
					return;

				try
				{
					if (_order.Deleted)
					{
						String fullPath = DependencyService.Get<IFileSystem>().Path + "/temp/" + _order.Key;
						DependencyService.Get<IFileSystem>().DeleteFolder(fullPath);
					}
				}
				catch
				{
				}

				_order.ID = repository.Save(_order, applyModifiedDateTime);
			}
			/// <summary>
			/// ForceSave skips the locked, temporary and type checks and never applies the modified
			/// time.
			/// </summary>
			public void ForceSave()
			{
				_order.ID = repository.Save(_order, false);
			}
			public void Remove()
			{
				if (_order.GetType() != typeof(Order))
					return;

				try
				{
					String fullPath = DependencyService.Get<IFileSystem>().Path + "/temp/" + _order.Key;
					DependencyService.Get<IFileSystem>().DeleteFolder(fullPath);
				}
				catch
				{
				}
				repository.Delete(_order);
			}
			/// <summary>
			/// ReportSynced updates the stored row directly. It skips locked orders and subclasses,
			/// but not temporary ones.
			/// </summary>
			public void ReportSynced()
			{
				if (_order.Locked)
					return;

				if (_order.GetType() != typeof(Order))
					return;

				repository.Update(_order);
			}
		}
	}
}
