using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Device.Enums;
using System.Collections.Generic;
using SyreVo.Utility.DomainModel.DeviceList.Enums;
using SyreVo.Utility.DomainModel.Device;

namespace SyreVo.Utility.DomainModel.DeviceList
{
    ///<summary>
    ///  Represents deviceListItem.
    ///</summary>
    //$*ResponseModel 
    [DataContract(Name = "deviceViewModel")]
    public class DeviceListItemResponse
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        public DeviceListItemResponse()
        {
            OptionalValues = new Dictionary<OptionalColumn, dynamic>();
        }

        /// <summary>
        /// $required property $read $write $mock Gets or sets the Device Identifier.
        /// </summary>
        //$*DataMember name==deviceId mappableName==deviceId
        [DataMember(Name = "deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// $required property $read $write $mock Gets or sets the connection status.
        /// </summary>
        /// <value>
        /// The connection status.
        /// </value>
        //$*DataMember name==connectionStatus mappableName==connectionStatus
        [DataMember(Name = "connectionStatus")]
        public ConnectionStatus ConnectionStatus { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the model name.
        /// </summary>
        /// <value>
        /// The model name.
        /// </value>
        //$*DataMember name==modelName mappableName==modelName
        [DataMember(Name = "modelName")]
        public string ModelName { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the vendor name.
        /// </summary>
        //$*DataMember name==vendorName mappableName==vendorName
        [DataMember(Name = "vendorName")]
        public string VendorName { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the ip address.
        /// </summary>
        /// <value>
        /// The ip address.
        /// </value>
        //$*DataMember name==ipAddress mappableName==ipAddress
        [DataMember(Name = "ipAddress")]
        public string IpAddress { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the host name.
        /// </summary>
        /// <value>
        /// The host name.
        /// </value>
        //$*DataMember name==hostName mappableName==hostName
        [DataMember(Name = "hostName")]
        public string HostName { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        //$*DataMember name==serialNumber mappableName==serialNumber
        [DataMember(Name = "serialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the registration status.
        /// </summary>
        //$*DataMember name==registrationStatus mappableName==registrationStatus
        [DataMember(Name = "registrationStatus")]
        public RegistrationStatus RegistrationStatus { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the group name.
        /// </summary>
        //$*DataMember name==groupName mappableName==groupName
        [DataMember(Name = "groupName")]
        public string GroupName { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the type of the registration.
        /// </summary>
        //$*DataMember name==registrationType mappableName==registrationType
        [DataMember(Name = "registrationType")]
        public RegistrationType RegistrationType { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the type of the connection.
        /// </summary>
        /// <value>
        /// The type of the connection.
        /// </value>
        //$*DataMember name==connectionType mappableName==connectionType
        [DataMember(Name = "connectionType")]
        public ConnectionType ConnectionType { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets optional columns.  
        /// </summary>
        //$*DataMember name==optionalValues mappableName==optionalValues
        [DataMember(Name = "optionalValues")]
        public IDictionary<OptionalColumn, dynamic> OptionalValues { get; set; }

        /// <summary>
        /// Indicates whether this instance is local device agent or not.
        /// </summary>
        //$*DataMember name==isLocalDeviceAgent mappableName==isLocalDeviceAgent
        [DataMember(Name = "isLocalDeviceAgent")]
        public bool IsLocalDeviceAgent { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the Device Agent version.
        /// </summary>
        //$*DataMember name==deviceAgentVersion mappableName==deviceAgentVersion
        [DataMember(Name = "deviceAgentVersion")]
        public DeviceAgentVersionSupport DeviceAgentVersion { get; set; }

        /// <summary>
        /// Gets or sets the single point state.
        /// </summary>
        //$*DataMember name==singlePoint mappableName==singlePoint
        [DataMember(Name = "singlePoint")]
        public SinglePointState SinglePoint { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the system connection.
        /// </summary>
        //$*DataMember name==wsdSystemConnection mappableName==wsdSystemConnection
        [DataMember(Name = "wsdConnection")]
        public WsdConnection? WsdConnection { get; set; }

        /// <summary>
        /// Gets or sets registration error, if any.
        /// </summary>
        //$*DataMember name==registrationError mappableName==registrationError
        [DataMember(Name = "registrationError")]
        public string RegistrationError { get; set; }

        /// <summary>
        /// Indicates whether the device is a competitor.
        /// </summary>
        //$*DataMember name==isCompetitor mappableName==isCompetitor
        [DataMember(Name = "isCompetitor")]
        public bool IsCompetitor { get; set; }
    }
}
