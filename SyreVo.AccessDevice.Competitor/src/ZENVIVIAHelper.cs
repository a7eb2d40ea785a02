/*
 * Extension methods translate the application's connection settings, given as
 * DeviceConnectionParams or AdaptorParams, into engine EngineParameters, and map the engine's
 * printer error flags to a DeviceStatus or a display string. Both parameter builders fix a
 * one-thread limit and an agent timeout of 1000, and reuse the SNMP timeout for HTTP. They attach
 * a single SNMPv3 credential only when version 3 is selected. The two status conversions test
 * flags in the same priority order, so the enum and the text agree for any flag combination.
 */
using BriroVan.Engine;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using PrinterErrorStates = BriroVan.Engine.Data.PrinterErrorStates;

namespace SyreVo.AccessDevice.Competitor
{
  internal static class ZENVIVIAHelper
  {
    /// <summary>
    /// Used as ThreadsLimit by both builders, since each engine call here targets one address.
    /// </summary>
    private const int ThreadLimiForOneAddress = 1;

    public static EngineParameters ToEngineParameters(this DeviceConnectionParams conn)
    {
      // The agent timeout is fixed at 1000 whatever the connection settings, and HttpTimeout
      // copies the SNMP timeout.
      var eParams = new EngineParameters
      {
        ThreadsLimit = ThreadLimiForOneAddress,
        SnmpCommunity = conn.ReadCommunity,
        ZenviviaAgentTimeout = 1000,
        HttpTimeout = conn.SnmpTimeout,
        SnmpTimeout = conn.SnmpTimeout
      };
      // Without SNMPv3, SnmpV3Credentials keeps its initializer default and only the read
      // community is set.
      if (conn.IsUseSnmpv3)
      {
        // The one password fills both the privacy key and the authentication key.
        var snmpV3Credentials = new SnmpV3Credentials()
        {
          SnmpV3Username = conn.SnmpV3UserName,
          SnmpV3PrivacyKey = conn.SnmpV3Password,
          SnmpV3AuthenticationKey = conn.SnmpV3Password,
          SnmpV3ContextName = conn.SnmpV3ContextName
        };
        var snmpv3List = new[] { snmpV3Credentials };
        eParams.SnmpV3Credentials = snmpv3List;
        // AuthPriv requires both flags and authentication alone gives AuthNoPriv. Any other
        // combination gives NoAuthNoPriv, so encryption true with authentication false yields
        // NoAuthNoPriv.
        snmpV3Credentials.SnmpSecurityLevel = conn.SnmpV3IsEncryption && conn.SnmpV3Authentycation
          ? SnmpV3Credentials.SnmpSecurityLevels.AuthPriv
          : (conn.SnmpV3Authentycation
          ? SnmpV3Credentials.SnmpSecurityLevels.AuthNoPriv
          : SnmpV3Credentials.SnmpSecurityLevels.NoAuthNoPriv);
        // Only MD5 and SHA are mapped, SHA becoming SHA1; any other value leaves the
        // authentication algorithm at its default.
        switch (conn.SnmpV3AuthentycationMethod)
        {
          case AuthProtocol.MD5:
            snmpV3Credentials.SnmpV3AuthenticationAlgorithm = SnmpV3Credentials.SnmpAuthenticationAlgorithms.MD5;
            break;
          case AuthProtocol.SHA:
            snmpV3Credentials.SnmpV3AuthenticationAlgorithm = SnmpV3Credentials.SnmpAuthenticationAlgorithms.SHA1;
            break;
        }
        // Only DES and AES are mapped, AES becoming AES128; any other value leaves the privacy
        // algorithm at its default.
        switch (conn.SnmpV3EncryptionType)
        {
          case PrivProtocol.DES:
            snmpV3Credentials.SnmpV3PrivacyAlgorithm = SnmpV3Credentials.SnmpPrivacyAlgorithms.DES;
            break;
          case PrivProtocol.AES:
            snmpV3Credentials.SnmpV3PrivacyAlgorithm = SnmpV3Credentials.SnmpPrivacyAlgorithms.AES128;
            break;
        }
      }
      return eParams;
    }
    /// <summary>
    /// Builds the same parameters from adaptor SNMP settings, except that the security level comes
    /// from a SecLevel value instead of two booleans.
    /// </summary>
    public static EngineParameters ToEngineParameters(this AdaptorParams adaptorParams)
    {
      var eParams = new EngineParameters
      {
        ThreadsLimit = ThreadLimiForOneAddress,
        SnmpCommunity = adaptorParams.AdaptorSnmpParams.ReadCommunity,
        ZenviviaAgentTimeout = 1000,
        HttpTimeout = adaptorParams.AdaptorSnmpParams.Timeout,
        SnmpTimeout = adaptorParams.AdaptorSnmpParams.Timeout
      };
      // Only ProtocolVersion.SnmpV3 attaches credentials; any other protocol uses the community
      // alone.
      if (adaptorParams.AdaptorSnmpParams.Protocol == ProtocolVersion.SnmpV3)
      {
        var snmpV3Credentials = new SnmpV3Credentials()
        {
          SnmpV3Username = adaptorParams.AdaptorSnmpParams.User,
          SnmpV3PrivacyKey = adaptorParams.AdaptorSnmpParams.Password,
          SnmpV3AuthenticationKey = adaptorParams.AdaptorSnmpParams.Password,
          SnmpV3ContextName = adaptorParams.AdaptorSnmpParams.ContextName
        };
        var snmpv3List = new[] { snmpV3Credentials };
        eParams.SnmpV3Credentials = snmpv3List;
        // AuthPriv and AuthNoPriv map one to one, and every other SecLevel value falls through to
        // NoAuthNoPriv.
        snmpV3Credentials.SnmpSecurityLevel = adaptorParams.AdaptorSnmpParams.Level ==  SecLevel.AuthPriv
          ? SnmpV3Credentials.SnmpSecurityLevels.AuthPriv
          : adaptorParams.AdaptorSnmpParams.Level == SecLevel.AuthNoPriv
            ? SnmpV3Credentials.SnmpSecurityLevels.AuthNoPriv
            : SnmpV3Credentials.SnmpSecurityLevels.NoAuthNoPriv;
        switch (adaptorParams.AdaptorSnmpParams.Hash)
        {
          case AuthProtocol.MD5:
            snmpV3Credentials.SnmpV3AuthenticationAlgorithm = SnmpV3Credentials.SnmpAuthenticationAlgorithms.MD5;
            break;
          case AuthProtocol.SHA:
            snmpV3Credentials.SnmpV3AuthenticationAlgorithm = SnmpV3Credentials.SnmpAuthenticationAlgorithms.SHA1;
            break;
        }
        switch (adaptorParams.AdaptorSnmpParams.Encryption)
        {
          case PrivProtocol.DES:
            snmpV3Credentials.SnmpV3PrivacyAlgorithm = SnmpV3Credentials.SnmpPrivacyAlgorithms.DES;
            break;
          case PrivProtocol.AES:
            snmpV3Credentials.SnmpV3PrivacyAlgorithm = SnmpV3Credentials.SnmpPrivacyAlgorithms.AES128;
            break;
        }
      }
      return eParams;
    }

    /// <summary>
    /// Tests flags from CallForService down to Offline and returns the first one set, so PaperJam
    /// together with LowToner yields PaperJam. Ready comes only when state equals None exactly; a
    /// nonzero state with none of the eight checked flags yields AnyError.
    /// </summary>
    public static DeviceStatus ToDeviceStatus(this PrinterErrorStates state)
    {
      if (state.HasFlag(PrinterErrorStates.CallForService))
        return DeviceStatus.CallService;
      if (state.HasFlag(PrinterErrorStates.PaperJam))
        return DeviceStatus.PaperJam;
      if (state.HasFlag(PrinterErrorStates.CoverOpen))
        return DeviceStatus.CoverOpen;
      if (state.HasFlag(PrinterErrorStates.AddToner))
        return DeviceStatus.AddToner;
      if (state.HasFlag(PrinterErrorStates.AddPaper))
        return DeviceStatus.AddPaper;
      if (state.HasFlag(PrinterErrorStates.LowToner))
        return DeviceStatus.LowToner;
      if (state.HasFlag(PrinterErrorStates.LowPaper))
        return DeviceStatus.LowPaper;
      if (state.HasFlag(PrinterErrorStates.Offline))
        return DeviceStatus.Offline;
      if (state == PrinterErrorStates.None)
        return DeviceStatus.Ready;
      return DeviceStatus.AnyError;
    }

    /// <summary>
    /// Mirrors ToDeviceStatus test for test, so any change to the order or the set of flags must be
    /// made in both methods to keep the text matching the enum.
    /// </summary>
    public static string ToDeviceStatusString(this PrinterErrorStates state)
    {
      if (state.HasFlag(PrinterErrorStates.CallForService))
        return "Call for service";
      if (state.HasFlag(PrinterErrorStates.PaperJam))
        return "Paper Jam";
      if (state.HasFlag(PrinterErrorStates.CoverOpen))
        return "Cover Open";
      if (state.HasFlag(PrinterErrorStates.AddToner))
        return "Add Toner";
      if (state.HasFlag(PrinterErrorStates.AddPaper))
        return "Add Paper";
      if (state.HasFlag(PrinterErrorStates.LowToner))
        return "Low Toner";
      if (state.HasFlag(PrinterErrorStates.LowPaper))
        return "Low Paper";
      if (state.HasFlag(PrinterErrorStates.Offline))
        return "Offline";
      if (state == PrinterErrorStates.None)
        return "Ready";
      return "Any Error";
    }

  }
}
