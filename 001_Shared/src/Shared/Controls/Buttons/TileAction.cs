namespace Shared.Controls.Buttons
{
    /// <summary>
    /// What an item tile's action button does: Action names it ("items", "lists"), Property is
    /// its argument, such as a category id.
    /// </summary>
    public class TileAction
    {
        public string Action { get; set; }
        public string Property { get; set; }
    }
}
