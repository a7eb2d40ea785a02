using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using OBROVIK.Utility.DomainModel.Logging;
using SyreVo.Utility.DomainModel.ModelAnnotations;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    [DataContract(Name = "daSettings")]
    public class DaSettings : ICloneable, ILoggingRuleRegistrationRequest
    {
        /// <summary>
        /// Gets or sets the DA fields that were used in v11.4 and earlier.
        /// </summary>
        /// <value>
        /// The DA settings for version 11.4 and earlier.
        /// </value>
        /// <remarks>
        /// These fields map directly to RegistrationObjects and may never be null.
        /// Please read the documentation on that class for more details.
        /// </remarks>
        [DataMember(Name = "version11AndEarlier")]
        [ValidateObject]
        public DaSettings11andEarlier Version11AndEarlier { get; set; }

        /// <summary>
        /// Gets or sets the DA fields that were added in v14.x.
        /// </summary>
        /// <value>
        /// The v14.x DA settings.
        /// </value>
        /// <remarks>
        /// These settings may be null if they do not exist in a given database.
        /// </remarks>
        [DataMember(Name = "version14andLater")]
        [ValidateObject]
        public DaSettings14andLater Version14andLater { get; set; }

        /// <summary>
        /// Gets or sets the proxy settings ( v15.x and up ) 
        /// A values of null indicates no change.
        /// </summary>
        /// <value>
        /// The proxy settings.
        /// </value>
        [DataMember(Name = "proxy")]
        [ValidateObject]
        public ProxySettings ProxySettings { get; set; }

        /// <summary>
        /// A small text description (mainly for identification) for the DA or Service
        /// </summary>
        [DataMember(Name = "description")]
        [MaxLength(64, ErrorMessage = "Maximum number of characters: 64")]
        [RegularExpression(alphaNumericWithSymbolsValidationRegexString, ErrorMessage = alphaNumericValidationErrorMessage)]
        public string Description { get; set; }

        #region DaSettings Validation Attributes

        private const string alphaNumericWithSymbolsValidationRegexString = "^[a-zA-Z0-9!\"#$%&'()*+,-.\\:;<=>?@[\\]^_`{|}~/\\s]*$";
        private const string alphaNumericValidationErrorMessage = "Only alphanumeric characters and !\"#$%&'()*+,-./:;<=>?@[]^_`{|}~ are allowed";

        #endregion

        #region ILoggingRuleRegistrationRequest

        string ILoggingRuleRegistrationRequest.RegistrationMode => Version14andLater?.ConnectionMode.ToString() ?? "Gateway";

        #endregion

        /// <inheritdoc />
        public DaSettings Clone()
        {
            var daSettings = (DaSettings)this.MemberwiseClone();
            daSettings.ProxySettings = this.ProxySettings?.Clone();
            daSettings.Version11AndEarlier = this.Version11AndEarlier?.Clone();
            daSettings.Version14andLater = this.Version14andLater?.Clone();
            
            return daSettings;
        }

        /// <inheritdoc />
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
