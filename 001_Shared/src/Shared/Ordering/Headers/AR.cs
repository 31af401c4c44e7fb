/*
 * Stores accounts-receivable headers with their cash and check amounts. The constructor sets
 * databaseWriter to a Writer that persists the AR through a Repository. The writer's Save skips a
 * locked or temporary AR, while ForceSave writes it regardless, and both record the returned ID.
 */
using Shared.Data.Interfaces;
using Shared.Data.Repositories;
using Shared.Ordering.Headers.Base;

namespace Shared.Ordering.Headers
{
    /// <summary>
    /// An accounts receivable entry: a header that collects payments for a customer.
    /// </summary>
    public class AR : Header
    {
        public AR() : base()
        {
            databaseWriter = new AR.Writer(this);
        }

        /// <summary>
        /// The key joins an "AR_" prefix, the ID, the creation time down to milliseconds and the
        /// DeviceId, separated by underscores.
        /// </summary>
        public override string Key => "AR_" + ID + "_" + Created.ToString("yyyyMMddHHmmssfff") + "_" + DeviceId;
        public float Cash { get; set; }
        public float Check { get; set; }
        public string CheckNumber { get; set; }

        public class Writer : IDatabaseWriter
        {
            private AR _ar;
            Repository<AR> repository = new Repository<AR>();

            public Writer(AR ar)
            {
                _ar = ar;
            }

            public void Save(bool applyModifiedDateTime = true)
            {
                // A locked or temporary AR is left unwritten here; ForceSave is the way past this
                // check.
                if (_ar.Locked || _ar.Temporary)
                    return;

                _ar.ID = repository.Save(_ar, applyModifiedDateTime);
            }

            public void ForceSave()
            {
                _ar.ID = repository.Save(_ar, false);
            }

            public void Remove()
            {
                repository.Delete(_ar);
            }

            public void ReportSynced()
            {
                repository.Update(_ar);
            }
        }
    }
}
