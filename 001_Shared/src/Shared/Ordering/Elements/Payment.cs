/*
 * Stores a payment row tied to an AR record. The constructor gives the base class's databaseWriter
 * a Writer, and that writer saves, force-saves, deletes or updates the payment through its own
 * Repository.
 */
using Newtonsoft.Json;
using Shared.Data.Interfaces;
using Shared.Data.Repositories;
using Shared.Ordering.Headers;
using Shared.Transmission.Objects;

namespace Shared.Ordering.Elements
{
    /// <summary>
    /// A payment on an AR record, stored with the record's ID as ParentID.
    /// </summary>
    public class Payment : SendableEntity
    {
        public Payment()
        {
            databaseWriter = new Payment.Writer(this);
        }

        public long ParentID { get; set; }

        /// <summary>
        /// This property is neither stored in the table nor serialized, so ParentID is what links a
        /// stored payment to its AR.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public AR AR { get; set; }

        public class Writer : IDatabaseWriter
        {
            private Payment _payment;
            Repository<Payment> repository = new Repository<Payment>();

            public Writer(Payment payment)
            {
                _payment = payment;
            }

            public void Save(bool applyModifiedDateTime = true)
            {
                // The ID the repository returns is written back, so after its first save the
                // payment carries the stored row's ID.
                _payment.ID = repository.Save(_payment, applyModifiedDateTime);
            }

            public void ForceSave()
            {
                _payment.ID = repository.Save(_payment, false);
            }

            public void Remove()
            {
                repository.Delete(_payment);
            }

            public void ReportSynced()
            {
                repository.Update(_payment);
            }
        }
    }
}
