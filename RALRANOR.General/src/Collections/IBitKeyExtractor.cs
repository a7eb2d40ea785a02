/*
 * Returns a BitKey for an item of type T.
 */
namespace RALRANOR.General.Collections
{
    public interface IBitKeyExtractor<T>
    {
        BitKey GetKey(T item);
    }
}
