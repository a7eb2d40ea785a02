/*
 * Describes the users service to the service registry with URI segment "users-service" and
 * ServiceName.UsersService. The controller's ApplicationRoute attribute refers to this descriptor.
 */
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.ServiceRegistry;

namespace OBROVIK.Service.Users
{
    public class UsersServiceDescriptor : ApplicationServiceDescriptor
    {
        public override string UriName
        {
            get
            {
                return "users-service";
            }
        }

        public override ServiceName Name
        {
            get
            {
                return ServiceName.UsersService;
            }
        }
    }
}
