/*
 * The item value a list is sorted by.
 */
namespace Shared.Enums
{
    public enum SortField
    {
        Number,
        Description
    }
}
