using System;
using System.Data.Common;

namespace OBROVIK.Utility.DomainModel.Exceptions
{
    public static class ExceptionsHelper
    {
        /// <summary>Rethrows a database error (the exception or one of its inner exceptions), which callers must not swallow.</summary>
        public static void ThrowIfDatabaseNotAvaileble(Exception exception)
        {
            for (var current = exception; current != null; current = current.InnerException)
            {
                if (current is DbException)
                {
                    throw exception;
                }
            }
        }
    }
}
