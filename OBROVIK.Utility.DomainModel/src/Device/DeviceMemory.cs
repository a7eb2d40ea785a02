/*
 * Holds capacity, used size and a write-protect flag for device memory, RAM disk, HDD, memory
 * card, USB, SD card and SSD, all nullable.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class DeviceMemory
    {
        public int? TotalMemory { get; set; }

        public int? TotalMemoryUsedSize { get; set; }

        public bool? TotalMemoryWriteProtect { get; set; }

        public int? RamDiskCapacity { get; set; }

        public int? RamDiskUsedSize { get; set; }

        public bool? RamDiskWriteProtect { get; set; }

        /// <summary>
        /// RamDisk is the one plain bool here, so an unset value reads as false rather than null.
        /// </summary>
        public bool RamDisk { get; set; }

        /// <summary>
        /// Used size and capacity are separate values, and nothing here keeps used size below
        /// capacity.
        /// </summary>
        public int? HddCapacity { get; set; }

        public int? HddUsedSize { get; set; }

        public bool? HddWriteProtect { get; set; }

        public int? MemoryCardCapacity { get; set; }

        public int? MemoryCardUsedSize { get; set; }

        public bool? MemoryCardWriteProtect { get; set; }

        public int? UsbCapacity { get; set; }

        public int? UsbUsedSize { get; set; }

        public bool? UsbWriteProtect { get; set; }

        public int? SdCardCapacity { get; set; }

        public int? SdCardUsedSize { get; set; }

        public bool? SdCardWriteProtect { get; set; }

        public int? SsdCapacity { get; set; }

        public int? SsdUsedSize { get; set; }

        public bool? SsdWriteProtect { get; set; }
    }
}
