/*
 * Optional hardware units from DOCUMENT_PROCESSOR 0 to FEEDER_550 9. Values follow declaration
 * order, not the number inside each name.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum OptionDeviceType
    {
        DOCUMENT_PROCESSOR = 0,
        DOCUMENT_FINISHER = 1,
        BOOKLET = 2,
        FEEDER_500 = 3,
        FEEDER_500_X_2 = 4,
        FEEDER_1500_X_2 = 5,
        FEEDER_2000 = 6,
        FEEDER_3000 = 7,
        SMT = 8,
        FEEDER_550 = 9,
    }
}
