/*
 * Stores a favorite as a sendable record. The constructor installs a Writer as databaseWriter, and
 * the writer saves, deletes or updates the favorite through its own Repository, writing back the
 * ID the repository returns.
 */
using Shared.Data.Interfaces;
using Shared.Data.Repositories;
using Shared.Transmission.Objects;

namespace Shared.Ordering.Favorites
{
    /// <summary>
    /// An item the rep marked as a favorite, sent to the service like other records.
    /// </summary>
    public class Favorite : SendableEntity
    {
        public Favorite()
        {
            databaseWriter = new Favorite.Writer(this);
        }

        public class Writer : IDatabaseWriter
        {
            private Favorite _favorite;
            Repository<Favorite> repository = new Repository<Favorite>();

            public Writer(Favorite favorite)
            {
                _favorite = favorite;
            }

            public void Save(bool applyModifiedDateTime = true)
            {
                _favorite.ID = repository.Save(_favorite, applyModifiedDateTime);
            }

            /// <summary>
            /// This always passes false for applyModifiedDateTime, unlike Save, whose default is
            /// true.
            /// </summary>
            public void ForceSave()
            {
                _favorite.ID = repository.Save(_favorite, false);
            }

            public void Remove()
            {
                repository.Delete(_favorite);
            }

            public void ReportSynced()
            {
                // This uses Update rather than Save, and no ID is written back.
                repository.Update(_favorite);
            }
        }
    }
}
