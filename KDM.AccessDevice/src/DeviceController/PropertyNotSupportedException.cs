using System;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>The controller has no way to read the property.</summary>
    public class PropertyNotSupportedException : Exception
    {
        public PropertyNotSupportedException(int propID)
            : base($"Property {propID} is not supported")
        {
        }
    }
}
