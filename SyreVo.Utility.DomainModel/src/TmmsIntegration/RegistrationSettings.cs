/*
 * Registration request holding an access code plus optional manager credentials and DA settings,
 * validated through annotations and nested ValidateObject checks, with a typed Clone.
 */
using OBROVIK.Utility.DomainModel.Logging;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.ModelAnnotations;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.TmmsIntegration
{
    [DataContract(Name = "registrationSettings")]
    public class RegistrationSettings : ILoggingRuleRegistrationRequest, ICloneable
    {
        internal const string alphaNumericValidationRegexString = @"^[a-zA-Z0-9]*$";
        internal const string alphaNumericValidationErrorMessage = "Only alphanumeric characters are allowed";

        /// <summary>
        /// The code must be exactly 8 alphanumeric characters: AB12cd34 passes, AB12-d34 fails the
        /// regex, and ABC12 fails the length.
        /// </summary>
        [DataMember(Name = "accessCode")]
        [Required(AllowEmptyStrings = false)]
		[StringLength(8, MinimumLength = 8, ErrorMessage = "Minimum number of characters: 8")]
        [RegularExpression( alphaNumericValidationRegexString, ErrorMessage = alphaNumericValidationErrorMessage)]
        public string AccessCode { get; set; }

        [DataMember(Name = "managerCredentials")]
        [ValidateObject]
        public ManagerCredentials ManagerCredentials { get; set; }

        [DataMember(Name = "daSettings")]
        [ValidateObject]
        public DaSettings DaSettings { get; set; }

        /// <summary>
        /// Takes the DA settings' mode when they implement the interface and give a non-null value;
        /// otherwise, including when DaSettings is null, it falls back to Gateway.
        /// </summary>
        string ILoggingRuleRegistrationRequest.RegistrationMode => (this.DaSettings as ILoggingRuleRegistrationRequest)?.RegistrationMode ?? "Gateway";

        public RegistrationSettings Clone()
        {
            // MemberwiseClone shares AccessCode, which is an immutable string. The two object
            // members are then replaced with the results of their own Clone methods, so the copy
            // doesn't keep the original references, and null stays null.
            var temp = (RegistrationSettings)this.MemberwiseClone();

            temp.ManagerCredentials = this.ManagerCredentials?.Clone();
            temp.DaSettings = this.DaSettings?.Clone();

            return temp;
        }

        /// <summary>
        /// The non-generic ICloneable entry point delegates to the typed Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
