/*
 * Ranks background work; the task handler picks High before Normal before Low.
 */
namespace Shared.Background.Enums
{
    public enum BackgroundTaskPriority
    {
        Low,
        Normal,
        High
    }
}
