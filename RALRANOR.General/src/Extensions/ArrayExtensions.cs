/*
 * Sorts array[index] to array[index + count - 1] in place by insertion sort; only strictly greater
 * items shift right, so equal items keep their order, and count below 2 changes nothing.
 */
using System.Collections.Generic;

namespace RALRANOR.General.Extensions
{
    public static class ArrayExtensions
    {
        public static void InsertionSort<T>(this T[] array, int index, int count, IComparer<T> comparer)
        {
            for (int i = index + 1; i < index + count; i++)
            {
                T item = array[i];
                int j = i - 1;
                while (j >= index && comparer.Compare(array[j], item) > 0)
                {
                    array[j + 1] = array[j];
                    j--;
                }

                array[j + 1] = item;
            }
        }
    }
}
