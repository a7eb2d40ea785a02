/*
 * Holds one process-wide IDependencyInjection: CreateIoC replaces it, and Instance returns null
 * until CreateIoC has run.
 */
namespace OBROVIK.Utility.Ioc
{
    public static class IoC
    {
        private static IDependencyInjection instance;

        public static void CreateIoC(IDependencyInjection dependencyInjection)
        {
            instance = dependencyInjection;
        }

        public static IDependencyInjection Instance()
        {
            return instance;
        }
    }
}
