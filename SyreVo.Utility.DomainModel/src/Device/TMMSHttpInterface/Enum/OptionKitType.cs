/*
 * Optional kits, each with a distinct value from SECURITY_KIT 0 to OptionalLanguagePack3 15. The
 * upper-case members take 0 to 7 and the mixed-case ones take 8 to 15.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum OptionKitType
    {
        SECURITY_KIT = 0,
        DOCUMENT_GUARD_KIT = 1,
        IFAX_KIT = 2,
        IC_CARD_AUTHENTICATION_KIT = 3,
        THINPRINT_KIT = 4,
        PRINTER_EMULATION_KIT = 5,
        SECURITY_KIT_F = 6,
        SEARCHABLE_PDF_KIT = 7,
        FaxKit = 8,
        FaxKit2 = 9,
        Enhanced3DKit = 10,
        CoverogViewKit = 11,
        EnhancedNetworkAddressBook = 12,
        OptionalLanguagePack1 = 13,
        OptionalLanguagePack2 = 14,
        OptionalLanguagePack3 = 15,
    }
}
