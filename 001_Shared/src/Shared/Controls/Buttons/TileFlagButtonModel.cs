namespace Shared.Controls.Buttons
{
    /// <summary>
    /// A flag button shown on an item tile.
    /// </summary>
    public class TileFlagButtonModel
    {
    }
}
