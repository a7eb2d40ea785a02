/*
 * Compares byte ranges, each given as array, start index and count: exact equality, lexicographic
 * order and the length of the shared prefix. Indexes are not checked beyond normal array indexing.
 */
namespace RALRANOR.General.Extensions
{
    public static class ByteArrayExtensions
    {
        public static bool EqualsТо(byte[] a, int aIndex, int aCount, byte[] b, int bIndex, int bCount)
        {
            if (aCount != bCount)
                return false;

            for (int i = 0; i < aCount; i++)
            {
                if (a[aIndex + i] != b[bIndex + i])
                    return false;
            }

            return true;
        }

        public static int CompareTo(byte[] a, int aIndex, int aCount, byte[] b, int bIndex, int bCount)
        {
            int count = aCount < bCount ? aCount : bCount;
            for (int i = 0; i < count; i++)
            {
                int result = a[aIndex + i].CompareTo(b[bIndex + i]);
                if (result != 0)
                    return result;
            }

            // All shared bytes equal: the shorter range sorts first, so {1,2} against {1,2,3} is
            // negative.
            return aCount.CompareTo(bCount);
        }

        public static int CommonLength(byte[] a, int aIndex, int aCount, byte[] b, int bIndex, int bCount)
        {
            // Scans at most the shorter count, so it stops at the end of either range.
            return CommonLength1(a, aIndex, b, bIndex, aCount < bCount ? aCount : bCount);
        }

        public static int CommonLength1(byte[] a, int aIndex, byte[] b, int bIndex, int count)
        {
            int i = 0;
            while (i < count && a[aIndex + i] == b[bIndex + i])
                i++;

            return i;
        }
    }
}
