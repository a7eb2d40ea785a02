/*
 * Holds one competitor alert table entry: an integer code and five strings, set once through the
 * constructor and read-only from outside. LoadCompetitor fills them from XML tags, and Find
 * matches entries by Code alone.
 */
using System;

namespace SyreVo.Worker.EvriZa.Services.Conf
{
    internal class AlertStatusIdentifierCompetitorModel
    {
        public AlertStatusIdentifierCompetitorModel(int code, string statusId, string detail, string category, string type, string subCode)
        {
            Code = code;
            StatusId = statusId;
            Detail = detail;
            Category = category;
            Type = type;
            SubCode = subCode;
        }

        public int Code { get; private set; }

        public string StatusId { get; private set; }

        public string Detail { get; private set; }

        public string Category { get; private set; }

        public string Type { get; private set; }

        public string SubCode { get; private set; }
    }
}
