/*
 * Sets up the web host in two steps that the hosting runtime calls in order. ConfigureServices
 * registers a CORS policy, the Swagger documents with a per-version filter, form and compression
 * options and authentication, and then stores the service collection. Configure builds the request
 * pipeline, hooks the lifetime events and creates the IoC container from the built provider. The
 * lifetime handlers look up ApplicationLifetimeInitialization through that container, so they only
 * work once Configure has reached its last line.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.UI.ApiGate.Infrastructure.Middleware;
using OBROVIK.UI.ApiGate.Infrastructure.Extensions;
using OBROVIK.Utility.Ioc;
using OBROVIK.UI.ApiGate;
using SyreVo.Main.LauncherCommon.Helpers;
using Microsoft.AspNetCore.Http.Features;
using SyreVo.Main.LauncherCommon.Models;
using OBROVIK.Utility.Common.Filters;
using Swashbuckle.AspNetCore.SwaggerGen;
using Swashbuckle.AspNetCore.Filters;
using Microsoft.OpenApi;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.ResponseCompression;

namespace SyreVo.Main.LauncherCommon
{
    public  class Startup
    {
        /// <summary>
        /// Set at the end of ConfigureServices and read in Configure; it stays null until
        /// ConfigureServices has run.
        /// </summary>
        IServiceCollection _services;
        /// <summary>
        /// The environment argument is not used; all setup happens in the two Configure methods.
        /// </summary>
        public Startup(IHostingEnvironment env)
        {
            
        }

        public  void ConfigureServices(IServiceCollection services)
        {
            services.AddCors(o =>
            {
                // The policy name must match the one passed to UseCors in Configure, or the policy
                // is not applied.
                o.AddPolicy("OBROVIKPolicy", builder =>
                {
                    OBROVIK.Main.Bootstrapper.Configuration configuration = new OBROVIK.Main.Bootstrapper.Configuration();
                    string [] vs = GetOrigins(configuration.GetPort(ProcessInformation.REPLICA_PROCESS), configuration.GetPortHttps(ProcessInformation.REPLICA_PROCESS));
                    builder.
                    WithOrigins(vs).                    
                    AllowAnyMethod().
                    AllowAnyHeader();
                });
            });
            // Register the Swagger generator, defining one or more Swagger documents
            services.AddSwaggerGen(c =>
            {
                // Each Version string becomes a document name. The Swagger JSON route in Configure
                // inserts it as {documentName}, so the Swagger UI can only find a document under
                // the exact name given here.
                foreach (OpenApiInfo info in new[]
                                      {
                                          new OpenApiInfo
                                          {
                                              Version = "v0.8",
                                              Title = "v0.8 Alpha"
                                          },
                                          new OpenApiInfo
                                          {
                                              Version = "v0.9",
                                              Title = "v0.9 Beta"
                                          },
                                          new OpenApiInfo
                                          {
                                              Version = "v1.0",
                                              Title = "v1.0 RTM"
                                          },
                                          new OpenApiInfo
                                          {
                                              Version = "v1.1",
                                              Title = "v1.1"
                                          },

                                          new OpenApiInfo
                                          {
                                              Version = "SyreVo1.0",
                                              Title = "SyreVo1.0"
                                          },
                                          new OpenApiInfo
                                          {
                                              Version = "SyreVo1.9",
                                              Title = "SyreVo1.9"
                                          }
                                      })
                    c.SwaggerDoc(info.Version, info);
                // Decides, for each action and each document, whether the action is listed in that
                // document (see ResolveVersionSupportByVersionsConstraint).
                c.DocInclusionPredicate((version, apiDesc) => ResolveVersionSupportByVersionsConstraint(apiDesc, version));
                c.SchemaFilter<ApplySchemaVendorExtensions>();
                c.ExampleFilters();
                // XML comment files are searched for in the entry assembly's folder, not the
                // current working directory.
                string dirName = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                string[] filters = Directory.GetFiles(dirName, "*.xml");
                foreach (string filtername in filters)
                {
                    FileInfo fileInfo = new FileInfo(filtername);
                    // Files of 10 bytes or less are skipped, so empty placeholder XML files are
                    // not passed to IncludeXmlComments.
                    if (fileInfo.Length > 10)
                    {
                        c.IncludeXmlComments(filtername);
                    }
                }
                // Using full names keeps two types with the same short name in different
                // namespaces from sharing one schema id.
                c.CustomSchemaIds(type => { return type.FullName; });
                c.OperationFilter<FileUploadOperation>();
            });

            AppDomain appDomain = AppDomain.CurrentDomain;
            Assembly[] assemblies = appDomain.GetAssemblies();
            Assembly systemCoreDll = assemblies.FirstOrDefault(x => string.Equals(x.ManifestModule.Name, "System.Core.dll", StringComparison.OrdinalIgnoreCase));



            services.Configure<FormOptions>(x =>
            {
                x.ValueCountLimit = int.MaxValue; // <<<<< Set limit here (int.MaxValue == no limit)
            });

            services.AddSwaggerExamples();
            services.AddMemoryCache();

            services.AddResponseCompression();
            // Gzip is set to Optimal, which favours smaller output over compression speed.
            services.Configure<GzipCompressionProviderOptions>(options => options.Level = CompressionLevel.Optimal);
            // Authentication services are registered here, and the matching middleware is added
            // later by UseAuthenticationMiddleware in Configure.
            AuthenticationMiddleware.ConfigureAuthentication(services);
            _services = services;

        }

        public  void Configure(IApplicationBuilder app, IHostingEnvironment env, IApplicationLifetime applicationLifetime)
        {
            

            // Both headers are added by the first middleware, so they are in place before any
            // later middleware writes a response.
            app.UseSecurityHeadersMiddleware(
            new SecurityHeadersBuilder()
              .AddCustomHeader("X-Content-Type-Options", "nosniff")
              .AddCustomHeader("Strict-Transport-Security", "max-age=31536000"));

            app.UseResponseCompression();
           
            // Middleware runs in the order it is registered. Both exception handlers therefore
            // wrap every middleware after them, including MVC.
            app.UseMiddleware<CustomExceptionHandlerMiddleware>();
            app.UseMiddleware<NotAvailableExceptionHandlerMiddleware>();
            app.UseMiddleware<RedirectMiddleware>();
            app.UseMiddleware<ReadmeModelsMiddleware>();

            // The default-files step rewrites a directory request to its default file, so it must
            // come before the static file middleware that serves it.
            app.UseMiddleware<DefaultFilesMiddleware>();
            app.UseMiddleware<StaticFileMiddleware>();
            var contentTypeProvider = new FileExtensionContentTypeProvider();
            // Without this mapping the default provider has no entry for .properties, and such
            // files would not be served.
            contentTypeProvider.Mappings[".properties"] = "text/plain";
            app.UseStaticFiles(new StaticFileOptions() { ContentTypeProvider = contentTypeProvider });
            // These access and route checks run after static files, so static content is served
            // before any of them are applied.
            app.UseSystemAccess();
            app.UseRequestRoute();
            app.UseEulaAccess();
            app.UseAuthenticationMiddleware();
            // CORS is applied just before MVC, using the policy registered in ConfigureServices.
            app.UseCors("OBROVIKPolicy");
            app.UseMvc();
            app.UseSwagger(c => c.RouteTemplate = "apidocs/{documentName}/ndmapi.json");
            // The UI lists only the SyreVo1.0 document, although the other version documents are
            // still served under apidocs.
            app.UseSwaggerUI(c => { c.RoutePrefix = "swagger/ui"; c.SwaggerEndpoint("/apidocs/SyreVo1.0/ndmapi.json", "SyreVo1.0"); });

            applicationLifetime.ApplicationStarted.Register(OnStarted);
            applicationLifetime.ApplicationStopping.Register(OnStopping);
            applicationLifetime.ApplicationStopped.Register(OnStopped);
            // The current lifetime is added to the stored service collection after the provider
            // for app.ApplicationServices has already been built.
            _services.AddSingleton<IApplicationLifetime>(applicationLifetime);
            // The container wraps app.ApplicationServices. The lifetime handlers below resolve
            // their services through it.
            IoC.CreateIoC(InversionOfControl.Instance(app.ApplicationServices));
        }
      
        /// <summary>
        /// Runs when the host raises ApplicationStarted and forwards the event to
        /// ApplicationLifetimeInitialization. The stopping and stopped handlers below follow the
        /// same pattern.
        /// </summary>
        private void OnStarted()
        {
            IoC.Instance().Get<ApplicationLifetimeInitialization>().ApplicationStarted();
        }
        private void OnStopping()
        {
            IoC.Instance().Get<ApplicationLifetimeInitialization>().ApplicationStopping();
        }

        private void OnStopped()
        {
            IoC.Instance().Get<ApplicationLifetimeInitialization>().ApplicationStopped();
        }

        /// <summary>
        /// Returns true for actions with no VersionsAttribute, so those actions appear in every
        /// document. Otherwise only the first such attribute counts. For example, if it accepts
        /// only "v1.0", the action is listed in the v1.0 document and left out of the other five.
        /// </summary>
        private static bool ResolveVersionSupportByVersionsConstraint(ApiDescription apiDesc, string version)
        {
            VersionsAttribute attr = apiDesc.CustomAttributes().OfType<VersionsAttribute>().FirstOrDefault();
            if (attr == null) return true;
            return attr.AcceptedVersions.Contains(version);
        }
        /// <summary>
        /// Resolves the host's own name and blocks on the result through .Result. Only IPv4
        /// addresses are kept; IPv6 addresses are dropped.
        /// </summary>
        private List<string> GetLocalIPAddress()
        {
            List<string> iPList = new List<string>();
            IPAddress[] addresses = Dns.GetHostAddressesAsync(Dns.GetHostName()).Result;
            foreach (IPAddress ip in addresses)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    iPList.Add(ip.ToString());
                }
            }
            return iPList;
        }

        /// <summary>
        /// Localhost entries come first, followed by an HTTP and an HTTPS origin for each local
        /// IPv4 address. When no address resolves, only the two localhost origins remain.
        /// </summary>
        private string[] GetOrigins(int port, int httpsPort)
        {
            List<string> iPList = GetLocalIPAddress();
            List<string> origins = new List<string>();
            origins.Add(string.Format("http://localhost:{0}", port));
            origins.Add(string.Format("https://localhost:{0}", httpsPort));

            foreach (var item in iPList)
            {
                origins.Add(string.Format("http://{0}:{1}", item, port));
                origins.Add(string.Format("https://{0}:{1}", item, httpsPort));
            }
            return origins.ToArray();
        }
    }
}
