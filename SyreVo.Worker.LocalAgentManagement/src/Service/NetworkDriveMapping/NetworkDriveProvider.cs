/*
 * Hands out network drives on free letters, one caller at a time. A WMI watcher, started in the
 * constructor, signals a reset event whenever a network logical disk (DriveType 4) is deleted.
 * ClaimDrive scans A to Z for an unused letter under a lock, and when all 26 are taken it waits on
 * that event before scanning again. The drive is mapped inside the lock so two callers cannot pick
 * the same letter. Nothing in this class unmaps the returned drive.
 */
using OBROVIK.Utility.Ioc;
using SyreVo.Worker.LocalAgentManagement.Service.NetworkDriveMapping.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;

namespace SyreVo.Worker.LocalAgentManagement.Service.NetworkDriveMapping
{
    [ImplementationOf(typeof(INetworkDriveProvider))]
    public class NetworkDriveProvider : INetworkDriveProvider
    {
        /// <summary>
        /// DriveType 4 limits the events to network drives, so only a freed network letter wakes a
        /// waiting caller.
        /// </summary>
        private const string networkDriveCondition = "TargetInstance ISA 'Win32_LogicalDisk' AND TargetInstance.DriveType = 4";
        private const string instanceDeletionEvent = "__InstanceDeletionEvent";
        private readonly WqlEventQuery eventQuery;
        private readonly ManagementEventWatcher eventWatcher;

        /// <summary>
        /// Starts signalled and is reset before every scan, so it only records deletions seen after
        /// the latest scan.
        /// </summary>
        private readonly ManualResetEvent driveLetterAvailable = new ManualResetEvent(true);

        private readonly Object claimLockObject = new Object();

        public NetworkDriveProvider()
        {
            eventQuery = new WqlEventQuery()
            {
                EventClassName = instanceDeletionEvent,
                WithinInterval = TimeSpan.FromSeconds(1),
                Condition = networkDriveCondition,
            };

            eventWatcher = new ManagementEventWatcher(eventQuery);
            eventWatcher.EventArrived += OnNetworkDiskDeleted;
            eventWatcher.Start();
        }

        private void OnNetworkDiskDeleted(object sender, EventArrivedEventArgs e)
        {
            driveLetterAvailable.Set();
        }

        /// <summary>
        /// The range 65 to 90 gives the letters 'A' to 'Z' in order, so the lowest free letter is
        /// chosen first.
        /// </summary>
        private static readonly char[] allLetters = Enumerable.Range(65, 26).Select(i => (char)i).ToArray();

        private static IEnumerable<char> GetUsedDriveLetters()
        {
            // Logical drive strings have the form "C:\", so their first character, upper-cased, is
            // the letter in use.
            return Environment.GetLogicalDrives().Select(d => char.ToUpper(d[0]));
        }

        public NetworkDrive ClaimDrive(string networkPath, string username, string password)
        {
            NetworkDrive networkDrive = new NetworkDrive { NetworkPath = networkPath};

            lock (claimLockObject)
            {
                char candidate;
                while (true)
                {
                    // Resetting before the scan, not after it, means a deletion between the scan
                    // and WaitOne still leaves the event set, so the wait does not miss it.
                    driveLetterAvailable.Reset();
                    var used = GetUsedDriveLetters().ToArray();
                    candidate = allLetters.FirstOrDefault(c => !used.Contains(c));

                    // FirstOrDefault yields '\0' when every letter is used, which is the only case
                    // that leads to waiting.
                    if (candidate != 0)
                        break;

                    driveLetterAvailable.WaitOne();
                }

                networkDrive.LocalDriveLetter = candidate;
                // MapDrive throws Win32Exception if the share refuses the connection; the
                // exception leaves this method and releases the lock.
                networkDrive.MapDrive(username, password);
            }

            return networkDrive;
        }
    }
}
