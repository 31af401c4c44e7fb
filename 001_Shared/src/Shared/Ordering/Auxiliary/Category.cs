namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// An item category. HasSubcategories and BrowseResults tell how a tap on it opens;
    /// a selectable one can be picked to add all its items, a deletable one removed.
    /// </summary>
    public class Category
    {
        public Category()
        {
        }

        public Category(string id)
        {
            ID = id;
        }

        public string ID { get; set; }
        public string Description { get; set; }
        public bool HasSubcategories { get; set; }
        public bool BrowseResults { get; set; }
        public bool IsSelectable { get; set; }
        public bool IsDeletable { get; set; }
    }
}
