using Shared.Background.Abstracts;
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
        /// Null while no task can be made for the record; it then waits in the queue. No task kinds
        /// are written yet: they come with the service calls that send records.
        /// </summary>
        public static BackgroundTask Create(SendableEntity entity)
        {
            return null;
        }
    }
}
