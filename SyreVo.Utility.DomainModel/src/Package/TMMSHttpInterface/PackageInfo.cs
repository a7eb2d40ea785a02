/*
 * XML element mapping for one package record, as read or written by XmlSerializer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Package.TMMSHttpInterface
{
	public class PackageInfo
	{
		[XmlElement("package_id")]
		public string PackageId { get; set; }

		[XmlElement("package_type")]
		public PackageType PackageType { get; set; }

		[XmlElement("package_sub_type")]
		public PackageSubType? PackageSubType { get; set; }

		[XmlElement("package_version")]
		public string PackageVersion { get; set; }

		/// <summary>
		/// Kept as a raw long; its unit isn't defined here.
		/// </summary>
		[XmlElement("upload_time")]
		public long UploadTime { get; set; }

		[XmlElement("size")]
		public int? Size { get; set; }

		/// <summary>
		/// XmlSerializer calls ShouldSerializeX methods, so a null sub-type or size omits its
		/// element instead of writing an empty one.
		/// </summary>
		public bool ShouldSerializePackageSubType()
		{
			return this.PackageSubType.HasValue;
		}

		public bool ShouldSerializeSize()
		{
			return this.Size.HasValue;
		}

		[XmlElement("description")]
		public string Description { get; set; }

		[XmlElement("url")]
		public string Url { get; set; }

		/// <summary>
		/// XmlElement on a list writes each entry as its own repeated absolute_target_name element,
		/// with no wrapper element.
		/// </summary>
		[XmlElement("absolute_target_name")]
		public List<string> AbsoluteTargetName { get; set; }

		[XmlElement("create_date")]
		public DateEntry DateEntry { get; set; }

		[XmlElement("release_type")]
		public string RelaseType { get; set; }

		[XmlElement("package_publisher")]
		public string PackagePublisher { get; set; }
	}
}
