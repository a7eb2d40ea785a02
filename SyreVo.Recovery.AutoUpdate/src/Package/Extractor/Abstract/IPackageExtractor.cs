/*
 * Contract for unpacking an update package archive into a folder.
 */
namespace SyreVo.Recovery.AutoUpdate.Package.Extractor.Abstract
{
    public interface IPackageExtractor
    {
        void ExtractPackage(string zipPackage, string destinationFolder);
    }
}
