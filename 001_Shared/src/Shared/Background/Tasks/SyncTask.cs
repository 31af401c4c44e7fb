using System;
using System.Threading.Tasks;
using Shared.Background.Abstracts;
using Shared.Transmission.Objects;

namespace Shared.Background.Tasks
{
    /// <summary>
    /// Sends one stored record of a kind (Order, Item, AR, Payment, Favorite) and marks it synced.
    /// A failed or unanswered send leaves it queued for the next round.
    /// </summary>
    public class SyncTask : BackgroundTask
    {
        private SendableEntity entity;
        private string kind;
        private Func<Task<bool>> send;

        public SyncTask(SendableEntity entity, string kind, Func<Task<bool>> send)
        {
            this.entity = entity;
            this.kind = kind;
            this.send = send;
        }

        public override string Key
        {
            get
            {
                return "SY-" + kind + "-" + entity.ID;
            }
        }

        public override async Task<bool> Process()
        {
            try
            {
                if (!await send())
                    return false;
            }
            catch
            {
                return false;
            }

            entity.ReportSynced();
            return true;
        }
    }
}
