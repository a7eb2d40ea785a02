using SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface
{
    public class EventOptionalInformation
    {
        public EventOptionalInformationType OptionalInfpormationType { get; set; }

        public string OptionalInformationValue { get; set; }
    }
}
