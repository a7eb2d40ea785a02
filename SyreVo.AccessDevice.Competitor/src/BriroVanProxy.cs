/*
 * Gives each pooled proxy its own BriroVanEngineWrapper and a sequential domain name, then
 * forwards every call to that wrapper unchanged. Dispose either returns the proxy to its pool for
 * reuse or, once the pool is disposed, drops the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Net;

using BriroVan.Engine;
using BriroVan.Engine.Data;
using SyreVo.Utility.DomainModel.Discovery;

namespace SyreVo.AccessDevice.Competitor
{
  public class BriroVanProxy : IDisposable
  {
    /// <summary>
    /// Static, so the count is shared by all proxies in the AppDomain: the first proxy is named
    /// ZENVIVIADomain_[0], the next ZENVIVIADomain_[1], and so on.
    /// </summary>
    static int DomainCounter;
    private BriroVanEngineWrapper _engine;
    private BriroVanPool<BriroVanProxy> _pool;

    public BriroVanProxy(BriroVanPool<BriroVanProxy> pool)
    {
      // The pool is required because Dispose hands the proxy back to it.
      _pool = pool ?? throw new ArgumentNullException("pool");
      DomainName = string.Format("ZENVIVIADomain_[{0}]", DomainCounter++);
      _engine = new BriroVanEngineWrapper();
    }

    public string DomainName { get; }

    public ZENVIVIADevice DiscoverDevice(IPAddress ipAddress, EngineParameters engineParams)
    {
      return _engine.DiscoverDevice(ipAddress, engineParams);
    }

    public ZENVIVIADevice CollectDeviceData(IPAddress ipAddress, EngineParameters engineParams)
    {
      return _engine.CollectDeviceData(ipAddress, engineParams);
    }

    public ZENVIVIADevice CollectUsbDeviceData(IPAddress ipAddress, EngineParameters engineParams, string serial)
    {
      return _engine.CollectUsbDeviceData(ipAddress, engineParams, serial);
    }

    public ZENVIVIAAuditData CollectUsbDevicesData(IPAddress ipAddress, EngineParameters engineParams, string serial)
    {
      return _engine.CollectUsbDevicesData(ipAddress, engineParams, serial);
    }

    public IEnumerable<ZENVIVIADevice> DiscoverandPollUsbDevices(IPAddress ipAddress, EngineParameters engineParams)
    {
      return _engine.DiscoverAndPollUsbDevices(ipAddress, engineParams);
    }

    public IEnumerable<IPAddress> DiscoverLocalAgents(ZenviviaRangedIpAddress zenviviaRangedIpAddress, EngineParameters engineParams)
    {
      return _engine.DiscoverLocalAgents(zenviviaRangedIpAddress, engineParams);
    }

    /// <summary>
    /// While the pool is live, disposing keeps the engine so the pooled proxy stays usable after
    /// Release. Once the pool is disposed, the engine reference is cleared and the proxy must not
    /// be called again.
    /// </summary>
    public void Dispose()
    {
      if (_pool == null || _pool.IsDisposed)
      {
        _engine = null;
        return;
      }
      _pool.Release(this);
    }
  }
}
