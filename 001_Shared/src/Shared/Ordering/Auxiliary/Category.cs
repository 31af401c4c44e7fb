namespace Shared.Ordering.Auxiliary
{
    /// <summary>
    /// An item category. HasSubcategories and BrowseResults tell how a tap on it opens.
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
    }
}
