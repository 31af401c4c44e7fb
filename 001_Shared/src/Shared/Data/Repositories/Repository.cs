/*
 * Generic data access for one DatabaseEntity type over a Database's SQLite connection, by default
 * the shared Database.Instance. Construction creates the table for T, so a repository must be
 * built before any query on that table. The methods wrap sqlite-net table queries, lookups by
 * primary key, inserts, updates and deletes. Save chooses between insert and update from the
 * entity's ID.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using SQLite;
using Shared.Data.Interfaces;
using Shared.Data.Objects;

namespace Shared.Data.Repositories
{
    public class Repository<T> : IRepository<T> where T : DatabaseEntity, new()
    {
        Database _database;

        static Object databaseLocker = new Object();

        SQLiteConnection connection
        {
            get
            {
                return _database?.Connection;
            }
        }

        public Repository() : this(Database.Instance)
        {
        }

        public Repository(Database database)
        {
            _database = database;
            Construct();
        }

        public void Construct()
        {
            // CreateTable does nothing destructive when the table already exists; sqlite-net adds
            // any columns that T has and the table lacks.
            connection.CreateTable<T>();
        }

        /// <summary>
        /// A call with no arguments binds here rather than to the overload below, whose predicate
        /// is optional. Both return every row.
        /// </summary>
        public List<T> Get()
        {
            return new List<T>(connection.Table<T>());            
        }

        // Expression<Func<T, bool>> predicate   
        //      i.e.  i => i.ID == item.ID
        public List<T> Get(Expression<Func<T, bool>> predicate = null)
        {
            TableQuery<T> table = connection.Table<T>();
            if (predicate != null)
            {
                table = table.Where(predicate);
            }

            return table.ToList();
        }

        /// <summary>
        /// Returns the query without running it, so the caller can add ordering, paging or further
        /// filters before sqlite-net executes it.
        /// </summary>
        public TableQuery<T> GetTableQuery(Expression<Func<T, bool>> predicate = null)
        {
            TableQuery<T> tableQuery = connection.Table<T>();
            if (predicate != null)
            {
                tableQuery = tableQuery.Where(predicate);
            }
            return tableQuery;
        }

        /// <summary>
        /// Runs raw SQL and maps each result row onto T by column name.
        /// </summary>
        public List<T> Test(string query)
        {
            return connection.Query<T>(query);
        }

        /// <summary>
        /// Looks up the row by primary key.
        /// </summary>
        public T Get(long id)
        {
            return connection.Find<T>(id);
        }

        // Expression<Func<T, bool>> predicate   
        //      i.e.  i => i.ID == item.ID
        public T Find(Expression<Func<T, bool>> predicate = null)
        {
            TableQuery<T> table = connection.Table<T>();
            if (predicate != null)
            {
                table = table.Where(predicate);
            }            
            return table.FirstOrDefault();
        }

        /// <summary>
        /// An ID of zero or less means the entity has not been stored yet; new objects start at 0.
        /// Insert lets SQLite assign the auto-increment key, and sqlite-net writes it back into ID,
        /// so 0 becomes, say, 7. A positive ID updates the row with that key.
        /// </summary>
        public long Save(T entity, bool applyModifiedDateTime)
        {
            if (applyModifiedDateTime)
            {
                entity.Modified = DateTime.Now;
            }

            if (entity.ID <= 0)
            {
                entity.ID = Insert(entity);                
            }
            else
            {
                entity.ID = Update(entity);
            }

            return entity.ID;
        }

        public long Insert(T entity)
        {
            connection.Insert(entity);
            return entity.ID;
        }

        public long Update(T entity)
        {
            connection.Update(entity);
            return entity.ID;
        }

        public void Delete(T entity)
        {
            connection.Delete(entity);
        }

        /// <summary>
        /// Only a non-null predicate deletes anything; called with no predicate, the method removes
        /// no rows.
        /// </summary>
        public void Delete(Expression<Func<T, bool>> predicate = null)
        {
            TableQuery<T> table = connection.Table<T>();
            if (predicate != null)
            {
                table.Delete(predicate);
            }
        }
    }
}
