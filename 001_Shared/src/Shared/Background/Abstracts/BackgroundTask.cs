using System.Threading.Tasks;
using Shared.Background.Enums;

namespace Shared.Background.Abstracts
{
    /// <summary>
    /// One piece of background work. Process returns true when the work is done; otherwise it is
    /// tried again later. Tasks with the same Key are the same work.
    /// </summary>
    public abstract class BackgroundTask
    {
        public virtual bool ReadyToProcess
        {
            get
            {
                return true;
            }
        }

        public abstract string Key { get; }

        public virtual BackgroundTaskPriority Priority
        {
            get
            {
                return BackgroundTaskPriority.Normal;
            }
        }

        public virtual void Complete()
        {
        }

        public abstract Task<bool> Process();
    }
}
