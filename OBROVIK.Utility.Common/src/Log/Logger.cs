/*
 * Hands out typed loggers that all share one Serilog-backed factory, created on first use. If
 * nothing has configured the static Serilog logger by then, a default is set up that writes
 * Information and above to the console and to daily rolling files. Microsoft categories are
 * limited to Warning, except hosting lifetime messages. Later calls reuse the same factory.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Events;
using Serilog.Extensions.Logging;

namespace OBROVIK.Utility.Common.Log
{
    /// <summary>
    /// Static logger factory, usable before the dependency injection container exists.
    /// It writes through the static Serilog logger that the web host also uses.
    /// </summary>
    public static class Logger
    {
        private static readonly object sync = new object();
        private static ILoggerFactory factory;

        public static ILogger<T> Create<T>()
        {
            return new Logger<T>(GetFactory());
        }

        private static ILoggerFactory GetFactory()
        {
            // The lock makes concurrent first calls build one factory and configure Serilog only
            // once.
            lock (sync)
            {
                if (factory == null)
                {
                    // Keeps a logger the host has already configured; None is Serilog's silent
                    // default.
                    if (Serilog.Log.Logger == Serilog.Core.Logger.None)
                    {
                        // Files are named after the entry assembly, as log/<name>-<day>.log under
                        // the current directory.
                        string name = Assembly.GetEntryAssembly()?.GetName().Name ?? "OBROVIK";
                        Serilog.Log.Logger = new LoggerConfiguration()
                            .MinimumLevel.Information()
                            .MinimumLevel.Override("Microsoft", LogEventLevel.Warning)
                            .MinimumLevel.Override("Microsoft.Hosting.Lifetime", LogEventLevel.Information)
                            .WriteTo.Console()
                            .WriteTo.File(Path.Combine(Directory.GetCurrentDirectory(), "log", name + "-.log"), rollingInterval: RollingInterval.Day)
                            .CreateLogger();
                    }
                    // With no logger argument, the factory writes through the static
                    // Serilog.Log.Logger.
                    factory = new SerilogLoggerFactory();
                }
                return factory;
            }
        }
    }
}
