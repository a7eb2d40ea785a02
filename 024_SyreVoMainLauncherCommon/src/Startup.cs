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
using Microsoft.AspNetCore.Mvc.Razor.Compilation;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.UI.ApiGate.Infrastructure.Logging;
using OBROVIK.UI.ApiGate.Infrastructure.Middleware;
using OBROVIK.UI.ApiGate.Infrastructure.Extensions;
using OBROVIK.Utility.Ioc;
using OBROVIK.UI.ApiGate.Models.Info;
using OBROVIK.UI.ApiGate.Models;
using OBROVIK.UI.ApiGate;
using OBROVIK.UI.ApiGate.Models.ResponseModels;
using SyreVo.Main.LauncherCommon.Helpers;
using Microsoft.AspNetCore.Http.Features;
using SyreVo.Main.LauncherCommon.Models;
using OBROVIK.Utility.Common.Filters;
using Swashbuckle.SwaggerGen.Generator;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.ResponseCompression;

namespace SyreVo.Main.LauncherCommon
{
    public  class Startup
    {
        IServiceCollection _services;
        public Startup(IHostingEnvironment env)
        {
            
        }

        public  void ConfigureServices(IServiceCollection services)
        {
            services.AddCors(o =>
            {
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
                c.MultipleApiVersions(new[]
                                      {
                                          new Swashbuckle.Swagger.Model.Info
                                          {
                                              Version = "v0.8",
                                              Title = "v0.8 Alpha"
                                          },
                                          new Swashbuckle.Swagger.Model.Info
                                          {
                                              Version = "v0.9",
                                              Title = "v0.9 Beta"
                                          },
                                          new Swashbuckle.Swagger.Model.Info
                                          {
                                              Version = "v1.0",
                                              Title = "v1.0 RTM"
                                          },
                                          new Swashbuckle.Swagger.Model.Info
                                          {
                                              Version = "v1.1",
                                              Title = "v1.1"
                                          },

                                          new Swashbuckle.Swagger.Model.Info
                                          {
                                              Version = "SyreVo1.0",
                                              Title = "SyreVo1.0"
                                          },
                                          new Swashbuckle.Swagger.Model.Info
                                          {
                                              Version = "SyreVo1.9",
                                              Title = "SyreVo1.9"
                                          }
                                      },
                                     ResolveVersionSupportByVersionsConstraint
                                    );
                c.ModelFilter<ApplySchemaVendorExtensions>();
                c.OperationFilter<ExamplesOperationFilter>();
                string dirName = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                string[] filters = Directory.GetFiles(dirName, "*.xml");
                foreach (string filtername in filters)
                {
                    FileInfo fileInfo = new FileInfo(filtername);
                    if (fileInfo.Length > 10)
                    {
                        c.IncludeXmlComments(filtername);
                    }
                }
                c.DescribeAllEnumsAsStrings();
                c.CustomSchemaIds(type => { return type.FullName; });
                c.OperationFilter<FileUploadOperation>();
            });

            AppDomain appDomain = AppDomain.CurrentDomain;
            Assembly[] assemblies = appDomain.GetAssemblies();
            Assembly systemCoreDll = assemblies.FirstOrDefault(x => string.Equals(x.ManifestModule.Name, "System.Core.dll", StringComparison.OrdinalIgnoreCase));



            services.Configure<RazorViewEngineOptions>(options =>
            {
                // Add runtime file's reference to the application! Without this step you should get violation compiled reference excaption!

                Action <RoslynCompilationContext> previous = options.CompilationCallback; // Save default compilation Options
                options.CompilationCallback = (context) =>
                {

                    previous?.Invoke(context); // call the previous

                    List<PortableExecutableReference> compilationManager = typeof(Startup).GetTypeInfo().Assembly.GetReferencedAssemblies().Select(x => Assembly.Load(x).Location).Select(x => MetadataReference.CreateFromFile(x)).ToList();
                    compilationManager.Add(MetadataReference.CreateFromFile(Assembly.Load(new AssemblyName("mscorlib")).Location));
                    if (systemCoreDll != null)
                    {
                        compilationManager.Add(MetadataReference.CreateFromFile(systemCoreDll.Location));
                    }
                   
                    context.Compilation = context.Compilation.AddReferences(compilationManager);
                };
            });

            services.Configure<FormOptions>(x =>
            {
                x.ValueCountLimit = int.MaxValue; // <<<<< Set limit here (int.MaxValue == no limit)
            });

            services.AddMemoryCache();

            services.AddResponseCompression();
            services.Configure<GzipCompressionProviderOptions>(options => options.Level = CompressionLevel.Optimal);
            AuthenticationMiddleware.ConfigureAuthentication(services);
            _services = services;

        }

        public  void Configure(IApplicationBuilder app, IHostingEnvironment env, IApplicationLifetime applicationLifetime)
        {
            

            app.UseSecurityHeadersMiddleware(
            new SecurityHeadersBuilder()
              .AddCustomHeader("X-Content-Type-Options", "nosniff")
              .AddCustomHeader("Strict-Transport-Security", "max-age=31536000"));

            app.UseResponseCompression();
           
            app.UseMiddleware<CustomExceptionHandlerMiddleware>();
            app.UseMiddleware<NotAvailableExceptionHandlerMiddleware>();
            app.UseMiddleware<RedirectMiddleware>();
            app.UseMiddleware<ReadmeModelsMiddleware>();

            app.UseMiddleware<DefaultFilesMiddleware>();
            app.UseMiddleware<StaticFileMiddleware>();
            var contentTypeProvider = new FileExtensionContentTypeProvider();
            contentTypeProvider.Mappings[".properties"] = "text/plain";
            app.UseStaticFiles(new StaticFileOptions() { ContentTypeProvider = contentTypeProvider });
            app.UseSystemAccess();
            app.UseRequestRoute();
            app.UseEulaAccess();
            app.UseAuthenticationMiddleware();
            app.UseCors("OBROVIKPolicy");
            app.UseMvc();
            app.UseSwagger("apidocs/{apiVersion}/ndmapi.json");
            app.UseSwaggerUi("swagger/ui", "/swagger/v1/swagger.json");

            applicationLifetime.ApplicationStarted.Register(OnStarted);
            applicationLifetime.ApplicationStopping.Register(OnStopping);
            applicationLifetime.ApplicationStopped.Register(OnStopped);
            _services.AddSingleton<IApplicationLifetime>(applicationLifetime);
            IoC.CreateIoC(InversionOfControl.Instance(_services.BuildServiceProvider()));
        }
      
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

        private static bool ResolveVersionSupportByVersionsConstraint(ApiDescription apiDesc, string version)
        {
            VersionsAttribute attr = apiDesc.GetActionAttributes().OfType<VersionsAttribute>().FirstOrDefault();
            if (attr == null) return true;
            return attr.AcceptedVersions.Contains(version);
        }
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
