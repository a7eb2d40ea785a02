using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace SyreVo.Utility.DomainModel.Discovery
{
    /// <summary>
    /// implementation of IPV4 address in ZENVIVIA address range format, where the last part is a range: '8.8.8.1-8', '8.8.1-8.1-8'
    /// This uses a ZENVIVIA style IP address, e.g. 128.42.1-3.40-42, and is compared by its string representation.
    /// </summary>
    [Serializable]
    public class ZenviviaRangedIpAddress
    {
        //169.169.232.1-4
        /// <summary>
        /// Common format is string representation of Ipv4 address in vendor compatible format
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Initializes a new instance of the ZenviviaRangedIpAddress class for ranges between ceiling and floor (e.g. "8.8.8.1-3").
        /// </summary>
        /// <param name="floor">The start of the range.</param>
        /// <param name="ceiling">The end of the range.</param>
        public ZenviviaRangedIpAddress(IPAddress floor, IPAddress ceiling)
        {
            if (floor == null)
            {
                throw new ArgumentNullException("floor");
            }

            if (ceiling == null)
            {
                throw new ArgumentNullException("ceiling");
            }

            var floorBytes = floor.GetAddressBytes();
            var ceilingBytes = ceiling.GetAddressBytes();
            var byteRanges = floorBytes.Zip(ceilingBytes, (floorByte, ceilingByte) => new { Unicast = floorByte, Broadcast = ceilingByte });
            string resultString = null;
            foreach (var byteRange in byteRanges)
            {
                if (resultString == null)
                {
                    resultString = string.Empty;
                }
                else
                {
                    resultString += ".";
                }
                if (byteRange.Broadcast.Equals(byteRange.Unicast))
                    resultString += Convert.ToInt32(byteRange.Broadcast);
                else
                {
                    var rangeByte = Convert.ToInt32(byteRange.Unicast) + "-" + Convert.ToInt32(byteRange.Broadcast);
                    resultString += rangeByte;
                }
            }
            if (Validate(resultString))
                Address = resultString;
            else
                throw new ArgumentException("Could not create address");
        }

        private ZenviviaRangedIpAddress(string address)
        {
            Address = address;
        }

        public static ZenviviaRangedIpAddress Parse(string addressString)
        {
            if (Validate(addressString))
            {
                return new ZenviviaRangedIpAddress(addressString);
            }
            else
            {
                throw new ArgumentException("Incorrect address provided");
            }
        }

        public static bool TryParse(string addressString, out ZenviviaRangedIpAddress address)
        {
            address = null;
            try
            {
                address = Parse(addressString);

                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public override string ToString()
        {
            return Address;
        }


        private static bool Validate(string address)
        {
            //169.169.232.1-4
            string pattern = @"^(\d{1,3}(-\d{1,3})?\.{1}){3}(\d{1,3}-+\d{1,3})$";
            return Regex.Match(address, pattern).Success;
        }

        public override bool Equals(object obj)
        {
            if (obj == null
                || GetType() != obj.GetType())
            {
                return false;
            }

            var item = (ZenviviaRangedIpAddress)obj;
            return Address == item.Address;
        }

        public override int GetHashCode()
        {
            if (Address == null)
                return 0;
            else
                return Address.GetHashCode();
        }
    }
}
