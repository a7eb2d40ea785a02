/*
 * Builds registry URLs under {hostUrl}/service-registry and writes each enum as its integer, which
 * matches the registry controller's int route parameters. For example, a ServiceName of value 3
 * gives "{hostUrl}/service-registry/services/3". hostUrl must not end in a slash, or the path gets
 * a double one.
 */
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;

namespace OBROVIK.Utility.Communication.Routes
{
    public static class ServiceRegistryRoutes
    {
        public const string MainRoute = "service-registry";

        public static string GetRegisterUrl(string hostUrl) => $"{hostUrl}/{MainRoute}/services";

        public static string GetServiceUrl(string hostUrl, ServiceName name) => $"{hostUrl}/{MainRoute}/services/{(int)name}";

        public static string GetOperationServiceUrl(string hostUrl, OperationType operationType) => $"{hostUrl}/{MainRoute}/operations/{(int)operationType}";

        public static string GetEventListenersUrl(string hostUrl, ApplicationEventType eventType) => $"{hostUrl}/{MainRoute}/events/{(int)eventType}";
    }
}
