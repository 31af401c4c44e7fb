namespace Shared.Ordering.Elements.Auxiliary
{
    /// <summary>
    /// What the service tells of an item: its number, description, codes and search keys.
    /// </summary>
    public class ItemDetail
    {
        public string Number { get; set; }
        public string Description { get; set; }
        public string UPC1 { get; set; }
        public string UPC2 { get; set; }
        public string UPC3 { get; set; }
        public string UPC4 { get; set; }
        public string SearchKeys { get; set; }
        public string GroupColor { get; set; }
        public string GroupLink { get; set; }
    }
}
