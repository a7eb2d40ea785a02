/*
 * Keeps uploaded streams as files in one folder and reads or deletes them by id. StoreFile writes
 * the type name into the front of the id, so RetrieveFile can recover the FileType from it later.
 * GetPath joins the id to the folder for both reading and deleting.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using OBROVIK.Utility.FileStorage.Models;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.Utility.FileStorage
{
    /// <summary>File storage in a folder (default: the temp folder's SyreVo/FileStorage); the id is the stored file's name.</summary>
    [ImplementationOf(typeof(IFileStorage))]
    public class FileStorage : IFileStorage
    {
        private readonly string folder;

        public FileStorage()
            : this(Path.Combine(Path.GetTempPath(), "SyreVo", "FileStorage"))
        {
        }

        public FileStorage(string folder)
        {
            this.folder = folder;
        }

        public async Task<StoreFileResult> StoreFile(FileDescriptor file)
        {
            // Created on each store because the folder may not exist yet; it does nothing when the
            // folder is already there.
            Directory.CreateDirectory(folder);
            // E.g. "PasswordCSV_" plus 32 hex digits; the "N" format has no dashes, so the first
            // underscore separates type and GUID.
            string id = file.FileType + "_" + Guid.NewGuid().ToString("N");
            using (var target = File.Create(Path.Combine(folder, id)))
            {
                await file.FileStream.CopyToAsync(target);
            }
            return new StoreFileResult { UniqueFileIdentifier = id };
        }

        public Task<FileDescriptor> RetrieveFile(string fileId)
        {
            string path = GetPath(fileId);
            // An empty id or a missing file gives a null descriptor rather than an exception.
            if (path == null || !File.Exists(path))
            {
                return Task.FromResult<FileDescriptor>(null);
            }
            // The whole file is read into memory, so the returned stream does not keep the file
            // open.
            var content = new MemoryStream(File.ReadAllBytes(path));
            // If the prefix is no FileType name, type keeps the enum default, PasswordCSV.
            Enum.TryParse(fileId.Split('_')[0], out FileType type);
            return Task.FromResult(new FileDescriptor { FileStream = content, FileType = type, FriendlyFileName = fileId });
        }

        public Task DeleteFile(string fileId)
        {
            string path = GetPath(fileId);
            if (path != null && File.Exists(path))
            {
                File.Delete(path);
            }
            return Task.CompletedTask;
        }

        private string GetPath(string fileId)
        {
            if (string.IsNullOrEmpty(fileId))
            {
                return null;
            }
            return Path.Combine(folder, fileId);
        }
    }
}
