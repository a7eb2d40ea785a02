/*
 * Names eight colorants in lower case, from black (0) to white (7).
 */
namespace Zenvivia.Printing
{
    public enum ISO10180ColorantValues
    {
        black,
        red,
        green,
        blue,
        cyan,
        magenta,
        yellow,
        white
    }
}
