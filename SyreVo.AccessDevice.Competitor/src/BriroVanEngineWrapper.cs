/*
 * Wraps one CollectionEngine and exposes device discovery and data collection for a single address
 * or range, calling either DiscoverDevices or GetDeviceInfo. Every call passes the address as a
 * string together with the caller's EngineParameters, and an empty device list becomes an
 * exception. Deriving from MarshalByRefObject lets callers reach an instance across an AppDomain
 * boundary, and the lifetime override keeps that remote reference valid indefinitely. The USB
 * listing method chains two engine calls: it discovers devices locally, then polls them, and keeps
 * the polled entries whose serial numbers were discovered.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BriroVan.Engine;
using BriroVan.Engine.Data;
using SyreVo.Utility.DomainModel.Discovery;

namespace SyreVo.AccessDevice.Competitor
{
  internal class BriroVanEngineWrapper : MarshalByRefObject
  {
    /// <summary>
    /// Base64 form of the engine validation key, decoded once by the static constructor below.
    /// </summary>
    private const string ZENVIVIAValidationKeyBase64 = "XXXXX";
    /// <summary>
    /// Set by the static constructor before any instance exists, so every engine in this AppDomain
    /// receives the same string.
    /// </summary>
    static readonly string ZENVIVIAValidationKey;

    /// <summary>
    /// Created in the constructor and shared by all methods of this instance.
    /// </summary>
    private CollectionEngine _brirovanEngine;

    static BriroVanEngineWrapper()
    {
      // Decodes the bytes as UTF-16 (Encoding.Unicode); malformed Base64 throws here, which
      // surfaces as a TypeInitializationException on first use of the type.
      ZENVIVIAValidationKey = Encoding.Unicode.GetString(Convert.FromBase64String(ZENVIVIAValidationKeyBase64));
    }

    public BriroVanEngineWrapper()
    {
      _brirovanEngine = new CollectionEngine(ZENVIVIAValidationKey);
    }

    /// <summary>
    /// Returning null gives the remoting lease an infinite lifetime, so a proxy held in another
    /// AppDomain keeps working however long it sits idle.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      return null;
    }

    /// <summary>
    /// Runs SNMP discovery on the single address and returns only the first device reported.
    /// </summary>
    public ZENVIVIADevice DiscoverDevice(IPAddress ipAddress, EngineParameters engineParams)
    {
      var parsedData = _brirovanEngine.DiscoverDevices(engineParams, ipAddress.ToString(), DiscoveryType.SnmpDiscovery);
      if (parsedData.Devices.Count == 0)
        throw new Exception(string.Format("Device {0} cannot be discovered", ipAddress));

      return parsedData.Devices[0];
    }

    public ZENVIVIADevice CollectDeviceData(IPAddress ipAddress, EngineParameters engineParams)
    {
      // The flags are combined with bitwise OR so one GetDeviceInfo call fetches all six property
      // groups; both USB methods below request the same set.
      var propertyGroup = PropertyGroup.Device | PropertyGroup.Ink | PropertyGroup.Network | PropertyGroup.Status | PropertyGroup.Usage | PropertyGroup.Web;
      var parsedData = _brirovanEngine.GetDeviceInfo(engineParams, ipAddress.ToString(), propertyGroup);
      if (parsedData.Devices.Count == 0)
        throw new Exception(string.Format("Device {0} cannot be discovered", ipAddress));
      return parsedData.Devices[0];
    }

    /// <summary>
    /// Returns the first polled device whose SerialNumber equals serial by ordinal string
    /// comparison, so with duplicates the earliest entry wins.
    /// </summary>
    public ZENVIVIADevice CollectUsbDeviceData(IPAddress ipAddress, EngineParameters engineParams, string serial)
    {
      var propertyGroup    = PropertyGroup.Device | PropertyGroup.Ink | PropertyGroup.Network | PropertyGroup.Status | PropertyGroup.Usage | PropertyGroup.Web;
      var parsedData       = _brirovanEngine.GetDeviceInfo(engineParams, ipAddress.ToString(), propertyGroup);

      if (parsedData.Devices.Count == 0)
        throw new Exception(string.Format("Usb devices on {0} cannot be discovered. Check Local Device Agent installation", ipAddress));

      // The two exceptions are distinct: no devices at all points at the agent, while no serial
      // match points at the USB link.
      foreach (var device in parsedData.Devices)
      {
        if (device.SerialNumber == serial)
          return  device;
      }

      throw new Exception(string.Format("Usb device SN:{0} not found among discovered devices. Check Usb connection", serial));
    }

    /// <summary>
    /// Issues the same query as CollectUsbDeviceData but returns the whole audit result instead of
    /// one device.
    /// </summary>
    public ZENVIVIAAuditData CollectUsbDevicesData(IPAddress ipAddress, EngineParameters engineParams, string serial)
    {
      var propertyGroup = PropertyGroup.Device | PropertyGroup.Ink | PropertyGroup.Network | PropertyGroup.Status | PropertyGroup.Usage | PropertyGroup.Web;
      var parsedData = _brirovanEngine.GetDeviceInfo(engineParams, ipAddress.ToString(), propertyGroup);

      if (parsedData.Devices.Count == 0)
        throw new Exception(string.Format("Usb devices on {0} cannot be discovered. Check Local Device Agent installation", ipAddress));
      return parsedData;
    }

    /// <summary>
    /// The result is ordered by discovery. Example: discovered serials A, empty, B and polled
    /// serials B, C give [B], because A was never polled, C was never discovered and the empty
    /// serial is skipped.
    /// </summary>
    public IEnumerable<ZENVIVIADevice> DiscoverAndPollUsbDevices(IPAddress ipAddress, EngineParameters engineParams)
    {
      var ret = new List<ZENVIVIADevice>();
      var discovery = _brirovanEngine.DiscoverDevices(engineParams, ipAddress.ToString(), DiscoveryType.Local);

      if (discovery?.Devices.Count == 0)
        throw new Exception(string.Format("Usb devices on host {0} cannot be discovered. Check Local Device Agent", ipAddress));

      var propertyGroup = PropertyGroup.AgentInfo | PropertyGroup.Device | PropertyGroup.Status;
      var poll = _brirovanEngine.GetDeviceInfo(engineParams, ipAddress.ToString(), propertyGroup);

      if (poll != null && poll.Devices.Count == 0)
        throw new Exception(string.Format("Usb devices on {0} cannot be polled. Check Local Device Agent ", ipAddress));

      foreach (var device in discovery.Devices)
      {
        if (!string.IsNullOrEmpty(device.SerialNumber))
        {
          // If the poll lists a serial twice, only its first entry is added.
          var poller = poll.Devices.FirstOrDefault(od => od.SerialNumber == device.SerialNumber);
          if (poller != null)
            ret.Add(poller);
        }
      }
      return ret;
    }
    /// <summary>
    /// Runs local discovery over the range's string form and collects the address of each device
    /// that reports a serial; the HashSet keeps an address once even when several devices share it.
    /// </summary>
    public IEnumerable<IPAddress> DiscoverLocalAgents(ZenviviaRangedIpAddress zenviviaRangedIpAddress, EngineParameters engineParams)
    {
      var ret = new HashSet<IPAddress>();
      var parsedData = _brirovanEngine.DiscoverDevices(engineParams, zenviviaRangedIpAddress.ToString(), DiscoveryType.Local);

      if (parsedData?.Devices.Count == 0)
        throw new Exception(string.Format("Local agents on ranges {0} cannot be discovered.", zenviviaRangedIpAddress));

      foreach (var device in parsedData.Devices)
      {
        if (!string.IsNullOrEmpty(device.SerialNumber))
          ret.Add(IPAddress.Parse(device.IPAddress));
      }
      return ret;
    }
  }
}
