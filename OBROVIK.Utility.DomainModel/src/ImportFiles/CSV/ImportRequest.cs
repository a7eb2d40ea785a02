using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.ImportFiles.CSV
{
    /// <summary>Import of a stored CSV file: the file's id and, per meaning, the column that holds it.</summary>
    public class ImportRequest<T>
    {
        public string FileId { get; set; }

        public List<T> Mapping { get; set; }
    }
}
