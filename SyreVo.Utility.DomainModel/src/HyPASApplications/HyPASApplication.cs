using System;
using System.Collections.Generic;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;

namespace OBROVIK.Utility.DomainModel.HyPASApplications
{
    /// <summary>
    /// A HyPAS application installed on a device. Kept in this assembly (namespace as its callers name it) because it
    /// carries this assembly's TMMS LicenseType / ApplicationStateType.
    /// </summary>
    public class HyPASApplication
    {
        public string Name { get; set; }

        public string Id { get; set; }

        public string Version { get; set; }

        public string Manufacturer { get; set; }

        public string DeviceId { get; set; }

        public HyPASStatus Status { get; set; }

        public HyPASProgramType Type { get; set; }

        public bool? IsActivationKeyRequired { get; set; }

        public bool? TrialLicenseCanBeEnabled { get; set; }

        public DateTime? LicenseDate { get; set; }

        public DateTime? TrialExpirationDate { get; set; }

        public int? RemainingTrialCounts { get; set; }

        public LicenseType? LicenseType { get; set; }

        public ApplicationStateType? StateType { get; set; }

        public IEnumerable<HyPASCategory> Category { get; set; }
    }
}
