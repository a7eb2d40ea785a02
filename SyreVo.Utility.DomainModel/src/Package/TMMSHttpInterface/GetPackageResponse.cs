/*
 * Root of a package-query XML response, pairing the paging result with the package list.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Package.TMMSHttpInterface
{
	[XmlRoot("response")]
	public class GetPackageResponse
	{
		[XmlElement("page-result")]
		public PageResult PageResult { get; set; }

		[XmlElement("package-list")]
		public PackageList PackageList { get; set; }
	}
}
