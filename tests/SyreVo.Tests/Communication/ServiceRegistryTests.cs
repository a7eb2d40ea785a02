using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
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
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Services.AddControllers().AddApplicationPart(typeof(ServiceRegistryController).Assembly);
            await using var app = builder.Build();
            app.MapControllers();
            await app.StartAsync();
            var hostUrl = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();

            var registry = new RegistryClient(hostUrl, "http://127.0.0.1:5001");
            await registry.RegisterService("gateway-service", ServiceName.Gateway, new[] { OperationType.Discovery }, new[] { ApplicationEventType.TaskFinished });

            var service = await new RegistryClient(hostUrl, "http://127.0.0.1:5002").GetService(ServiceName.NetGatewayService);
            Assert.Equal("http://127.0.0.1:5001/gateway-service", service.ServiceEndpoint.ToString());
            Assert.Equal(ServiceName.Gateway, (await registry.GetServices(ApplicationEventType.TaskFinished)).Single().Name);
            await Assert.ThrowsAnyAsync<System.Exception>(() => registry.GetService(ServiceName.TaskManager));
            await app.StopAsync();
        }
    }
}
