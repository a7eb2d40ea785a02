using System;
using System.Collections.Generic;
using System.Threading;

namespace SyreVo.AccessDevice.Competitor
{
  /// <summary>
  /// Pool of engine proxies: HodlProxy hands out an idle proxy (made when none is idle, up to the pool size; FIFO reuse)
  /// and the proxy's Dispose hands it back through Release.
  /// </summary>
  public sealed class BriroVanPool<T> : IDisposable where T : BriroVanProxy
  {
    private const int Size = 4;
    private static readonly BriroVanPool<T> Instance = new BriroVanPool<T>();

    private readonly Queue<T> _idle = new Queue<T>();
    private readonly SemaphoreSlim _slots = new SemaphoreSlim(Size, Size);

    public static T HodlProxy
    {
      get { return Instance.Acquire(); }
    }

    public bool IsDisposed { get; private set; }

    private T Acquire()
    {
      _slots.Wait();
      lock (_idle)
      {
        if (_idle.Count > 0)
          return _idle.Dequeue();
      }
      try
      {
        return (T)Activator.CreateInstance(typeof(T), this);
      }
      catch
      {
        _slots.Release();
        throw;
      }
    }

    public void Release(T proxy)
    {
      lock (_idle)
      {
        _idle.Enqueue(proxy);
      }
      _slots.Release();
    }

    public void Dispose()
    {
      IsDisposed = true;
      lock (_idle)
      {
        while (_idle.Count > 0)
          _idle.Dequeue().Dispose();
      }
    }
  }
}
