/*
 * Builds the parameter arrays for the device statements, creating each parameter through the
 * supplied IDbController under the name its @ placeholder uses. Most helpers pass values straight
 * through. The proxy helper alone encrypts the password, with the same shared instance
 * DeviceConvertor uses to decrypt it.
 */
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.DomainModel.Service;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using System.Collections.Generic;
using System.Data;
using System;

namespace SyreVo.DataAccess.Data.Device.Helper
{
    class DbParamsHelper : BaseDbParamsHelper
    {
        /// <summary>
        /// Must stay the same algorithm and instance setup as the decryptor in DeviceConvertor, or
        /// stored proxy passwords could not be read back.
        /// </summary>
        static readonly IEncryption Encryptor = EncryptWithRijndaelAlgorithm.Instance;

        /// <summary>
        /// A null proxySettings is allowed. Every value except deviceId then becomes null, and the
        /// null password is still passed to Encrypt.
        /// </summary>
        internal static IDbDataParameter[] CreateInsertOrUpdateDeviceProxyParams(IDbController dbController,string deviceId, ProxySettings proxySettings)
        {
            var result = new IDbDataParameter[]
            {
                dbController.CreateParameter("deviceId", deviceId),
                dbController.CreateParameter("hostName", proxySettings?.HostName),
                dbController.CreateParameter("port", proxySettings?.Port),
                dbController.CreateParameter("userName", proxySettings?.UserName),
                dbController.CreateParameter("password", Encryptor.Encrypt(proxySettings?.Password)),
            };

            return result;
        }

        internal static IDbDataParameter[] CreateDeviceIdParams(IDbController dbController,string deviceId)
        {
            var result = new IDbDataParameter[]
            {
                dbController.CreateParameter("deviceId", deviceId)
            };

            return result;
        }

        internal static IDbDataParameter[] CreateOperationTypeParams(IDbController dbController,OperationType operationType)
        {
            var result = new IDbDataParameter[]
            {
                dbController.CreateParameter("type", operationType)
            };
            return result;
        }

        /// <summary>
        /// Names inUse and hasError match UpdateSinglePointUsage.
        /// </summary>
        internal static IDbDataParameter[] CreateUpdateSinglePointUsageParams(IDbController dbController, string deviceId, Boolean isUse, Boolean hasError)
        {
            var result = new IDbDataParameter[]
            {
                dbController.CreateParameter("deviceId", deviceId),
                dbController.CreateParameter("inUse", isUse),
                dbController.CreateParameter("hasError", hasError)
            };

            return result;
        }

        internal static IDbDataParameter[] CreateUpdateUpdateWsdConnectionParams(IDbController dbController,string deviceId, WsdConnection wsdConnection)
        {
            var result = new IDbDataParameter[]
            {
                dbController.CreateParameter("deviceId", deviceId),
                dbController.CreateParameter("wsdConnection", wsdConnection)
            };
            return result;
        }

        /// <summary>
        /// notificationSettings is dereferenced directly, so it must not be null. Names use
        /// snake_case to match UpdateDeviceNotificationSettings.
        /// </summary>
        internal static IDbDataParameter[] CreateUpdateDeviceNotificationSettingsParams(IDbController dbController,string deviceId,DeviceNotificationSettings notificationSettings)
        {
            IDbDataParameter[] result = new IDbDataParameter[]
            {
                dbController.CreateParameter("device_id", deviceId),
                dbController.CreateParameter("black_critical", notificationSettings.BlackLevelCritical),
                dbController.CreateParameter("cyan_critical", notificationSettings.CyanLevelCritical),
                dbController.CreateParameter("yellow_critical", notificationSettings.YellowLevelCritical),
                dbController.CreateParameter("magenta_critical", notificationSettings.MagentaLevelCritical),
                dbController.CreateParameter("toner_unknown", notificationSettings.TonerUnknownNotification),
            };
            return result;
        }

        internal static IDbDataParameter[] CreatePasswordForDeviceParameters(IDbController dbController, KeyValuePair<string, string> kvp)
        {
            var result = new IDbDataParameter[]
            {
                dbController.CreateParameter("serial_number", kvp.Key),
                dbController.CreateParameter("password", kvp.Value)
            };
            return result;
        }
    }
}
