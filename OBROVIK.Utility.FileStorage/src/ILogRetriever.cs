using System.Collections.Generic;
using OBROVIK.Utility.FileStorage.Models;

namespace OBROVIK.Utility.FileStorage
{
    public interface ILogRetriever
    {
        /// <summary>
        /// The latest lastN log files of this instance (all when null), newest first.
        /// </summary>
        IEnumerable<LogFile> GetLogs(int? lastN);
    }
}
