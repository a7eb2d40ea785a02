/*
 * Checks that BitKey.RadixSort puts random bit strings in the same order as CompareTo, where a
 * proper prefix sorts before its extensions, and spot-checks CompareTo and Prefix on parsed keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALRANOR.General.Collections;
using Xunit;

namespace SyreVo.Tests.General
{
    public class BitKeyTests
    {
        [Fact]
        public void RadixSort_OrdersKeysLikeCompareTo_PrefixFirst()
        {
            // A fixed seed makes the 200 keys the same on every run.
            var random = new Random(17);
            var keys = Enumerable.Range(0, 200).Select(i =>
            {
                var bytes = new byte[1 + random.Next(3)];
                random.NextBytes(bytes);
                // Each key is 1 to 3 bytes with 0 to 7 trailing bits dropped, so lengths run from
                // 1 to 24 bits and need not be whole bytes.
                return new BitKey(bytes, 0, 8 * bytes.Length - random.Next(8));
            }).ToArray();
            // keys[1] becomes keys[0] less its last bit, so at least one prefix pair is in the
            // input.
            keys[1] = keys[0].Left(keys[0].Length - 1);

            var expected = keys.OrderBy(k => k, Comparer<BitKey>.Create((x, y) => x.CompareTo(y))).Select(k => k.ToString()).ToArray();
            BitKey.RadixSort(keys, 0, keys.Length, 0, 32, null, 4);

            Assert.Equal(expected, keys.Select(k => k.ToString()).ToArray());
            Assert.True(BitKey.Parse("1010,0001").CompareTo(BitKey.Parse("1010,0001,0")) < 0);
            // 1011 is greater though shorter: the fourth bit, 1 against 0, decides before length
            // does.
            Assert.True(BitKey.Parse("1011").CompareTo(BitKey.Parse("1010,1111,1")) > 0);
            Assert.Equal(BitKey.PrefixResult.First, BitKey.Prefix(BitKey.Parse("1100,1010,1"), BitKey.Parse("1100,1010,1100,0011")));
            // The ninth bits differ, 0 against 1, so neither key is a prefix of the other.
            Assert.Equal(BitKey.PrefixResult.None, BitKey.Prefix(BitKey.Parse("1100,1010,0"), BitKey.Parse("1100,1010,1100,0011")));
        }
    }
}
