using System;
using Shared.Background.Abstracts;
using Shared.Background.Tasks;
using Shared.Ordering.Elements;
using Shared.Setup;
using Shared.Transmission.Objects;

namespace Shared.Background.Factories
{
    /// <summary>
    /// Makes the task that works an enqueued record. TemporaryAllowTaskCreation lets a send make
    /// tasks that are otherwise held back.
    /// </summary>
    public static class BackgroundTaskFactory
    {
        private static Settings settings;

        public static bool TemporaryAllowTaskCreation { get; set; }

        public static void Initialize(Settings settings)
        {
            BackgroundTaskFactory.settings = settings;
        }

        /// <summary>
        /// Null while no task can be made for the record; it then waits in the queue. An item of an
        /// order that has no details yet is looked up; the tasks that send records come with
        /// those service calls.
        /// </summary>
        public static BackgroundTask Create(SendableEntity entity)
        {
            if (entity is Item item && item.Details == null && item.Order != null)
                return new ItemLookupTask(settings, item.Order, item, DateTime.Now.Subtract(item.Modified).TotalMilliseconds);

            return null;
        }
    }
}
