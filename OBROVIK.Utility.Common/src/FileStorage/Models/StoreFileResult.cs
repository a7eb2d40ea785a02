/*
 * Result of storing a file: the id for later retrieval or deletion.
 */
namespace OBROVIK.Utility.FileStorage.Models
{
    public class StoreFileResult
    {
        public string UniqueFileIdentifier { get; set; }
    }
}
