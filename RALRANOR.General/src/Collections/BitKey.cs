/*
 * Represents bit strings as views over byte arrays, with a bit offset and bit length into Buffer
 * and bits numbered from the most significant bit of each byte. Provides equality, hashing,
 * lexicographic ordering, prefix tests, concatenation and text conversion for them. Equality and
 * ordering split a range into a leading partial byte, whole bytes and a trailing partial byte when
 * both keys start at the same position within a byte, fall back to bit-by-bit work otherwise, and
 * count their calls in static counters. RadixSort and MaximumPrefixArea share one in-place bucket
 * pass: KeyBuilder turns the next few bits of each key into a rank that puts a shorter prefix
 * before its extensions, counts become bucket starts, items are swapped into place, and buckets
 * are processed recursively on the following bits. Small ranges in RadixSort go to an insertion
 * sort whose comparer only reads bits from the current position on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using RALRANOR.General.Extensions;

namespace RALRANOR.General.Collections
{
    #region BitKeyExtractor

    /// <summary>
    /// Returns each BitKey as its own key, so BitKey arrays can go through the generic sorting
    /// code; Empty is the shared instance the non-generic RadixSort passes.
    /// </summary>
    public class BitKeyExtractor : IBitKeyExtractor<BitKey>
    {
        #region Static

        public static readonly BitKeyExtractor Empty = new BitKeyExtractor();

        #endregion

        #region IBitKeyExtractor<BitKey> Members

        public BitKey GetKey(BitKey item)
        {
            return item;
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Instances are mutable: the indexer setter and Increment write into Buffer, so other keys
    /// sharing that array see the change.
    /// </summary>
    public class BitKey : IEquatable<BitKey>, IComparable<BitKey>
    {
        #region Static

        /// <summary>
        /// The private constructor fills every byte with 0xFF and uses the byte count as the bit
        /// length, so Max is 65535 one-bits.
        /// </summary>
        public static readonly BitKey Max = new BitKey(new byte[0xFFFF], 0xFF);
        public static readonly BitKey Min = new BitKey(new byte[0], 0, 0);
        /// <summary>
        /// Min and NULL both have length 0, and Equals and CompareTo treat any two zero-length keys
        /// as equal.
        /// </summary>
        public static readonly BitKey NULL = new BitKey();

        #region RadixSort

        private const int INSERTION_SORT_OPTIMUM_COUNT = 16;

        public static void RadixSort(BitKey[] array, int index, int count, int bitIndex, int bitCount, IComparer<BitKey> comparer, int bitStep)
        {
            RadixSort<BitKey>(array, index, count, bitIndex, bitCount, BitKeyExtractor.Empty, comparer, bitStep);
        }

        /// <summary>
        /// Orders array[index .. index+count) by extracted keys, first bit most significant, a key
        /// that is a prefix of another sorting first. bitIndex is where this pass reads, bitCount
        /// the bits still allowed, bitStep the bits bucketed per pass (at most 10, the size of
        /// KeyBuilder.builders).
        /// </summary>
        public static void RadixSort<T>(T[] array, int index, int count, int bitIndex, int bitCount, IBitKeyExtractor<T> extractor, IComparer<BitKey> comparer, int bitStep)
        {
            if (bitCount < bitStep)
                throw new ArgumentException("bitCount < bitStep");

            if (count <= 1)
                return;

            // In a recursive call every key shares the parent's bucket; if the first key ends
            // before bitIndex, all of them ended inside that pass with the same bits and length,
            // so nothing is left to order.
            if (extractor.GetKey(array[index]).Length < bitIndex)
                return;

            // A null comparer on the first call becomes TailComparer(0), a full key comparison; it
            // is wrapped so the insertion sort compares items through their extracted keys.
            if (count <= INSERTION_SORT_OPTIMUM_COUNT)
            {
                if (comparer == null)
                    comparer = new TailComparer(0);

                array.InsertionSort(index, count, new BitKeyComparer<T>(extractor, comparer));
                return;
            }

            // Example: bitIndex 8, bitCount 6, bitStep 4 give next index 12, next count 2 and next
            // step 2; when bitCount equals bitStep the next step is 0.
            int nextBitCount = bitCount - bitStep;
            int nextBitIndex = bitIndex + bitStep;
            int nextBitStep = Math.Min(bitStep, nextBitCount);

            // Keys in each bucket after this pass agree on all bits before nextBitIndex, so deeper
            // insertion sorts compare only from there; the caller's comparer is used only when the
            // first call goes straight to insertion sort.
            comparer = new TailComparer(nextBitIndex);

            // A bitStep above 10 throws IndexOutOfRangeException here.
            KeyBuilder keyBuilder = KeyBuilder.builders[bitStep];

            int up = index + count;

            // One counter per prefix of 0..bitStep bits; for bitStep 2 that is 7 buckets, in rank
            // order: empty, 0, 00, 01, 1, 10, 11.
            int[] startKeyIndices = new int[(1 << (bitStep+1)) - 1];

            for (int i = index; i < up; i++)
            {
                var key = extractor.GetKey(array[i]);

                // Keys ending inside this step get the rank of their shorter prefix, which
                // precedes every longer extension.
                int path = keyBuilder.GetKey(key, bitIndex);

                startKeyIndices[path]++;
            }

            int maxFrequency = -1;
            int maxFrequencyIndex = -1;

            var keyIndices = startKeyIndices;
            int s = index;
            for (int i = 0; i < startKeyIndices.Length; i++)
            {
                var freq = startKeyIndices[i];

                if (freq > maxFrequency)
                {
                    if (freq == count) // весь ячейки попали в одну бакет - переход к следующему шагу
                    {
                        startKeyIndices = null;
                        keyIndices = null;

                        // With bitStep 0 the recursive call would repeat with identical arguments
                        // and never end; every key is in bucket 0, so the range stays as it is.
                        if (bitStep == 0)
                            return;

                        RadixSort<T>(array, index, count, nextBitIndex, nextBitCount, extractor, comparer, nextBitStep);
                        return;
                    }

                    maxFrequency = freq;
                    maxFrequencyIndex = i;
                }

                // exclusive prefix scan
                keyIndices[i] = s;
                // Example: index 10 and counts 2, 0, 3 become starts 10, 12, 12; keyIndices
                // aliases the same array.
                s += freq;
            }

            var maxFrequencyIndexStart = keyIndices[maxFrequencyIndex];
            var maxFrequencyIndexEnd = maxFrequencyIndexStart + maxFrequency;
            // endKeyIndices holds, per bucket, the next slot still to fill.
            var endKeyIndices = (int[])keyIndices.Clone();

            var i0 = index;
            // Each step either finds the item at i0 already in its bucket's next free slot, jumps
            // over a filled stretch of its bucket, or swaps it into its bucket's next free slot.
            while (i0 < up)
            {
                // пропускаем фрагмент c максимальной частотой
                if (maxFrequencyIndexStart <= i0 && i0 < maxFrequencyIndexEnd)
                {
                    // Every item belonging here is swapped in from outside, sending an outsider
                    // back to i0, so once the other buckets are full this region holds only its
                    // own items.
                    i0 = maxFrequencyIndexEnd;

                    continue;
                }

                var key = extractor.GetKey(array[i0]);

                int path = keyBuilder.GetKey(key, bitIndex);

                var keyIndex = endKeyIndices[path];

                if (keyIndex == i0)
                {
                    endKeyIndices[path] = keyIndex + 1;

                    i0++;
                }
                else
                {
                    // Positions before endKeyIndices[path] in that bucket already hold placed
                    // items, so the cursor jumps to the first free slot there.
                    if (keyIndices[path] <= i0 && i0 < keyIndex)
                    {
                        i0 = keyIndex;

                        continue;
                    }

                    // i0 is not advanced: the item swapped in is examined on the next iteration.
                    var m = array[keyIndex];
                    array[keyIndex] = array[i0];
                    array[i0] = m;

                    endKeyIndices[path] = keyIndex + 1;
                }
            }

            // Buckets of keys that ended in this pass return at once through the length check at
            // the top of the recursive call.
            for (int path = 0; path < keyIndices.Length; path++)
            {
                if (path == maxFrequencyIndex)
                    continue;

                var kStart = keyIndices[path];
                var kEnd = endKeyIndices[path];

                var kCount = kEnd - kStart;

                if (kCount > 1)
                {
                    // дальше сортируем по следующим битам - скорее всего будут другие префиксы

                    RadixSort<T>(array, kStart, kCount, nextBitIndex, nextBitCount, extractor, comparer, nextBitStep);
                }
            }

            endKeyIndices = null;
            startKeyIndices = null;
            keyIndices = null;

            // дальше сортируем по следующим битам - скорее всего будут другие префиксы

            if (maxFrequency > 1)
            {
                // The buckets are disjoint ranges, so recursing on the largest one last does not
                // change the result.
                RadixSort<T>(array, maxFrequencyIndexStart, maxFrequency, nextBitIndex, nextBitCount, extractor, comparer, nextBitStep);
            }
        }

        /// <summary>
        /// Records in the ref arguments the start, count and prefix length of the range with the
        /// largest product of item count and bitIndex met during the bucket recursion; they carry
        /// the best so far between calls and must be set before the first call. The range is
        /// reordered by the same passes as RadixSort.
        /// </summary>
        public static void MaximumPrefixArea<T>(ref int areaIndex, ref int areaCount, ref int areaBitCount, T[] array, int index, int count, int bitIndex, int bitCount, IBitKeyExtractor<T> extractor, int bitStep, int maxKeyLength)
        {
            if (bitCount < bitStep)
                throw new ArgumentException("bitCount < bitStep");

            // Example: 5 items reaching bitIndex 12 give area 60 and replace a best of 3 items
            // times 16 bits (48).
            if (areaCount * areaBitCount < count * bitIndex)
            {
                areaIndex = index;
                areaCount = count;

                if (count > 1)
                {
                    areaBitCount = bitIndex;
                }
                else if (count == 1)
                {
                    // A lone item is stored with its full key length as the prefix length, though
                    // the test above used bitIndex.
                    areaBitCount = extractor.GetKey(array[index]).Length;
                    return;
                }
            }

            // After its counting pass a call passes on a maxKeyLength at least as long as each of
            // its keys, so a subrange is skipped once the best area reaches count times that
            // length; 0 turns the test off.
            if (maxKeyLength > 0 && areaCount * areaBitCount >= count * maxKeyLength)
                return;

            if (count <= 1)
                return;

            if (extractor.GetKey(array[index]).Length < bitIndex)
                return;

            int nextBitCount = bitCount - bitStep;
            int nextBitIndex = bitIndex + bitStep;
            int nextBitStep = Math.Min(bitStep, nextBitCount);

            KeyBuilder keyBuilder = KeyBuilder.builders[bitStep];

            int up = index + count;

            int[] bucketStarts = new int[(1 << (bitStep + 1)) - 1];

            for (int i = index; i < up; i++)
            {
                var key = extractor.GetKey(array[i]);

                bucketStarts[keyBuilder.GetKey(key, bitIndex)]++;

                // The raised value is passed to every recursive call below.
                if (key.Length > maxKeyLength)
                    maxKeyLength = key.Length;
            }

            int largestBucketSize = -1;
            int largestBucket = -1;

            int position = index;
            for (int bucket = 0; bucket < bucketStarts.Length; bucket++)
            {
                var size = bucketStarts[bucket];

                if (size > largestBucketSize)
                {
                    if (size == count)
                    {
                        bucketStarts = null;

                        if (bitStep == 0)
                            return;

                        MaximumPrefixArea<T>(ref areaIndex, ref areaCount, ref areaBitCount, array, index, count, nextBitIndex, nextBitCount, extractor, nextBitStep, maxKeyLength);
                        return;
                    }

                    largestBucketSize = size;
                    largestBucket = bucket;
                }

                // Counts become start positions, as in RadixSort.
                bucketStarts[bucket] = position;
                position += size;
            }

            var largestStart = bucketStarts[largestBucket];
            var largestEnd = largestStart + largestBucketSize;
            var bucketEnds = (int[])bucketStarts.Clone();

            var current = index;
            // Same in-place placement as RadixSort, with the filled-stretch jump folded into an
            // else-if.
            while (current < up)
            {
                if (largestStart <= current && current < largestEnd)
                {
                    current = largestEnd;
                    continue;
                }

                int bucket = keyBuilder.GetKey(extractor.GetKey(array[current]), bitIndex);
                var target = bucketEnds[bucket];

                if (target == current)
                {
                    bucketEnds[bucket] = target + 1;
                    current++;
                }
                else if (bucketStarts[bucket] <= current && current < target)
                {
                    current = target;
                }
                else
                {
                    var item = array[target];
                    array[target] = array[current];
                    array[current] = item;

                    bucketEnds[bucket] = target + 1;
                }
            }

            for (int bucket = 0; bucket < bucketStarts.Length; bucket++)
            {
                if (bucket == largestBucket)
                    continue;

                var start = bucketStarts[bucket];
                var size = bucketEnds[bucket] - start;

                // Unlike RadixSort, single-item buckets are visited too, so a lone key is recorded
                // with its full length.
                if (size >= 1)
                    MaximumPrefixArea<T>(ref areaIndex, ref areaCount, ref areaBitCount, array, start, size, nextBitIndex, nextBitCount, extractor, nextBitStep, maxKeyLength);
            }

            bucketEnds = null;
            bucketStarts = null;

            if (largestBucketSize >= 1)
                MaximumPrefixArea<T>(ref areaIndex, ref areaCount, ref areaBitCount, array, largestStart, largestBucketSize, nextBitIndex, nextBitCount, extractor, nextBitStep, maxKeyLength);
        }

        /// <summary>
        /// Maps up to BitStep bits of a key to its pre-order rank in a complete binary tree, so
        /// ranks follow bit order with each prefix ranked just before its extensions.
        /// </summary>
        public class KeyBuilder
        {
            public static readonly KeyBuilder[] builders = new KeyBuilder[]
            {
                new KeyBuilder(0),
                new KeyBuilder(1),
                new KeyBuilder(2),
                new KeyBuilder(3),
                new KeyBuilder(4),
                new KeyBuilder(5),
                new KeyBuilder(6),
                new KeyBuilder(7),
                new KeyBuilder(8),
                new KeyBuilder(9),
                new KeyBuilder(10)
            };

            private int[] keys;

            public int BitStep;

            public KeyBuilder(int bitStep)
            {
                this.BitStep = bitStep;

                // Node count of a complete binary tree with levels 0..bitStep; node n has children
                // 2n+1 for bit 0 and 2n+2 for bit 1.
                keys = new int[(1 << (bitStep + 1)) - 1];

                int index = 0;

                // For bitStep 2 Walk visits nodes 0, 1, 3, 4, 2, 5, 6, so node 4 (prefix 01) gets
                // rank 3 and node 2 (prefix 1) rank 4.
                foreach (var keyIndex in this.Walk(0, 0, bitStep))
                {
                    keys[keyIndex] = index++;
                }
            }

            /// <summary>
            /// Yields root, then recursively its left and right subtrees down to level depth.
            /// </summary>
            public IEnumerable<int> Walk(int root, int level, int depth)
            {
                yield return root;

                if (level != depth)
                {
                    foreach (int keyIndex in this.Walk(2 * root + 1, level + 1, depth))
                    {
                        yield return keyIndex;
                    }

                    foreach (int keyIndex in this.Walk(2 * root + 2, level + 1, depth))
                    {
                        yield return keyIndex;
                    }
                }
            }

            /// <summary>
            /// A bitLength-bit prefix with value value is heap node 2^bitLength - 1 + value; bits
            /// 10 (value 2, length 2) give node 5.
            /// </summary>
            public int GetKey(int value, int bitLength)
            {
                int key = (1 << bitLength) + value - 1;
                var result = keys[key];
                return result;
            }

            /// <summary>
            /// A key ending exactly at bitIndex gets rank 0, the root, before all longer keys; one
            /// with fewer than BitStep bits left uses only those bits and lands on an inner node.
            /// </summary>
            public int GetKey(BitKey bitKey, int bitIndex)
            {
                if (bitIndex == bitKey.Length)
                    return 0;

                int actualBitStep = Math.Min(bitKey.Length - bitIndex, BitStep);

                int index = (int)bitKey.GetValue(bitIndex, actualBitStep);

                int key = GetKey(index, actualBitStep);
                return key;
            }
        }

        #endregion

        #region

        /// <summary>
        /// Incremented by CompareTo and Equals; the Worst counters count calls that had to compare
        /// bit by bit because the start positions differ within a byte.
        /// </summary>
        public static ulong ComparersCount;
        public static ulong WorstComparersCount;

        public static ulong EqualsCount;
        public static ulong WorstEqualsCount;

        #endregion

        #endregion

        /// <summary>
        /// Cached hash, 0 meaning not yet computed; SetBit and ChangeLength reset it.
        /// </summary>
        private int hashCode;

        /// <summary>
        /// The public constructor keeps the array it is given, so Left, Middle, Right and callers
        /// can share one buffer among several keys.
        /// </summary>
        public byte[] Buffer;
        /// <summary>
        /// Offset and Length are in bits: bit i of the key is bit Offset+i of Buffer.
        /// </summary>
        public int Offset;
        public int Length;

        [DebuggerStepThrough]
        private BitKey(byte[] buffer, byte initValue)
        {
            hashCode = 0;

            Buffer = buffer;
            Offset = 0;
            Length = buffer.Length;

            for (int i = 0; i < buffer.Length; i++)
            {
                Buffer[i] = initValue;
            }
        }

        /// <summary>
        /// Only checks that the bit range fits in the buffer.
        /// </summary>
        [DebuggerStepThrough]
        public BitKey(byte[] buffer, int offset, int length)
        {
            if (offset + length > 8 * buffer.Length)
                throw new ArgumentException("offset + length > 8 * buffer.Length");

            hashCode = 0;

            Buffer = buffer;
            Offset = offset;
            Length = length;
        }

        public BitKey()
        {
            hashCode = 0;

            Buffer = new byte[0];
            Offset = 0;
            Length = 0;
        }

        /// <summary>
        /// Uses every bit of the given bytes: two bytes make a 16-bit key.
        /// </summary>
        [DebuggerStepThrough]
        public BitKey(params byte[] buffer) : this(buffer, 0, 8 * buffer.Length)
        {

        }

        /// <summary>
        /// Zeroed bytes rounded up: length 10 takes 2 bytes.
        /// </summary>
        public BitKey(int length) : this(new byte[(int)Math.Ceiling(length / 8.0)], 0, length)
        {

        }

        /// <summary>
        /// The index is relative to Offset and bounded only by the buffer, not by Length; setting
        /// writes 1 for any nonzero value.
        /// </summary>
        public byte this[int index]
        {
            get { return (byte)GetBit(Offset + index); }
            set { SetBit(Offset + index, value); }
        }

        /// <summary>
        /// Indexes at or past Length read as defaultValue, as if the key were padded.
        /// </summary>
        public byte this[int index, byte defaultValue]
        {
            get
            {
                if (index >= Length)
                    return defaultValue;

                return this[index];
            }
        }

        #region Compare

        /// <summary>
        /// Both are NaN while the counters are zero, since 0.0 divided by 0 is NaN.
        /// </summary>
        public static double PercentWorstComparers => 100.0 * WorstComparersCount / ComparersCount;
        public static double PercentWorstEquals => 100.0 * WorstEqualsCount / EqualsCount;

        public static void ResetCounters()
        {
            ComparersCount = 0;
            WorstComparersCount = 0;

            EqualsCount = 0;
            WorstEqualsCount = 0;
        }

        #endregion

        /// <summary>
        /// Folds the bits in chunks of up to 32, read relative to Offset, so keys that Equals calls
        /// equal hash alike whatever their offsets; a 40-bit key gives (37*17 + first 32 bits)*17 +
        /// last 8 bits.
        /// </summary>
        public override int GetHashCode()
        {
            if (hashCode != 0)
                return hashCode;

            hashCode = 37;

            int index = 0;
            int count = this.Length;
            while (count > 0)
            {
                int localCount = Math.Min(32, count);

                uint value = this.GetValue(index, localCount);

                this.hashCode = hashCode * 17 + (int)value;

                index += localCount;
                count -= localCount;
            }
            return hashCode;
        }

        #region IEquatable<BitKey> Members

        public bool Equals(BitKey other)
        {
            EqualsCount++;

            if (this.Length == 0 && other.Length == 0)
                return true;

            if (this.Length != other.Length)
                return false;

            int thisIndex = this.Offset;
            int otherIndex = other.Offset;
            int count = this.Length;

            // Start positions differ within a byte, so bytes do not line up and bits are compared
            // one at a time.
            if ((thisIndex & 7) != (otherIndex & 7))
            {
                WorstEqualsCount++;

                for (int i = 0; i < this.Length; i++)
                {
                    byte b1 = this[i];
                    byte b2 = other[i];

                    if (b1 != b2)
                        return false;
                }

                return true;
            }

            // Same length and in-byte start mean the other key also lies in one byte, so the two
            // bit fields are compared directly.
            if ((thisIndex >> 3) == ((thisIndex + count - 1) >> 3))
            {
                int x = GetMiddleBits(thisIndex, count);
                int y = other.GetMiddleBits(otherIndex, count);

                return x == y;
            }

            // left is the bit count up to the next byte boundary, 0 when aligned; offset 13 gives
            // 3 (bits 13..15).
            int left = (8 - (thisIndex & 7)) & 7;
            if (left > 0)
            {
                int x = GetRightBits(thisIndex);
                int y = other.GetRightBits(otherIndex);

                if (x != y)
                    return false;

                thisIndex += left;
                otherIndex += left;
                count -= left;
            }

            // Both cursors are byte-aligned now, so whole bytes are compared in one call.
            if (count >= 8)
            {
                if (!ByteArrayExtensions.EqualsТо(this.Buffer, thisIndex >> 3, count >> 3, other.Buffer, otherIndex >> 3, count >> 3))
                    return false;

                int advance = (count >> 3) << 3;

                thisIndex += advance;
                otherIndex += advance;
                count -= advance;
            }

            // The remaining 1..7 bits start on a byte boundary and are read from the high end of
            // that byte.
            if (count > 0)
            {
                int x = GetLeftBits(thisIndex + count - 1);
                int y = other.GetLeftBits(otherIndex + count - 1);
                if (x != y)
                    return false;
            }

            return true;
        }

        #endregion

        #region IComparable<BitKey> Members

        /// <summary>
        /// Compares length bits of key1 from index1 with key2 from index2, both relative to each
        /// key's Offset; equal-width bit groups are compared as unsigned numbers, which matches
        /// bit-by-bit order.
        /// </summary>
        public static int CompareTo(BitKey key1, int index1, BitKey key2, int index2, int length)
        {
            ComparersCount++;

            if (length == 0)
                return 0;

            if (index1 + length > key1.Length)
                throw new ArgumentOutOfRangeException("index1 + length > key1.Length");

            if (index2 + length > key2.Length)
                throw new ArgumentOutOfRangeException("index2 + length > key2.Length");

            int thisIndex = key1.Offset + index1;
            int otherIndex = key2.Offset + index2;
            int count = length;

            if ((thisIndex & 7) != (otherIndex & 7))
            {
                WorstComparersCount++;

                for (; count > 0; count--)
                {
                    byte b1 = key1[index1];
                    byte b2 = key2[index2];

                    int result = b1.CompareTo(b2);
                    if (result != 0)
                        return result;

                    index1++;
                    index2++;
                }

                return 0;
            }

            // count is at least 1 here, so first and last bit sharing a byte index means the whole
            // range is in one byte.
            if ((thisIndex >> 3) == ((thisIndex + count - 1) >> 3))
            {
                int x = key1.GetMiddleBits(thisIndex, count);
                int y = key2.GetMiddleBits(otherIndex, count);

                return x.CompareTo(y);
            }

            int left = (8 - (thisIndex & 7)) & 7;
            if (left > 0)
            {
                int x = key1.GetRightBits(thisIndex);
                int y = key2.GetRightBits(otherIndex);

                int result = x.CompareTo(y);
                if (result != 0)
                    return result;

                thisIndex += left;
                otherIndex += left;
                count -= left;
            }

            if (count >= 8)
            {
                // A nonzero result of the byte comparison is returned as the order.
                int result = ByteArrayExtensions.CompareTo(key1.Buffer, thisIndex >> 3, count >> 3, key2.Buffer, otherIndex >> 3, count >> 3);
                if (result != 0)
                    return result;

                int advance = (count >> 3) << 3;

                thisIndex += advance;
                otherIndex += advance;
                count -= advance;
            }

            if (count > 0)
            {
                int x = key1.GetLeftBits(thisIndex + count - 1);
                int y = key2.GetLeftBits(otherIndex + count - 1);
                int result = x.CompareTo(y);
                if (result != 0)
                    return result;
            }

            return 0;
        }

        /// <summary>
        /// Common part first, then the shorter key first: 101 against 1010 ties on three bits and
        /// returns negative.
        /// </summary>
        public int CompareTo(BitKey other)
        {
            int result = CompareTo(this, 0, other, 0, Math.Min(this.Length, other.Length));
            if (result != 0)
                return result;

            return this.Length.CompareTo(other.Length);
        }

        #endregion

        #region BitKey (Buffer - clone)

        /// <summary>
        /// Copies the whole buffer, including bits outside the key, and keeps Offset; the copy no
        /// longer shares storage with this key.
        /// </summary>
        public BitKey Clone()
        {
            BitKey result = new BitKey(new byte[this.Buffer.Length], this.Offset, this.Length);
            System.Buffer.BlockCopy(this.Buffer, 0, result.Buffer, 0, this.Buffer.Length);
            return result;
        }

        #endregion

        #region BitKey (Buffer - без копирования)

        /// <summary>
        /// Left, Middle and Right return views on this key's buffer, checked only against the
        /// buffer size, and writes through a view change this key's bits.
        /// </summary>
        public BitKey Left(int length)
        {
            return new BitKey(this.Buffer, this.Offset, length);
        }

        public BitKey Middle(int index, int length)
        {
            return new BitKey(this.Buffer, this.Offset + index, length);
        }

        public BitKey Right(int length)
        {
            return new BitKey(this.Buffer, this.Offset + this.Length - length, length);
        }

        /// <summary>
        /// Builds prefix followed by this key in a fresh buffer starting at bit 0.
        /// </summary>
        public BitKey Insert(BitKey prefix)
        {
            var buffer = new byte[(int)Math.Ceiling((prefix.Length + this.Length) / 8.0)];
            var result = new BitKey(buffer, 0, prefix.Length + this.Length);

            int destIndex = 0;

            int sourceIndex = prefix.Offset;
            int bitCount = prefix.Length;
            while (bitCount > 0)
            {
                // Whole bytes are block-copied only when both cursors sit on byte boundaries; if
                // their positions within a byte differ, every bit is copied singly.
                if (destIndex % 8 == 0 && sourceIndex % 8 == 0 && bitCount >= 8)
                {
                    System.Buffer.BlockCopy(prefix.Buffer, sourceIndex / 8, result.Buffer, destIndex / 8, bitCount / 8);

                    destIndex += 8 * (bitCount / 8);
                    sourceIndex += 8 * (bitCount / 8);
                    bitCount -= 8 * (bitCount / 8);
                }
                else
                {
                    result.SetBit(destIndex, prefix.GetBit(sourceIndex));

                    destIndex++;
                    sourceIndex++;
                    bitCount--;
                }
            }

            sourceIndex = this.Offset;
            bitCount = this.Length;
            while (bitCount > 0)
            {
                if (destIndex % 8 == 0 && sourceIndex % 8 == 0 && bitCount >= 8)
                {
                    System.Buffer.BlockCopy(this.Buffer, sourceIndex / 8, result.Buffer, destIndex / 8, bitCount / 8);

                    destIndex += 8 * (bitCount / 8);
                    sourceIndex += 8 * (bitCount / 8);
                    bitCount -= 8 * (bitCount / 8);
                }
                else
                {
                    result.SetBit(destIndex, this.GetBit(sourceIndex));

                    destIndex++;
                    sourceIndex++;
                    bitCount--;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns this key followed by sufix, leaving both unchanged.
        /// </summary>
        public BitKey Add(BitKey sufix)
        {
            return sufix.Insert(this);
        }

        /// <summary>
        /// Appends 1 when the low byte of value is nonzero, else 0.
        /// </summary>
        public BitKey AddBit(int value)
        {
            var b = new BitKey(new byte[1], 0, 1);

            b[0] = (byte)value;

            return this.Add(b);
        }

        #endregion

        /// <summary>
        /// Shrinking only lowers Length and leaves the cut bits in the buffer. Growing reuses spare
        /// buffer bits or calls Array.Resize, which moves this key to a new array no longer shared
        /// with earlier views; uncovered bits keep old buffer contents, zero in added bytes.
        /// </summary>
        public void ChangeLength(int newLength)
        {
            if (newLength < 0)
                throw new ArgumentException("newLength < 0");

            hashCode = 0;

            if (newLength < this.Length)
            {
                this.Length = newLength;
                return;
            }

            if (this.Offset + newLength > 8 * this.Buffer.Length)
            {
                Array.Resize(ref this.Buffer, (int)Math.Ceiling((this.Offset + newLength) / 8.0));
            }

            this.Length = newLength;
        }

        /// <summary>
        /// Counts equal leading bits up to length; length is not checked against either key's
        /// Length.
        /// </summary>
        public int CommonLength(BitKey other, int length)
        {
            int thisIndex = this.Offset;
            int otherIndex = other.Offset;

            int commonLength = 0;
            while (length > 0)
            {
                // The helper's count is taken as equal whole bytes to skip; a count of 0 falls
                // through to the bit test, which then walks the first differing byte.
                if (thisIndex % 8 == 0 && otherIndex % 8 == 0 && length >= 8)
                {
                    int count = ByteArrayExtensions.CommonLength(this.Buffer, thisIndex / 8, length / 8, other.Buffer, otherIndex / 8, length / 8);

                    if (count > 0)
                    {
                        commonLength += 8 * count;

                        thisIndex += 8 * count;
                        otherIndex += 8 * count;
                        length -= 8 * count;

                        continue;
                    }
                }

                // The first differing bit ends the count: 10110 and 10011 share 2 bits.
                if (this.GetBit(thisIndex) != other.GetBit(otherIndex))
                    break;

                commonLength++;

                thisIndex++;
                otherIndex++;

                length--;
            }

            return commonLength;
        }

        /// <summary>
        /// Same count through the other byte helper, but throws IndexOutOfRangeException when
        /// length exceeds either key's Length.
        /// </summary>
        public int CommonLength1(BitKey other, int length)
        {
            if (length > this.Length || length > other.Length)
                throw new IndexOutOfRangeException();

            int commonLength = 0;

            int thisIndex = this.Offset;
            int otherIndex = other.Offset;

            while (length > 0)
            {
                if (thisIndex % 8 == 0 && otherIndex % 8 == 0 && length >= 8)
                {
                    int count = ByteArrayExtensions.CommonLength1(this.Buffer, thisIndex / 8, other.Buffer, otherIndex / 8, length / 8);

                    if (count > 0)
                    {
                        commonLength += 8 * count;

                        thisIndex += 8 * count;
                        otherIndex += 8 * count;
                        length -= 8 * count;

                        continue;
                    }
                }

                if (this.GetBit(thisIndex) != other.GetBit(otherIndex))
                    break;

                commonLength++;

                thisIndex++;
                otherIndex++;

                length--;
            }

            return commonLength;
        }

        public int CommonLength(BitKey other)
        {
            int length = Math.Min(this.Length, other.Length);

            return this.CommonLength(other, length);
        }

        /// <summary>
        /// Adds one to the key read as a binary number: trailing ones become zeros and the last
        /// zero becomes one, so 0111 becomes 1000. Returns true on overflow, when all bits were one
        /// (now all zero) or the key is empty.
        /// </summary>
        public bool Increment()
        {
            int index = this.Length - 1;

            while (index >= 0 && this[index] == 1)
                this[index--] = 0;

            if (index < 0)
                return true;

            this[index] = 1;

            return false;
        }

        #region Bit service methods

        /// <summary>
        /// Absolute index into Buffer; bit 0 is the most significant bit of byte 0.
        /// </summary>
        private int GetBit(int bitIndex)
        {
            return (Buffer[bitIndex >> 3] >> (7 - (bitIndex & 7))) & 1;
        }

        private void SetBit(int bitIndex, int value)
        {
            hashCode = 0;

            int flag = 1 << (7 - (bitIndex & 7));

            if (value != 0)
                Buffer[bitIndex >> 3] |= (byte)flag;
            else
                Buffer[bitIndex >> 3] &= (byte)~flag;
        }

        /// <summary>
        /// Bits from the start of the byte through bitIndex, right-aligned: 10110100 with in-byte
        /// position 2 gives 101.
        /// </summary>
        private int GetLeftBits(int bitIndex)
        {
            int delta = bitIndex & 7;
            return Buffer[bitIndex >> 3] >> (7 - delta);
        }

        /// <summary>
        /// Bits from bitIndex to the end of its byte: 10110100 from in-byte position 3 gives 10100.
        /// </summary>
        private int GetRightBits(int bitIndex)
        {
            int delta = bitIndex & 7;

            int result = Buffer[bitIndex >> 3];

            result <<= delta;
            result &= 0xFF;
            result >>= delta;

            return result;
        }

        /// <summary>
        /// bitCount bits from bitIndex, all in one byte: 10110100 from position 2 with count 3
        /// gives 110.
        /// </summary>
        private int GetMiddleBits(int bitIndex, int bitCount)
        {
            int result = Buffer[bitIndex >> 3];

            result <<= bitIndex & 7;
            result &= 0xFF;

            result >>= 8 - bitCount;

            return result;
        }

        /// <summary>
        /// Reads up to 32 bits from index as an unsigned number, first bit most significant,
        /// joining a leading partial byte, whole bytes and a trailing partial byte; absolute start
        /// 5 with 12 bits reads 3 bits, one byte, then 1 bit.
        /// </summary>
        public uint GetValue(int index, int bitCount)
        {
            if (bitCount < 0 || bitCount > 32)
                throw new ArgumentOutOfRangeException("bitCount");

            if (index + bitCount > this.Length)
                throw new ArgumentException("index + bitCount > Length");

            int thisIndex = this.Offset + index;

            if ((thisIndex >> 3) == ((thisIndex + bitCount - 1) >> 3))
            {

                return (uint)GetMiddleBits(thisIndex, bitCount);
            }

            uint result = 0;

            int l = (8 - (thisIndex & 7)) & 7;

            if (l > 0)
            {

                result |= (uint)GetRightBits(thisIndex);
                thisIndex += l;
                bitCount -= l;
            }

            int i = thisIndex >> 3;

            while (bitCount >= 8)
            {
                // bitCount is at most 32, so no shifted-in bits are lost.
                result = result << 8 | Buffer[i];
                thisIndex += 8;
                bitCount -= 8;

                i++;
            }

            if (bitCount > 0)
            {
                result = result << bitCount | (uint)GetLeftBits(thisIndex + bitCount - 1);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// True when this key's bits equal the first Length bits of key.
        /// </summary>
        public bool IsPrefixOf(BitKey key)
        {
            if (this.Length > key.Length)
                return false;

            if (this.Length == key.Length)
                return this.Equals(key);

            var l = key.Left(this.Length);

            return this.Equals(l);
        }

        #region ToString

        /// <summary>
        /// Each bit as 0 or 1 with a comma between groups of 8: 9 bits print as 10110100,1.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(this.Length + this.Length / 8 + 1);
            for (int i = 0; i < Length; i++)
            {
                if (i > 0 && i % 8 == 0)
                    sb.Append(",");

                sb.Append(this[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads the ToString format; commas and spaces are dropped, and any other character except
        /// 0 and 1 throws ArgumentException carrying the input.
        /// </summary>
        [DebuggerStepThrough]
        public static BitKey Parse(string s)
        {
            var s1 = s.Replace(",", "").Replace(" ", "");
            byte[] buffer = new byte[(int)Math.Ceiling(s1.Length/ 8.0)];
            var result = new BitKey(buffer, 0, s1.Length);
            for (int i = 0; i < s1.Length; i++)
            {
                switch (s1[i])
                {
                    case '0':
                        result[i] = 0;
                        break;

                    case '1':
                        result[i] = 1;
                        break;

                    default:
                        throw new ArgumentException(s);
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// None when the keys differ within their common length, First when key1 is a proper prefix
        /// of key2, Second for the reverse, Equals when both match fully.
        /// </summary>
        public enum PrefixResult
        {
            None,
            First,
            Second,
            Equals,
        }

        /// <summary>
        /// Example: 10 and 101 give First; 11 and 101 give None.
        /// </summary>
        public static PrefixResult Prefix(BitKey key1, BitKey key2)
        {
            var commonLength = Math.Min(key1.Length, key2.Length);

            var compareTo = BitKey.CompareTo(key1, 0, key2, 0, commonLength);

            if (compareTo != 0)
                return PrefixResult.None;

            if (key1.Length < key2.Length)
                return PrefixResult.First;

            if (key1.Length > key2.Length)
                return PrefixResult.Second;

            return PrefixResult.Equals;
        }

        #region TailComparer

        /// <summary>
        /// Compares keys from bit Offset onward, then by length; RadixSort sets Offset to the
        /// bitIndex of the range it sorts, whose keys already agree on earlier bits.
        /// </summary>
        private class TailComparer : IComparer<BitKey>
        {
            public int Offset;

            public TailComparer(int offset)
            {
                Offset = offset;
            }

            public int Compare(BitKey x, BitKey y)
            {
                // When the shorter key ends exactly at Offset, length alone decides, shorter
                // first.
                int count = Math.Min(x.Length, y.Length) - Offset;
                if (count == 0)
                    return x.Length.CompareTo(y.Length);

                var subResult = CompareTo(x, Offset, y, Offset, count);
                if (subResult == 0)
                    return x.Length.CompareTo(y.Length);

                return subResult;
            }
        }

        #endregion

        #region BitKeyComparer

        /// <summary>
        /// Lets the insertion sort order items of type T by the keys the extractor returns for
        /// them.
        /// </summary>
        private class BitKeyComparer<T> : IComparer<T>
        {
            public IBitKeyExtractor<T> Extractor { get; private set; }
            public IComparer<BitKey> Comparer { get; private set; }

            public BitKeyComparer(IBitKeyExtractor<T> extractor, IComparer<BitKey> comparer)
            {
                Extractor = extractor;
                Comparer = comparer;
            }

            public int Compare(T x, T y)
            {
                return Comparer.Compare(this.Extractor.GetKey(x), this.Extractor.GetKey(y));
            }
        }

        #endregion
    }
}
