/*
 * Exception wrapping an inner cause, with a settable SourceFile string.
 */
using System;

namespace OBROVIK.DataAccess.DbManager
{
    public class SqlTransactionException : Exception {
        public string SourceFile { get; set; }

        public SqlTransactionException(string message, Exception inner) : base(message, inner) { }
    }
}
