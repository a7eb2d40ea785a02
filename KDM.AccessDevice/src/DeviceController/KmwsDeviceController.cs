using System;
using System.Net.Sockets;
using KDM.AccessDevice.DeviceController.Core.Adaptors;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>State of a device's web services (WSD/KMWS) connection. Model-specific WSD properties are known for no
    /// model in this layer; the connection itself is probed on the device's SOAP port.</summary>
    public class KmwsDeviceController
    {
        private readonly AdaptorParams adaptorParams;

        private KmwsDeviceController(AdaptorParams adaptorParams)
        {
            this.adaptorParams = adaptorParams;
        }

        public static KmwsDeviceController GetController(string modelName, AdaptorParams adaptorParams)
        {
            return new KmwsDeviceController(adaptorParams);
        }

        public bool HasWsdProperties => false;

        public bool IsKmwsMode => false;

        /// <summary>True when the device accepts a connection on its SOAP port within the SOAP timeout.</summary>
        public bool IsWsdConnected()
        {
            var soap = adaptorParams.AdaptorSoapParams;
            using (var client = new TcpClient())
            {
                try
                {
                    return client.ConnectAsync(soap.Address, soap.SoapPort).Wait(TimeSpan.FromSeconds(Math.Max(1, soap.SoapTimeout)));
                }
                catch (AggregateException)
                {
                    return false;
                }
            }
        }
    }
}
