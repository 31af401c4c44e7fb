namespace Shared.ViewCellModels.Totals
{
    /// <summary>
    /// A row of the totals screen: a block's header or one of its totals.
    /// </summary>
    public abstract class TotalViewCellModel
    {
    }
}
