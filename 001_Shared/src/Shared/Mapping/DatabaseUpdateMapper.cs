using System.Threading.Tasks;
using Shared.Data;
using Shared.Data.Repositories;
using Shared.Ordering.Elements;
using Shared.Ordering.Favorites;
using Shared.Ordering.Headers;

namespace Shared.Mapping
{
    /// <summary>
    /// Brings the local database to the current schema. The schema version is kept in the
    /// database's user_version.
    /// </summary>
    public class DatabaseUpdateMapper
    {
        public const int Version = 1;

        public bool Required
        {
            get
            {
                return Database.Instance.Connection.ExecuteScalar<int>("PRAGMA user_version") < Version;
            }
        }

        /// <summary>
        /// Creating a repository creates its table or adds the columns it lacks.
        /// </summary>
        public Task Update()
        {
            new Repository<Order>();
            new Repository<Item>();
            new Repository<AR>();
            new Repository<Payment>();
            new Repository<Favorite>();

            Database.Instance.Connection.Execute("PRAGMA user_version = " + Version);
            return Task.CompletedTask;
        }
    }
}
