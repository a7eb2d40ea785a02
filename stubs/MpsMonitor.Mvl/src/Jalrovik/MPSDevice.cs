// Stand-in for MpsMonitor.Mvl (not served on NuGet), written for SyreVo: the printer to scan and how to reach it.
using System;
using System.Collections;
using Lextm.SharpSnmpLib;
using MpsMonitor.Mvl.Jalrovik.IMVPublicAsync;

namespace MpsMonitor.Mvl.Jalrovik
{
    public class MPSDevice : IDevice
    {
        public string IpAddress { get; set; }

        public TimeSpan TotalOperationTimeOut { get; set; }

        public TimeSpan GetTimeOut { get; set; }

        public TimeSpan WalkTimeOut { get; set; }

        public VersionCode VersionCode { get; set; }

        public Hashtable TargetInfo { get; set; }
    }
}
