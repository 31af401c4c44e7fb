namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// Settings of a category list: SearchType is "startswith" or a contains search.
    /// </summary>
    public class CategorySet
    {
        public string SearchType { get; set; }
    }
}
