/*
 * Exception that keeps the failing SQL text as read-only data, plus a settable SourceFile string.
 */
using System;

namespace OBROVIK.DataAccess.DbManager
{
    public class SqlStatementException : Exception
    {
        private string sqlStatement;
        public string SqlStatement => sqlStatement;

        public string SourceFile { get; set; }

        public SqlStatementException(string message, string sqlStatement, Exception inner)
          : base(message, inner)
        {
            this.sqlStatement = sqlStatement;
        }
    }
}
