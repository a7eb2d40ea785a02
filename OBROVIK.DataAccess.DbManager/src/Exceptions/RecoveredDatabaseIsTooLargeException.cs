/*
 * Defines an exception that carries only a caller-supplied message, passed to Exception.
 */
namespace OBROVIK.DataAccess.DbManager.Exceptions
{
    using System;

    public class RecoveredDatabaseIsTooLargeException : Exception
    {
        public RecoveredDatabaseIsTooLargeException(string message)
            : base(message)
        {
        }
    }
}
