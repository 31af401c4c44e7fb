/*
 * Copies an AR object into a plain transfer shape, so the AR's own instructions are not exposed.
 * The money, check and timestamp values are copied across, and each instruction is turned into an
 * OrderInstructionPackage.
 */
using System;
using System.Collections.Generic;
using Shared.Ordering.Headers;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Auxiliary;

namespace Shared.WebApi.Objects
	{
	public class ARPackage
		{
		public ARPackage()
			{
			}
		public ARPackage(AR ar)
			{
			ARKey = ar.Key;
			HRID = ar.HumanRedableId;
			CashAmount = ar.Cash;
			CheckAmount = ar.Check;
			CheckNumber = ar.CheckNumber;
			// These two assignments hold the same List objects as the AR, so adding to or removing
			// from them here also changes the AR's lists.
			Customers = ar.Customers;
			OrderTypes = ar.Types;
			// A new list is built and filled in the AR's instruction order, so this list is not
			// shared with the AR.
			OrderMetaData = new List<OrderInstructionPackage>();
			foreach (Instruction i in ar.Instructions)
				OrderMetaData.Add(new OrderInstructionPackage(i));
			Created = ar.Created;
			Modified = ar.Modified;
			}
		public string ARKey { get; set; }
		public string HRID { get; set; }
		public float CashAmount { get; set; }
		public float CheckAmount { get; set; }
		public string CheckNumber { get; set; }
		public List<Shared.Ordering.Auxiliary.Customer> Customers { get; set; }
		public List<Shared.Ordering.Auxiliary.Type> OrderTypes { get; set; }
		public List<OrderInstructionPackage> OrderMetaData { get; set; }
		public DateTime Created { get; set; }
		public DateTime Modified { get; set; }
		}
	}
