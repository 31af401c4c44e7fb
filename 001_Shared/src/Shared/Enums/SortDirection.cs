/*
 * Direction applied when sorting a list.
 */
namespace Shared.Enums
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
