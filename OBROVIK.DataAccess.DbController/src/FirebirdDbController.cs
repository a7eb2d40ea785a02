/*
 * Implements IDbController on one FbConnection that is opened in the constructor and kept until
 * Dispose. Every command is built by CreateCommand on that connection and bound to the current
 * transaction field, which is null outside BeginTransaction and Commit. The state field tells
 * Dispose whether a transaction is still uncommitted and must be rolled back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Controller.Enums;

namespace OBROVIK.DataAccess.DbController
{
    /// <summary>
    /// <see cref="IDbController"/> over one Firebird connection.
    /// </summary>
    public class FirebirdDbController : IDbController
    {
        private readonly FbConnection connection;

        private FbTransaction transaction;

        /// <summary>
        /// Moves from NoTransaction to InTransaction on BeginTransaction and to Committed on
        /// Commit; a later BeginTransaction sets InTransaction again.
        /// </summary>
        private ControllerState state = ControllerState.NoTransaction;

        public FirebirdDbController(string connectionString)
        {
            connection = new FbConnection(connectionString);
            connection.Open();
        }

        public IDbDataParameter CreateParameter(string name, object value)
        {
            if (value is Enum)
            {
                // Enums are sent as their underlying integer, e.g. member 3 of a byte-based enum
                // becomes (byte)3; null becomes DBNull.Value.
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            }

            return new FbParameter(name, value ?? DBNull.Value);
        }

        public int ExecuteNonQuery(string sql, params IDbDataParameter[] parameters)
        {
            using (FbCommand command = CreateCommand(sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(string sql, params IDbDataParameter[] parameters)
        {
            using (FbCommand command = CreateCommand(sql, parameters))
            {
                object result = command.ExecuteScalar();
                // A database NULL comes back as C# null.
                return result == DBNull.Value ? null : result;
            }
        }

        public T Select<T>(string sql, Func<IDataReader, T> converter)
        {
            return Select(sql, null, converter);
        }

        public T Select<T>(string sql, IDbDataParameter[] parameters, Func<IDataReader, T> converter)
        {
            using (FbCommand command = CreateCommand(sql, parameters))
            using (FbDataReader reader = command.ExecuteReader())
            {
                // The converter gets the reader before any row is read and must call Read itself;
                // reader and command are disposed when it returns, so it must copy out what it
                // needs.
                return converter(reader);
            }
        }

        public List<T> SelectMultiple<T>(string sql, IDbDataParameter[] parameters, Func<IDataReader, T> rowConverter)
        {
            return Select(sql, parameters, reader =>
            {
                var result = new List<T>();
                while (reader.Read())
                {
                    result.Add(rowConverter(reader));
                }

                return result;
            });
        }

        public void BeginTransaction()
        {
            // Commands created after this pick up the transaction in CreateCommand.
            transaction = connection.BeginTransaction();
            state = ControllerState.InTransaction;
        }

        public void Commit()
        {
            transaction?.Commit();
            transaction = null;
            state = ControllerState.Committed;
        }

        public void Dispose()
        {
            // Only an uncommitted transaction is rolled back; after Commit the field is already
            // null.
            if (state == ControllerState.InTransaction)
            {
                transaction?.Rollback();
            }

            transaction?.Dispose();
            connection.Dispose();
        }

        private FbCommand CreateCommand(string sql, IDbDataParameter[] parameters)
        {
            // Binds the command to the transaction field, so statements outside a transaction pass
            // null.
            var command = new FbCommand(sql, connection, transaction);
            if (parameters != null)
            {
                foreach (IDbDataParameter parameter in parameters)
                {
                    // a copy: callers hand the same parameters to several commands (the device list's page and count queries)
                    command.Parameters.Add(parameter is ICloneable cloneable ? cloneable.Clone() : parameter);
                }
            }

            return command;
        }
    }
}
