using System.Threading.Tasks;
using OBROVIK.Utility.FileStorage.Models;

namespace OBROVIK.Utility.FileStorage
{
    /// <summary>Keeps uploaded files between the request that uploads them and the request that uses them.</summary>
    public interface IFileStorage
    {
        Task<StoreFileResult> StoreFile(FileDescriptor file);

        Task<FileDescriptor> RetrieveFile(string fileId);

        Task DeleteFile(string fileId);
    }
}
