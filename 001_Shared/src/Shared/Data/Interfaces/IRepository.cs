/*
 * Contract for per-type SQLite table access. It reads by id, by predicate or by raw query, and
 * deletes by entity or by predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SQLite;

namespace Shared.Data.Interfaces
{
    /// <summary>
    /// Table access for one stored type.
    /// </summary>
    public interface IRepository<T> where T : new()
    {
        void Construct();
        List<T> Get();
        /// <summary>
        /// A call with no argument binds to the parameterless Get above, because C# prefers the
        /// overload that needs no default arguments.
        /// </summary>
        List<T> Get(Expression<Func<T, bool>> predicate = null);
        /// <summary>
        /// Returns the SQLite TableQuery itself, so callers can add ordering or paging before it
        /// runs.
        /// </summary>
        TableQuery<T> GetTableQuery(Expression<Func<T, bool>> predicate = null);
        List<T> Test(string query);
        T Get(long id);
        T Find(Expression<Func<T, bool>> predicate = null);
        long Save(T entity, bool applyModifiedDateTime);
        long Insert(T entity);
        long Update(T entity);
        void Delete(T entity);
        void Delete(Expression<Func<T, bool>> predicate = null);
    }
}
