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
    static int DomainCounter;
    private AppDomain _zenviviaDomain;
    private BriroVanEngineWrapper _engine;
    private BriroVanPool<BriroVanProxy> _pool;

    public BriroVanProxy(BriroVanPool<BriroVanProxy> pool)
    {
      _pool = pool ?? throw new ArgumentNullException("pool");
      var setup = new AppDomainSetup
      {
        ApplicationBase       = AppDomain.CurrentDomain.BaseDirectory,
        DisallowBindingRedirects = false,
        DisallowCodeDownload  = true,
        ConfigurationFile     = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile,
      };
      DomainName = string.Format("ZENVIVIADomain_[{0}]", DomainCounter++);
      _zenviviaDomain = AppDomain.CreateDomain(DomainName, null, setup);
      _engine = (BriroVanEngineWrapper) _zenviviaDomain.CreateInstanceAndUnwrap(GetType().Assembly.FullName, typeof(BriroVanEngineWrapper).FullName);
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

    public void Dispose()
    {
      if (_pool == null || _pool.IsDisposed)
      {
        _engine = null;
        System.AppDomain.Unload(_zenviviaDomain);
        _zenviviaDomain = null;
        return;
      }
      _pool.Release(this);
    }
  }
}
