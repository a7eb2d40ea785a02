/*
 * Converts between registration method enums. The three automatic detailed methods collapse to
 * Automatic, manual registration maps to Manual, and a discovery type is cast to a detailed
 * method.
 */
using OBROVIK.Utility.DomainModel.Discovery.Enums;
using System;

namespace SyreVo.Utility.DomainModel.DeviceRegistration.Enums
{
    public static class ExtensionMethods
    {
        public static RegistrationMethod ToRegistrationMethod(this DetailedRegistrationMethod detailedRegistrationMethod)
        {
            switch (detailedRegistrationMethod)
            {
                case DetailedRegistrationMethod.AutoAfterInitialSetup:
                case DetailedRegistrationMethod.AutoAfterManualDiscovery:
                case DetailedRegistrationMethod.AutoAfterPeriodicDiscovery:
                    return RegistrationMethod.Automatic;

                case DetailedRegistrationMethod.ManualRegistration:
                    return RegistrationMethod.Manual;
            }

            // Reached by any value not listed above, so a detailed method added to the enum needs
            // a case here, or calls with it throw ArgumentException.
            throw new ArgumentException("Unable to convert specified DetailedRegistrationMethod");
        }

        public static DetailedRegistrationMethod ToDetailedRegistrationMethod(this DiscoveryType discoveryType)
        {
            // A plain numeric cast that relies on both enums sharing underlying values; a value
            // with no matching member passes through unchecked.
            return (DetailedRegistrationMethod)discoveryType;
        }
    }
}
