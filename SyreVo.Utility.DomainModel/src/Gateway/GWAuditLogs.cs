/*
 * One audit log entry: event type, outcome, timestamp, user name and description.
 */
using System;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class GWAuditLogs
    {
        public EventType eventType { get; set; }
        public Outcome outcome { get; set; }
        public DateTime timeStamp { get; set; }
        public string userName { get; set; }
        public string description { get; set; }
    }
}
