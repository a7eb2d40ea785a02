/*
 * Single method: target, group, address text and timeout in, untyped object out.
 */
namespace Zenvivia.Printing
{
    public interface IHostResolver
    {
        object Resolve(PrinterTarget target, string group, string ipAddress, int timeout);
    }
}
