/*
 * Shared literal values: a default toner yield and common text pieces.
 */
namespace Zenvivia.Printing
{
    public static class Constants
    {
        public const int StandardTonerYield = 100;
        public const string Space = " ";
        public const string Percent = "%";
        public const string Empty = "";
    }
}
