// Stand-in for Lextm.SharpSnmpLib (not served on NuGet), written for SyreVo: raised when the agent gives
// no answer within the timeout (also what a wrong community gives, since agents drop such requests); the agent's
// error-status; an SNMP v3 agent's report.
using System.Net;

namespace Lextm.SharpSnmpLib.Messaging
{
    public class TimeoutException : System.Exception
    {
        public TimeoutException(IPEndPoint agent, int timeout)
            : base($"SNMP request to {agent} timed out after {timeout} ms")
        {
            Agent = agent;
            Timeout = timeout;
        }

        public IPEndPoint Agent { get; }

        public int Timeout { get; }
    }

    /// <summary>The agent answered with a non-zero error-status (e.g. 2 noSuchName in SNMP v1).</summary>
    public class ErrorException : System.Exception
    {
        public ErrorException(int errorStatus, int errorIndex)
            : base($"SNMP agent answered error-status {errorStatus} at index {errorIndex}")
        {
            ErrorStatus = errorStatus;
            ErrorIndex = errorIndex;
        }

        public int ErrorStatus { get; }

        public int ErrorIndex { get; }
    }

    /// <summary>An SNMP v3 agent answered with a report (e.g. usmStatsWrongDigests for a wrong password) instead of a response.</summary>
    public class ReportException : System.Exception
    {
        public ReportException(IPEndPoint agent, string report)
            : base($"SNMP agent {agent} answered with report {report}")
        {
            Report = report;
        }

        public string Report { get; }
    }
}
