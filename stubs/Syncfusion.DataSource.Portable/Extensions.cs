// Stand-in for Syncfusion.DataSource.Extensions (Syncfusion.DataSource.Portable): ToList<T> on a
// non-generic IEnumerable, as GroupHeaderConverter calls it on a group's Items.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.DataSource.Extensions
{
    public static class EnumerableExtensions
    {
        public static List<T> ToList<T>(this IEnumerable source)
        {
            return source.Cast<T>().ToList();
        }
    }
}
