using System.Collections.Generic;
using Lextm.SharpSnmpLib;

namespace KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp
{
    /// <summary>Answer of an SNMP request: its status and the variables the agent returned.</summary>
    public class SnmpData
    {
        public SnmpData(OperationStatus opStatus, IList<Variable> variables)
        {
            OpStatus = opStatus;
            Variables = variables ?? new List<Variable>();
        }

        public OperationStatus OpStatus { get; }

        public IList<Variable> Variables { get; }
    }
}
