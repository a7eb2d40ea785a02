using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.ImportFiles.CSV
{
    /// <summary>Preview of an uploaded CSV file: first rows per column, the proposed column meaning and the stored file's id.</summary>
    public class UploadFileResponse<T>
    {
        public IEnumerable<List<string>> Examples { get; set; }

        public Dictionary<int, T> Map { get; set; }

        public string FileId { get; set; }
    }
}
