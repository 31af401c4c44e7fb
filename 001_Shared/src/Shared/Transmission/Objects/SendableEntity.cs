using System;
using Shared.Background.Tasks;
using Shared.Data.Objects;

namespace Shared.Transmission.Objects
{
    /// <summary>
    /// A stored row that is sent to the service. RequiresSync stays set until a background task
    /// reports it synced.
    /// </summary>
    public class SendableEntity : DatabaseEntity
    {
        public bool RequiresSync { get; set; }
        public DateTime SentOn { get; set; }

        /// <summary>
        /// Marks the row for sending, writing the flag when it changes, and queues it.
        /// </summary>
        public void Sync()
        {
            if (!RequiresSync)
            {
                RequiresSync = true;
                databaseWriter?.Save(false);
            }

            BackgroundTaskHandler.Enqueue(this);
        }

        /// <summary>
        /// Clears the flag once the service has the row, and writes that through the row's writer.
        /// </summary>
        public void ReportSynced()
        {
            RequiresSync = false;
            databaseWriter?.ReportSynced();
        }
    }
}
