namespace Shared.Controls.Buttons
{
    /// <summary>
    /// An action button shown on an item tile.
    /// </summary>
    public class TileActionViewModel
    {
        public TileAction TileAction { get; set; }
        public string Text { get; set; }
    }
}
