/*
 * Adds read-only accessors to SnmpVariableWrapper that return its ObjectIdentifier, Value and
 * ValueByte unchanged under other names. GetSnmpType folds the type into SnmpTypes: OctetString
 * stays OctetString and every other type becomes Other.
 */
namespace Zenvivia.Printing
{
    /// <summary>The accessor forms the auditors call.</summary>
    public partial class SnmpVariableWrapper
    {
        public string OID
        {
            get { return this.ObjectIdentifier; }
        }

        public string GetOid()
        {
            return this.ObjectIdentifier;
        }

        public object GetIVal()
        {
            return this.Value;
        }

        public byte[] GetValue()
        {
            return this.ValueByte;
        }

        public SnmpTypes GetSnmpType()
        {
            return this.Type == NetToolWorks.Snmp.SnmpVariableType.OctetString ? SnmpTypes.OctetString : SnmpTypes.Other;
        }
    }
}
