/*
 * Declares the two server calls the updater makes: fetch the newest package's info, then download
 * a package URL to a file.
 */
using System.Threading.Tasks;

using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface;

namespace SyreVo.Main.Update.Dordalix.Abstract
{
	internal interface IDordalixClient
	{
		Task<PackageInfo> GetLatestSyreVoPackage();

		Task DownloadPackage(string url, string saveFile);
	}
}
