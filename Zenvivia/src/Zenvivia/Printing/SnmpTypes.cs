/*
 * Two SNMP value kinds: octet strings, and all others.
 */
namespace Zenvivia.Printing
{
    public enum SnmpTypes
    {
        Other,
        OctetString
    }
}
