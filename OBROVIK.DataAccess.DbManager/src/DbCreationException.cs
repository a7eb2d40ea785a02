/*
 * Exception that carries a message together with its inner cause.
 */
using System;

namespace OBROVIK.DataAccess.DbManager
{
    public class DbCreationException : Exception
    {
        public DbCreationException(string message, Exception inner) : base(message, inner) { }
    }
}
