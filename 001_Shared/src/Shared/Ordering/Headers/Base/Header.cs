/*
 * A persisted header that keeps its collections out of SQLite columns and JSON output. Each
 * collection is stored instead as a JSON string through a matching Blob property. Writes go
 * through a databaseWriter that a subclass such as Order assigns. Save skips locked-but-unsent and
 * temporary headers, and it calls Sync only when asked to. Statistics logging, completeness and
 * warning checks, and customer/type matching all read these collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Shared.Dashboard;
using Shared.Data;
using Shared.Ordering.Auxiliary;
using Shared.Serializers;
using Shared.Setup.Config;
using Shared.Transmission.Objects;
using Shared.WebApi.Objects;
using SQLite;
using Type = Shared.Ordering.Auxiliary.Type;

namespace Shared.Ordering.Headers.Base
{
	public class Header : SendableEntity
	{
		[SQLite.Ignore]
		[JsonIgnore]
		public List<Customer> Customers { get; set; } = new List<Customer>();
		[SQLite.Ignore]
		[JsonIgnore]
		public List<Type> Types { get; set; } = new List<Type>();
		[SQLite.Ignore]
		[JsonIgnore]
		public List<Parameter> Parameters { get; set; } = new List<Parameter>();
		[SQLite.Ignore]
		[JsonIgnore]
		public List<Shortcut> Shortcuts { get; set; } = new List<Shortcut>();
		[SQLite.Ignore]
		[JsonIgnore]
		public List<Instruction> Instructions { get; set; } = new List<Instruction>();
		[SQLite.Ignore]
		[JsonIgnore]
		public List<DashboardItem> DashboardItems { get; set; } = new List<DashboardItem>();
		[SQLite.Ignore]
		[JsonIgnore]
		public ItemBrowseFilters Filters { get; set; } = new ItemBrowseFilters();
		[SQLite.Ignore]
		[JsonIgnore]
		public ItemBrowseSorts Sorts { get; set; } = new ItemBrowseSorts();
		[SQLite.Ignore]
		[JsonIgnore]
		public List<Alert> Alerts { get; set; } = new List<Alert>();
		[SQLite.Ignore]
		[JsonIgnore]
		public Stats Statistics { get; set; } = new Stats();

		/// <summary>
		/// The creation and modification times and a human-readable id are stamped only while ID is
		/// not positive.
		/// </summary>
		public Header()
		{
			if (ID <= 0)
			{
				Created = DateTime.Now;
				Modified = DateTime.Now;
				HumanRedableId = IdGenerator.CreateHumanReadable();
			}
		}

		public String OverrideKey { get; set; }
		[SQLite.Ignore]
		public virtual String Key { get; }
		public String HumanRedableId { get; set; }
		public String DeviceId { get; set; }
		public String ConfirmationNumber { get; set; }
		public virtual bool Locked { get; set; }
		public virtual bool Temporary { get; set; }

		public virtual int GetItemCount()
		{
			return 0;
		}

		/// <summary>
		/// A header counts as sent once it has a non-empty ConfirmationNumber. Save uses this to
		/// decide whether a locked header may still be written.
		/// </summary>
		[SQLite.Ignore]
		[JsonIgnore]
		public bool Sent => !string.IsNullOrEmpty(ConfirmationNumber);

		/// <summary>
		/// Each Blob property is the stored form of an ignored collection. The getter serializes
		/// the current value. The setter replaces it only for a non-null value, so a null column
		/// keeps the empty default.
		/// </summary>
		public String CustomerBlob
		{
			get
			{
				return JSON.Serialize(Customers);
			}
			set
			{
				if (value != null)
					Customers = JSON.Deserialize<List<Customer>>(value);
			}
		}
		public String TypeBlob
		{
			get
			{
				return JSON.Serialize(Types);
			}
			set
			{
				if (value != null)
					Types = JSON.Deserialize<List<Type>>(value);
			}
		}
		public String ParametersBlob
		{
			get
			{
				return JSON.Serialize(Parameters);
			}
			set
			{
				if (value != null)
					Parameters = JSON.Deserialize<List<Parameter>>(value);
			}
		}

		
		/// <summary>
		/// The reader is built from Parameters on first access and then cached. If the Parameters
		/// list is replaced afterwards, the cached reader stays on the old list. Setting the
		/// property to null forces a rebuild on the next read.
		/// </summary>
		ParameterReader parameterReader;
		[SQLite.Ignore]
		[JsonIgnore]
		public ParameterReader ParameterReader
		{
			get
			{
				if(parameterReader==null)
				{
					parameterReader = new ParameterReader(Parameters);
				}
				return parameterReader;
			}
			set
			{
				parameterReader = value;
			}
		}

		public String ShortcutBlob
		{
			get
			{
				return JSON.Serialize(Shortcuts);
			}
			set
			{
				if (value != null)
					Shortcuts = JSON.Deserialize<List<Shortcut>>(value);
			}
		}
		public String InstructionBlob
		{
			get
			{
				return JSON.Serialize(Instructions);
			}
			set
			{
				if (value != null)
					Instructions = JSON.Deserialize<List<Instruction>>(value);
			}
		}
		public String DashboardItemsBlob
		{
			get
			{
				return JSON.Serialize(DashboardItems);
			}
			set
			{
				if (value != null)
					DashboardItems = JSON.Deserialize<List<DashboardItem>>(value);
			}
		}
		public String FiltersBlob
		{
			get
			{
				return JSON.Serialize(Filters);
			}
			set
			{
				if (value != null)
					Filters = JSON.Deserialize<ItemBrowseFilters>(value);
			}
		}
		public String SortsBlob
		{
			get
			{
				return JSON.Serialize(Sorts);
			}
			set
			{
				if (value != null)
					Sorts = JSON.Deserialize<ItemBrowseSorts>(value);
			}
		}
		public String AlertBlob
		{
			get
			{
				return JSON.Serialize(Alerts);
			}
			set
			{
				if (value != null)
					Alerts = JSON.Deserialize<List<Alert>>(value);
			}
		}
		public String StatisticsBlob
		{
			get
			{
				return JSON.Serialize(Statistics);
			}
			set
			{
				if (value != null)
					Statistics = JSON.Deserialize<Stats>(value);
			}
		}

		/// <summary>
		/// A tap is recorded only when stat tracking is on, and the statistics are tagged with this
		/// header's Key. Save(false) stores the result without a Sync. For an Order, it also leaves
		/// the modified time unapplied.
		/// </summary>
		public void LogButton(string id)
		{
			if (!ParameterReader.EnableStatTracking)
				return;

			Statistics.OrderKey = this.Key;
			Statistics.LogButtonTap(id);
			Save(false);
		}
		public void LogScan(string id)
		{
			if (!ParameterReader.EnableStatTracking)
				return;

			Statistics.OrderKey = this.Key;
			Statistics.LogScan(id);
			Save(false);
		}
		/// <summary>
		/// Lock uses ForceSave because Save returns early for a locked header that has no
		/// confirmation number yet.
		/// </summary>
		public virtual void Lock()
		{
			Locked = true;
			this.databaseWriter?.ForceSave();
		}            
		public void Save(bool flagToSynchronize = true)
		{
			// A locked header is written only after it has been sent. Temporary headers are
			// neither written nor synced here.
			if (Locked && !Sent) return;

			if (Temporary)
				return;
			// The flag goes on to the writer; for Order it means whether the modified time is
			// applied. Sync follows only when the flag is true.
			databaseWriter?.Save(flagToSynchronize);
			if (flagToSynchronize)
				Sync();
		}
		public void ForceSave()
		{
			this.databaseWriter?.ForceSave();
		}
		[JsonIgnore]
		[SQLite.Ignore]
		public bool Incomplete
		{
			get
			{
				// Incomplete is true when any required instruction has a null or empty Value. For
				// example, a required instruction with Value "" makes it true.
				if (Instructions == null) return false;

				if (Instructions.Any(x => x.Required && string.IsNullOrEmpty(x.Value)))
					return true;

				return false;
			}
		}
		[JsonIgnore]
		[SQLite.Ignore]
		public bool Warnings
		{
			get
			{
				if (Instructions == null) return false;

				if (Instructions.Any(x => x.Alert && string.IsNullOrEmpty(x.Value)))
					return true;

				return false;
			}
		}        
		/// <summary>
		/// Customers match on Number alone. The Type overload below requires both Value and Key to
		/// be equal.
		/// </summary>
		public bool HasCustomerLike(Customer customer)
		{
			return Customers.Any(x => x.Number == customer.Number);
		}
		public bool HasTypeLike(Type type)
		{
			return Types.Any(x => x.Value == type.Value && x.Key == type.Key);
		}
		/// <summary>
		/// Compares the type at position sequence without regard to case. In range, an empty
		/// typeValue fails; out of range, only an empty typeValue succeeds. With 2 types, (5, "")
		/// gives true and (0, "") gives false. A negative sequence passes the range test and then
		/// throws on the index unless typeValue is empty.
		/// </summary>
		public bool HasTypeLike(int sequence, String typeValue)
		{
			if (sequence < Types.Count)
			{
				if (String.IsNullOrEmpty(typeValue))
					return false;
				if (this.Types[sequence].Value.ToLower() == typeValue.ToLower())
					return true;
			}
			else if (String.IsNullOrEmpty(typeValue))
			{
				return true;
			}
			return false;
		}
	}
}
