/*
 * Kinds of stored files; the member name begins each FileStorage id.
 */
namespace OBROVIK.Utility.FileStorage.Models
{
    public enum FileType
    {
        PasswordCSV,
        Print
    }
}
