/*
 * Storage kinds from RAM 0 to SSD 6. The later members are alternate names; for example,
 * MemoryCard equals CF, and both SdCard and SDCard equal SD.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum MemoryDeviceType
    {
        RAM = 0,
        RAM_DISK = 1,
        HDD = 2,
        CF = 3,
        USB = 4,
        SD = 5,
        SSD = 6,
        InternalMemory = RAM,
        RamDisk = RAM_DISK,
        Hdd = HDD,
        MemoryCard = CF,
        UsbMemory = USB,
        SdCard = SD,
        SDCard = SD,
        Ssd = SSD,
        eMMC = SSD,
    }
}
