/*
 * Numbers the kinds of device data that can be backed up, from ADDRESS_BOOK 0 to PANEL_SETTING 14,
 * with one value each and no aliases.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum BackupType
    {
        ADDRESS_BOOK = 0,
        JOB_ACCOUNT = 1,
        ONE_TOUCH = 2,
        USER = 3,
        IC_CARD = 4,
        DOCUMENT_BOX = 5,
        PROGRAM = 6,
        SHORTCUT = 7,
        FAX_FORWARD = 8,
        SYSTEM = 9,
        NETWORK = 10,
        JOB_SETTING = 11,
        FAX_SETTING = 12,
        PRINTER = 13,
        PANEL_SETTING = 14,
    }
}
