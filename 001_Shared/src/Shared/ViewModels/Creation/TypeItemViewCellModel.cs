namespace Shared.ViewModels.Creation
{
    /// <summary>
    /// One choice of the order type prompt.
    /// </summary>
    public class TypeItemViewCellModel
    {
    }
}
