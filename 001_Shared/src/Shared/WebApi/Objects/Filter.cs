using System.Collections.Generic;
using Shared.Ordering.Auxiliary;

namespace Shared.WebApi.Objects
{
    /// <summary>
    /// The categories an item search is limited to.
    /// </summary>
    public class Filter
    {
        public Filter()
        {
        }

        public Filter(List<Category> categories)
        {
            Categories = categories;
        }

        public List<Category> Categories { get; set; } = new List<Category>();
    }
}
