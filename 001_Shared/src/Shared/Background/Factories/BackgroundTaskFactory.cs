using System;
using Shared.Background.Abstracts;
using Shared.Background.Tasks;
using Shared.Ordering.Elements;
using Shared.Ordering.Favorites;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.Transmission.Objects;
using Shared.WebApi;
using Shared.WebApi.Objects;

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
        /// order that has no details yet is looked up. In offline mode records wait until a send
        /// allows their tasks.
        /// </summary>
        public static BackgroundTask Create(SendableEntity entity)
        {
            if (entity is Item lookup && lookup.Details == null && lookup.Order != null)
                return new ItemLookupTask(settings, lookup.Order, lookup, DateTime.Now.Subtract(lookup.Modified).TotalMilliseconds);

            if (settings == null || (settings.IsOffline && !TemporaryAllowTaskCreation))
                return null;

            var proxy = new WebApiSend();
            switch (entity)
            {
                case Order order:
                    return new SyncTask(order, "Order", () => proxy.Sync(settings.User, "Order", "", new OrderPackage(order)));
                case Item item:
                    return new SyncTask(item, "Item", () => proxy.Sync(settings.User, "Item", item.Order?.Key, new ItemPackage(item)));
                case AR ar:
                    return new SyncTask(ar, "AR", () => proxy.Sync(settings.User, "AR", "", new ARPackage(ar)));
                case Payment payment:
                    return new SyncTask(payment, "Payment", () => proxy.Sync(settings.User, "Payment", payment.AR?.Key, payment));
                case Favorite favorite:
                    return new SyncTask(favorite, "Favorite", () => proxy.Sync(settings.User, "Favorite", "", favorite));
            }
            return null;
        }
    }
}
