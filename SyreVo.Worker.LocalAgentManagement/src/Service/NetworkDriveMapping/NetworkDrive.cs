/*
 * Maps a network share to a local drive letter and unmaps it again through the Windows networking
 * API in mpr.dll. The drive letter and network path must be set before MapDrive or UnmapDrive is
 * called, because both build their arguments from them. Any nonzero error code from the API
 * becomes a Win32Exception.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreVo.Worker.LocalAgentManagement.Service.NetworkDriveMapping
{
    public class NetworkDrive
    {
        /// <summary>
        /// The ANSI entry point is bound by name, so strings are marshalled as single-byte text.
        /// </summary>
        [DllImport("mpr.dll", EntryPoint = "WNetAddConnection2A")]
        static extern int WNetAddConnection2A(ref StructNetResource pstNetRes, string psPassword, string psUsername, int piFlags);

        [DllImport("mpr.dll", EntryPoint = "WNetCancelConnection2A")]
        static extern int WNetCancelConnection2A(string psName, int piFlags, int pfForce);

        /// <summary>
        /// The field order follows the native NETRESOURCE structure the API reads; reordering the
        /// fields would misalign the marshalled data.
        /// </summary>
        struct StructNetResource
        {
            public int iScope;
            public int iType;
            public int iDisplayType;
            public int iUsage;
            public string sLocalName;
            public string sRemoteName;
            public string sComment;
            public string sProvider;
        }

        public char LocalDriveLetter
        {
            set
            {
                // Lower-case input is accepted and stored upper-cased, so 'e' becomes 'E';
                // anything outside A to Z throws ArgumentException.
                char disk = char.ToUpper(value);

                if (disk < 'A' || disk > 'Z') throw new ArgumentException("Invalid disk name");

                driveLetter = disk;
            }
            get
            {
                return driveLetter;
            }
        }

        public string LocalDriveName
        {
            get
            {
                return LocalDriveLetter + ":";
            }
        }

        public string NetworkPath
        {
            set
            {
                // Trailing back or forward slashes are removed, so a path ending in "\share\" is
                // stored ending in "\share"; a null value throws on TrimEnd.
                networkPath = value.TrimEnd(new char[] { '\\', '/' });
            }
            get
            {
                return networkPath;
            }
        }

        private char driveLetter;
        private string networkPath;

        public void MapDrive(string username, string password)
        {
            const int RESOURCETYPE_DISK = 1;
            const int RESOURCE_GLOBALNET = 2;
            const int RESOURCEDISPLAYTYPE_SHARE = 3;
            const int RESOURCEUSAGE_CONNECTABLE = 1;

            StructNetResource networkResource = new StructNetResource()
            {
                iScope = RESOURCE_GLOBALNET, // Global network
                iType = RESOURCETYPE_DISK, // Disk
                iDisplayType = RESOURCEDISPLAYTYPE_SHARE, // The type of resource for display.
                iUsage = RESOURCEUSAGE_CONNECTABLE, // Can connect
                sRemoteName = this.NetworkPath,
                sLocalName = this.LocalDriveName,
            };

            // Flags of 0 ask for a plain connection, with the credentials passed as given.
            int result = WNetAddConnection2A(ref networkResource, password, username, 0);

            // A positive result is a Windows error code, which Win32Exception turns into its
            // system message.
            if (result > 0)
            {
                throw new System.ComponentModel.Win32Exception(result);
            }
        }

        public void UnmapDrive(bool force)
        {
            // Cancels by the local drive name first and, if that fails, retries by the network
            // path so a connection made without a letter is also dropped; force is sent as 1 or 0.
            int result = WNetCancelConnection2A(this.LocalDriveName, 0, Convert.ToInt32(force));

            if (result != 0)
            {
                result = WNetCancelConnection2A(this.NetworkPath, 0, Convert.ToInt32(force));
            }

            if (result > 0)
            {
                throw new System.ComponentModel.Win32Exception(result);
            }
        }
    }
}
