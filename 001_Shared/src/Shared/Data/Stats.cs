/*
 * Counts button taps and scans per id in a list of StatLog entries, each keyed by Type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Serializers;
using Shared.ServiceInterfaces;
using Xamarin.Forms;

namespace Shared.Data
{
    public class Stats
    {
        public List<StatLog> Entries { get; set; } = new List<StatLog>();
        public string OrderKey { get; set; }

        public void LogButtonTap(string id)
        {
            // The lookup is a linear scan over all entries. The first tap for an id adds an entry
            // with Count 0, which the increment then raises to 1; later taps only increment.
            var item = Entries.FirstOrDefault(x => x.Type == "button" && x.Id == id);
            if (item == null)
            {
                item = new StatLog() {Type = "button", Id = id};
                Entries.Add(item);
            }
            item.Count++;
        }

        public void LogScan(string id)
        {
            // Uses the same pattern with Type "scan", so a button and a scan with the same id are
            // counted separately.
            var item = Entries.FirstOrDefault(x => x.Type == "scan" && x.Id == id);
            if (item == null)
            {
                item = new StatLog() { Type = "scan", Id = id };
                Entries.Add(item);
            }
            item.Count++;
        }
    }

    public class StatLog
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public int Count { get; set; }
    }
}
