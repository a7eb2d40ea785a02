/*
 * Appends one formatted line per message to a text file, taking the writer side of a
 * ReaderWriterLock for each file access so concurrent threads write one at a time. An empty path
 * leaves the logger disabled and pathless; the two-argument constructor then sets the flag
 * explicitly. Log formats and appends the message, swallowing every error so logging does not
 * throw to the caller. ResetLogFile deletes the file once it reaches the size limit and logs that
 * it did.
 */
namespace Zenvivia.Printing
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Threading;

    public class Logger
    {
        private string logFilePath;
        private string machineName;
        private bool enabled;
        /// <summary>
        /// Size limit in whole megabytes, checked by ResetLogFile.
        /// </summary>
        private int maxLogSizeInMegabytes = 5;
        private ReaderWriterLock fileLock = new ReaderWriterLock();

        public Logger(string fullPathToLogFile)
        {
            if (!string.IsNullOrEmpty(fullPathToLogFile))
            {
                this.machineName = GetMachineName();
                this.enabled = true;
                this.logFilePath = fullPathToLogFile;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Applied after the one-argument constructor, so enabled can be true with no path; Log
        /// still writes nothing then because it also checks the path.
        /// </summary>
        public Logger(string fullPathToLogFile, bool enabled) : this(fullPathToLogFile)
        {
            this.enabled = enabled;
        }

        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        public void ResetLogFile()
        {
            // Waits up to 10000 ms for the writer lock; here a timeout exception reaches the
            // caller, unlike in Log.
            this.fileLock.AcquireWriterLock(0x2710);
            try
            {
                // The size is integer-divided by 1024 twice, so a 5,242,880-byte file counts as 5
                // MB and is deleted, while 5,242,879 bytes counts as 4 and is kept.
                if (File.Exists(this.logFilePath) && ((new FileInfo(this.logFilePath).Length / 0x400 / 0x400) >= this.maxLogSizeInMegabytes))
                {
                    File.Delete(this.logFilePath);
                    // Log takes the same writer lock again on this thread; ReaderWriterLock allows
                    // that nested acquisition, so the call does not block.
                    this.Log(string.Format("Log file reset after reaching {0} MB", this.maxLogSizeInMegabytes));
                }
            }
            finally
            {
                this.fileLock.ReleaseWriterLock();
            }
        }

        public void Log(string info)
        {
            try
            {
                // Disabled or pathless loggers return without touching the lock.
                if (this.Enabled && !string.IsNullOrEmpty(this.logFilePath))
                {
                    this.fileLock.AcquireWriterLock(0x2710);
                    try
                    {
                        string text = this.FormatLine(info);
                        // Write errors are swallowed and the finally still releases the lock; a
                        // lock timeout is caught by the outer catch instead.
                        Native.AppendTextToFile(this.logFilePath, text);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        this.fileLock.ReleaseWriterLock();
                    }
                }
            }
            catch
            {
            }
        }

        private string FormatLine(string c)
        {
            string str;
            if (!string.IsNullOrEmpty(this.machineName))
            {
                // Line format is host name, local time as HH:mm:ss.fff, managed thread id and
                // message, ending in CRLF; the host name is looked up again for every line.
                str = GetMachineName() + "," + DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + "," + Thread.CurrentThread.ManagedThreadId + "," + c + "\r\n";
            }
            else
            {
                str = this.machineName;
            }
            return str;
        }

        private static string GetMachineName()
        {
            string str = "LONGNAME";
            try
            {
                // Falls back to Environment.MachineName when the DNS host name lookup throws.
                str = Dns.GetHostName();
            }
            catch (Exception)
            {
                str = Environment.MachineName;
            }
            return str;
        }
    }
}
