/*
 * Starts throwaway in-process web hosts on a free loopback port and drives them over real HTTP.
 * The first host serves only the controllers from the ServiceRegistryController assembly. Two
 * RegistryClients, each with its own address, register and look up a gateway service. The second
 * host applies AuthenticationMiddleware's setup to one guarded endpoint that echoes the caller's
 * login.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.UI.ApiGate;
using OBROVIK.Utility.Common.Authentication;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.Communication.Clients;
using OBROVIK.Utility.Communication.ServiceRegistry;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;
using Xunit;

namespace SyreVo.Tests.Communication
{
    public class ServiceRegistryTests
    {
        [Fact]
        public async Task RegisteredServiceIsFoundByEverySpellingOfItsName()
        {
            var builder = WebApplication.CreateBuilder();
            // Port 0 lets the OS pick a free port, so runs don't collide; the real address is read
            // back from IServerAddressesFeature after StartAsync.
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Services.AddControllers().AddApplicationPart(typeof(ServiceRegistryController).Assembly);
            await using var app = builder.Build();
            app.MapControllers();
            await app.StartAsync();
            var hostUrl = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();

            var registry = new RegistryClient(hostUrl, "http://127.0.0.1:5001");
            await registry.RegisterService("gateway-service", ServiceName.Gateway, new[] { OperationType.Discovery }, new[] { ApplicationEventType.TaskFinished });
            // This re-registers the same name with empty lists, and the event and operation
            // lookups below still expect Gateway, so this call must not wipe the first
            // registration's lists.
            await registry.RegisterService("gateway-service", ServiceName.Gateway, new OperationType[0], new ApplicationEventType[0]);

            // The service registered as Gateway is asked for as NetGatewayService, and the test
            // expects both names to reach the same entry.
            var service = await new RegistryClient(hostUrl, "http://127.0.0.1:5002").GetService(ServiceName.NetGatewayService);
            // Port 5001 comes from the registering client and gateway-service from
            // RegisterService's first argument; the looking-up client's 5002 plays no part.
            Assert.Equal("http://127.0.0.1:5001/gateway-service", service.ServiceEndpoint.ToString());
            Assert.Equal(ServiceName.Gateway, (await registry.GetServices(ApplicationEventType.TaskFinished)).Single().Name);
            // The service registered OperationType.Discovery but is asked for GWDiscovery, and the
            // registry is expected to match them.
            Assert.Equal(ServiceName.Gateway, (await registry.GetService(OperationType.GWDiscovery)).Name);
            await Assert.ThrowsAnyAsync<System.Exception>(() => registry.GetService(ServiceName.TaskManager));
            await app.StopAsync();
        }

        [Fact]
        public async Task AnotherServiceIsLetThroughAuthorizationButAnonymousCallsAreNot()
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            // This must run before Build, since services can't be added once the app is built.
            AuthenticationMiddleware.ConfigureAuthentication(builder.Services);
            await using var app = builder.Build();
            // The caller must be identified before the policy on the guarded endpoint is checked,
            // hence this order.
            app.UseAuthentication();
            app.UseAuthorization();
            app.MapGet("/guarded", (HttpContext context) => context.Authentication.GetUserLogin()).RequireAuthorization();
            await app.StartAsync();
            var url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() + "/guarded";

            Assert.Equal("internal_call", await PostHelper.GetRequest(url, x => x));
            // A bare HttpClient sends no credentials and must get 401.
            Assert.Equal(HttpStatusCode.Unauthorized, (await new HttpClient().GetAsync(url)).StatusCode);
            await app.StopAsync();
        }
    }
}
