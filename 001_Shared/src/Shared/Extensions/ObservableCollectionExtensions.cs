using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Shared.Extensions
{
    /// <summary>
    /// Bulk operations for ObservableCollection built from single Add, Clear and Remove calls, so
    /// observers receive one change notification per item.
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        public static void AddRange<T>(this ObservableCollection<T> list, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                list.Add(item);
            }            
        }

        public static void ReplaceAll<T>(this ObservableCollection<T> list, IEnumerable<T> items)
        {
            // Clear raises a Reset notification before the items are added one by one.
            list.Clear();
            foreach (var item in items)
            {
                list.Add(item);
            }
        }

        public static int RemoveAll<T>(this ObservableCollection<T> list, Func<T, bool> condition)
        {
            // Matches are copied to a list first, because removing items while enumerating the
            // collection would throw. The number of matches is returned.
            var removeList = list.Where(condition).ToList();
            foreach (var item in removeList)
            {
                list.Remove(item);
            }
            return removeList.Count;
        }

        public static List<T> FindAll<T>(this ObservableCollection<T> list, Func<T, bool> condition)
        {
            return list.Where(condition).ToList();
        }
    }
}
