using System.Collections.Generic;
using System.Threading.Tasks;
using Lextm.SharpSnmpLib;
using Lextm.SharpSnmpLib.Messaging;

namespace KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp
{
    /// <summary>Sends SNMP requests to a device. A device that does not answer ends in
    /// <see cref="Lextm.SharpSnmpLib.Messaging.TimeoutException"/>; an agent refusing the request for its credentials
    /// (error-status authorizationError, or an SNMP v3 report such as wrong digest) gives <see cref="OperationStatus.AuthenticationFailed"/>.</summary>
    public class SnmpAdaptor
    {
        private const int AuthorizationError = 16;

        public Task<SnmpData> SendGetAsync(SnmpTarget target, string oid)
        {
            return Task.Run(() => Send(() => Messenger.Get(target.VersionCode, target.EndPoint, target.ReadCommunity, new[] { oid }, target.Timeout, target.Retry, target.Credentials)));
        }

        /// <summary>SET of one INTEGER object with the write community (or the v3 user).</summary>
        public Task<SnmpData> SendSetAsync(SnmpTarget target, string oid, int value)
        {
            return Task.Run(() => Send(() => Messenger.Set(target.VersionCode, target.EndPoint, target.WriteCommunity, oid, value, target.Timeout, target.Retry, target.Credentials)));
        }

        internal Task<SnmpData> SendWalkAsync(SnmpTarget target, string rootOid)
        {
            return Task.Run(() => Send(() => Messenger.Walk(target.VersionCode, target.EndPoint, target.ReadCommunity, rootOid, target.Timeout, target.Retry, target.Credentials)));
        }

        private static SnmpData Send(System.Func<IList<Variable>> request)
        {
            try
            {
                return new SnmpData(OperationStatus.Success, request());
            }
            catch (System.Exception e) when (e is ReportException || (e is ErrorException error && error.ErrorStatus == AuthorizationError))
            {
                return new SnmpData(OperationStatus.AuthenticationFailed, null);
            }
            catch (ErrorException)
            {
                return new SnmpData(OperationStatus.Error, null);
            }
        }
    }
}
