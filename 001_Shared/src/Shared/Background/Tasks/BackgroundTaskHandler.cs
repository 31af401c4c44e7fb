using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Shared.Background.Abstracts;
using Shared.Background.Factories;
using Shared.Transmission.Objects;
using static Shared.Delegates.Delegates;

namespace Shared.Background.Tasks
{
    /// <summary>
    /// The queue of records to work in the background. A record waits until the factory makes its
    /// task; tasks run one at a time, highest priority first, until each reports done. Aggressive
    /// drops the pause between rounds.
    /// </summary>
    public static class BackgroundTaskHandler
    {
        private static readonly object locker = new object();
        private static readonly List<SendableEntity> waiting = new List<SendableEntity>();
        private static readonly List<BackgroundTask> tasks = new List<BackgroundTask>();
        private static bool stopping;
        private static bool stopAwaiting;

        public static bool Aggressive { get; set; }

        public static bool IsRunning { get; private set; }

        public static bool TasksInQueue
        {
            get
            {
                return Count > 0;
            }
        }

        private static int Count
        {
            get
            {
                lock (locker)
                {
                    return waiting.Count + tasks.Count;
                }
            }
        }

        public static void Enqueue(SendableEntity entity)
        {
            lock (locker)
            {
                if (!waiting.Contains(entity))
                    waiting.Add(entity);
            }
        }

        public static void Clear()
        {
            lock (locker)
            {
                waiting.Clear();
                tasks.Clear();
            }
        }

        public static void Start()
        {
            if (IsRunning)
                return;

            IsRunning = true;
            stopping = false;
            run();
        }

        /// <summary>
        /// Asks the queue to stop after the running task and waits up to timeoutMillis for it.
        /// Queued work stays.
        /// </summary>
        public static async Task Stop(int timeoutMillis)
        {
            stopping = true;

            for (int waited = 0; IsRunning && waited < timeoutMillis; waited += 50)
                await Task.Delay(50);
        }

        /// <summary>
        /// Waits until the queue is empty or StopAwaiting is called, reporting each new count.
        /// </summary>
        public static async Task AwaitCompletion(OnCounterChangedDelegate onCounterChanged)
        {
            stopAwaiting = false;
            int last = -1;

            while (!stopAwaiting)
            {
                int count = Count;
                if (count != last)
                {
                    last = count;
                    onCounterChanged?.Invoke(count);
                }

                if (count == 0)
                    break;

                await Task.Delay(100);
            }
        }

        public static void StopAwaiting()
        {
            stopAwaiting = true;
        }

        private static async void run()
        {
            while (!stopping)
            {
                BackgroundTask task = next();

                if (task == null)
                {
                    await Task.Delay(Aggressive ? 100 : 2000);
                    continue;
                }

                if (await task.Process())
                {
                    task.Complete();
                    lock (locker)
                    {
                        tasks.Remove(task);
                    }
                }
                else
                {
                    // A task that is not done goes behind the others of its priority.
                    lock (locker)
                    {
                        if (tasks.Remove(task))
                            tasks.Add(task);
                    }
                    if (!Aggressive)
                        await Task.Delay(1000);
                }
            }

            IsRunning = false;
        }

        /// <summary>
        /// Turns waiting records into tasks where the factory can, dropping a task whose key is
        /// queued already, then picks the ready task of highest priority.
        /// </summary>
        private static BackgroundTask next()
        {
            lock (locker)
            {
                foreach (SendableEntity entity in waiting.ToList())
                {
                    BackgroundTask created = BackgroundTaskFactory.Create(entity);
                    if (created == null)
                        continue;

                    waiting.Remove(entity);
                    if (!tasks.Any(x => x.Key == created.Key))
                        tasks.Add(created);
                }

                return tasks.Where(x => x.ReadyToProcess).OrderByDescending(x => x.Priority).FirstOrDefault();
            }
        }
    }
}
