/*
 * Contract for running SQL on one open connection: parameters come from CreateParameter,
 * statements run through the execute and select methods, and BeginTransaction and Commit bracket a
 * transaction that later commands join until Commit.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace OBROVIK.DataAccess.DbController.Controller
{
    /// <summary>
    /// Executes SQL against one open connection; commands after <see cref="BeginTransaction"/> run in that transaction.
    /// </summary>
    public interface IDbController : IDisposable
    {
        IDbDataParameter CreateParameter(string name, object value);

        int ExecuteNonQuery(string sql, params IDbDataParameter[] parameters);

        object ExecuteScalar(string sql, params IDbDataParameter[] parameters);

        T Select<T>(string sql, Func<IDataReader, T> converter);

        T Select<T>(string sql, IDbDataParameter[] parameters, Func<IDataReader, T> converter);

        List<T> SelectMultiple<T>(string sql, IDbDataParameter[] parameters, Func<IDataReader, T> rowConverter);

        void BeginTransaction();

        void Commit();
    }
}
