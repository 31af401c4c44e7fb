namespace Shared.WebApi.Objects
{
    /// <summary>
    /// A sort a list offers; Direction is 1 ascending, -1 descending, 0 off.
    /// </summary>
    public class ItemBrowseSort
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public int Direction { get; set; }
    }
}
