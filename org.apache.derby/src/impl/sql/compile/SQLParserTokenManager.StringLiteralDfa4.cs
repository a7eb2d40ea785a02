/*
 * Advances keyword and literal recognition in the SQL token manager by one character, at
 * zero-based position 4 of a token. It receives six pairs of 64-bit candidate sets and drops every
 * candidate not present in both sets of a pair. When no candidate remains, or no character can be
 * read, it falls back to jjMoveNfa_0. Otherwise it reads one character into the shared curChar
 * field and records in jjmatchedKind and jjmatchedPos any candidate that ends with that character.
 * It then passes to jjMoveStringLiteralDfa5_0 only the candidates that continue with it. Upper-
 * and lowercase letters take identical paths, so matching ignores case.
 */
using System.Runtime.CompilerServices;

namespace org.apache.derby.impl.sql.compile
{
	using Modifiers = IKVM.Attributes.Modifiers;

	using ModifiersAttribute = IKVM.Attributes.ModifiersAttribute;

	using IOException = java.io.IOException;

	internal partial class SQLParserTokenManager : object, SQLParserConstants
	{
		/// <summary>
		/// The parameters form six pairs: (a,b), (c,d), (e,f), (h,i), (k,l) and (m,n). In each pair
		/// the first set filters the second. The second sets b, d, f, i, l and n cover token kinds
		/// 64–127, 128–191, 192–255, 256–319, 320–383 and 384–447, and a kind is its range's base
		/// plus the bit index. For example, bit 28 of b (268435456) is kind 92 and bit 12 of d
		/// (4096) is kind 140, as the 'E' branch shows. The result is whatever
		/// jjMoveStringLiteralDfa5_0 or jjMoveNfa_0 returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveStringLiteralDfa4_0(long a, long b, long c, long d, long e, long f, long h, long i, long k, long l, long m, long n)
		{
			// Each compound assignment intersects a pair in place, so the switch below tests the
			// narrowed sets. The bitwise | evaluates all six assignments. The combined value is
			// zero only when every pair has lost all of its candidates.
			if (((b &= a) | (d &= c) | (f &= e) | (i &= h) | (l &= k) | (n &= m)) == 0L)
			{
				// No literal candidate survives, so matching moves to jjMoveNfa_0 from state 0
				// with position 3. No fifth character has been read on this path, unlike the
				// default branch, which passes 4.
				return jjMoveNfa_0(0, 3);
			}
			try
			{
				// Reads the fifth character of the token into curChar, the field that the switch
				// below tests.
				curChar = input_stream.readChar();
			}
			catch (IOException)
			{
				// An IOException is not rethrown. The token is finished by jjMoveNfa_0 exactly as
				// when no candidate remains, still with position 3, since no character was read.
				return jjMoveNfa_0(0, 3);
			}
			// Each case first checks, in a fixed order, whether some candidate ends with this
			// character, and records it if so. It then keeps only the candidates that continue
			// with the character. Characters with no case, such as 'J', 'V', 'W', digits or '_',
			// reach the default branch.
			switch (curChar)
			{
				// Uppercase 'A' through 'Z' are repeated below as 'a' through 'z' with identical
				// masks and kinds, so a change to one branch must also be made to its twin.
				case 'A':
					// Nothing ends with 'A'. Each second argument is the set of candidates in that
					// range whose next character is 'A', passed in the same (narrowed set, mask)
					// order as this method's own pairs. The i mask is negative, so bit 63, kind
					// 319, is among them.
					return jjMoveStringLiteralDfa5_0(b, 18014401834516480L, d, 17592194433024L, f, 81920L, i, -9200854038617194496L, l, 576605887838356368L, n, 4325888L);
				case 'B':
					// Bit 62 of i is kind 318 (256+62), a candidate whose text is complete after
					// 'B'. jjmatchedPos 4 is the zero-based index of this character, so the
					// recorded match is five characters long.
					if ((i & 4611686018427387904L) != 0L)
					{
						jjmatchedKind = 318;
						jjmatchedPos = 4;
					}
					// Matching goes on after a match is recorded, because other candidates
					// continue past 'B': bit 28 of f (kind 220) and bit 45 of l (kind 365).
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 268435456L, i, 0L, l, 35184372088832L, n, 0L);
				case 'C':
					return jjMoveStringLiteralDfa5_0(b, 8L, d, 8589934592L, f, 8589934592L, i, 0L, l, 17179869188L, n, 576460752437641216L);
				case 'D':
					// When both d bit 18 (kind 146) and n bit 52 (kind 436) are set, the else-if
					// keeps only kind 146. Only kind 159 (d bit 31) continues past 'D'.
					if ((d & 262144L) != 0L)
					{
						jjmatchedKind = 146;
						jjmatchedPos = 4;
					}
					else if ((n & 4503599627370496L) != 0L)
					{
						jjmatchedKind = 436;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 2147483648L, f, 0L, i, 0L, l, 0L, n, 0L);
				case 'E':
					// There are seventeen checks in rising kind order, from 92 to 444. The first
					// set bit wins, so if two candidates both end with 'E', the lower kind is the
					// one recorded.
					if ((b & 268435456L) != 0L)
					{
						jjmatchedKind = 92;
						jjmatchedPos = 4;
					}
					else if ((d & 4096L) != 0L)
					{
						jjmatchedKind = 140;
						jjmatchedPos = 4;
					}
					else if ((f & 274877906944L) != 0L)
					{
						jjmatchedKind = 230;
						jjmatchedPos = 4;
					}
					else if ((f & 140737488355328L) != 0L)
					{
						jjmatchedKind = 239;
						jjmatchedPos = 4;
					}
					else if ((i & 4L) != 0L)
					{
						jjmatchedKind = 258;
						jjmatchedPos = 4;
					}
					else if ((i & 512L) != 0L)
					{
						jjmatchedKind = 265;
						jjmatchedPos = 4;
					}
					else if ((i & 8192L) != 0L)
					{
						jjmatchedKind = 269;
						jjmatchedPos = 4;
					}
					else if ((i & 134217728L) != 0L)
					{
						jjmatchedKind = 283;
						jjmatchedPos = 4;
					}
					else if ((i & 17592186044416L) != 0L)
					{
						jjmatchedKind = 300;
						jjmatchedPos = 4;
					}
					else if ((i & 9007199254740992L) != 0L)
					{
						jjmatchedKind = 309;
						jjmatchedPos = 4;
					}
					else if ((l & 16384L) != 0L)
					{
						jjmatchedKind = 334;
						jjmatchedPos = 4;
					}
					else if ((l & 137438953472L) != 0L)
					{
						jjmatchedKind = 357;
						jjmatchedPos = 4;
					}
					else if ((n & 524288L) != 0L)
					{
						jjmatchedKind = 403;
						jjmatchedPos = 4;
					}
					else if ((n & 68719476736L) != 0L)
					{
						jjmatchedKind = 420;
						jjmatchedPos = 4;
					}
					else if ((n & 2251799813685248L) != 0L)
					{
						jjmatchedKind = 435;
						jjmatchedPos = 4;
					}
					else if ((n & 144115188075855872L) != 0L)
					{
						jjmatchedKind = 441;
						jjmatchedPos = 4;
					}
					else if ((n & 1152921504606846976L) != 0L)
					{
						jjmatchedKind = 444;
						jjmatchedPos = 4;
					}
					// A negative mask, such as the one for l, has bit 63 set, so kind 383 is among
					// the candidates that continue after 'E'.
					return jjMoveStringLiteralDfa5_0(b, 547059111329792L, d, 16L, f, 35184372645888L, i, 1126174786846984L, l, -6917519131902214134L, n, 4612530477717258248L);
				case 'F':
					// Only kinds 312 and 313 continue after 'F' (bits 56 and 57 of i:
					// 216172782113783808 = 2^56 + 2^57). There is no check before the call, so
					// nothing of five characters ends in 'F'.
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 0L, i, 216172782113783808L, l, 0L, n, 0L);
				case 'G':
					// Bit 1 of i is kind 257, the only candidate that can end on 'G'.
					if ((i & 2L) != 0L)
					{
						jjmatchedKind = 257;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 1099511627776L, f, 0L, i, 0L, l, 0L, n, 288230376151711744L);
				case 'H':
					if ((d & 8192L) != 0L)
					{
						jjmatchedKind = 141;
						jjmatchedPos = 4;
					}
					else if ((d & 4503599627370496L) != 0L)
					{
						jjmatchedKind = 180;
						jjmatchedPos = 4;
					}
					else if ((i & 288230376151711744L) != 0L)
					{
						jjmatchedKind = 314;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 0L, i, 2251799813685280L, l, 0L, n, 0L);
				case 'I':
					// No candidate ends with 'I'. The b mask is negative, so bit 63, kind 127, is
					// among those that continue.
					return jjMoveStringLiteralDfa5_0(b, -9223371753386934272L, d, 281492156710912L, f, 17181188097L, i, 549772591184L, l, 17592186044480L, n, 45185547034951680L);
				case 'K':
					// Bit 27 of b (134217728) is kind 91.
					if ((b & 134217728L) != 0L)
					{
						jjmatchedKind = 91;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 67108864L, i, 4398046511104L, l, 0L, n, 0L);
				case 'L':
					if ((i & 8388608L) != 0L)
					{
						jjmatchedKind = 279;
						jjmatchedPos = 4;
					}
					else if ((i & 70368744177664L) != 0L)
					{
						jjmatchedKind = 302;
						jjmatchedPos = 4;
					}
					// The d mask 72057594037927937 is 2^56 + 1, bits 56 and 0, so kinds 184 and
					// 128 stay live after 'L'.
					return jjMoveStringLiteralDfa5_0(b, 2251799813685248L, d, 72057594037927937L, f, 36028867885926400L, i, 0L, l, 0L, n, 4398046511104L);
				case 'M':
					if ((l & 1125899906842624L) != 0L)
					{
						jjmatchedKind = 370;
						jjmatchedPos = 4;
					}
					else if ((l & 36028797018963968L) != 0L)
					{
						jjmatchedKind = 375;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 9007203549708288L, d, 0L, f, 1073741824L, i, 8589934592L, l, 68719476736L, n, 1108101564416L);
				case 'N':
					// Bit 14 of b (16384) is kind 78, checked before kind 251 (f bit 59).
					if ((b & 16384L) != 0L)
					{
						jjmatchedKind = 78;
						jjmatchedPos = 4;
					}
					else if ((f & 576460752303423488L) != 0L)
					{
						jjmatchedKind = 251;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 2305843009213693952L, d, 137707388928L, f, 4294967296L, i, 2147483648L, l, 18295873754628096L, n, 0L);
				case 'O':
					return jjMoveStringLiteralDfa5_0(b, 4612248968380813312L, d, 144115188075855872L, f, 2306125583702032448L, i, 132096L, l, 0L, n, 8388640L);
				case 'P':
					if ((d & 134217728L) != 0L)
					{
						jjmatchedKind = 155;
						jjmatchedPos = 4;
					}
					else if ((n & 72057594037927936L) != 0L)
					{
						jjmatchedKind = 440;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 224L, f, 0L, i, 0L, l, 8192L, n, 0L);
				case 'Q':
					// Only one candidate continues after 'Q': bit 6 of n (64), kind 390.
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 0L, n, 64L);
				case 'R':
					// Bit 4 of b (16) is kind 68, the lowest of the nine kinds that can end with
					// 'R'.
					if ((b & 16L) != 0L)
					{
						jjmatchedKind = 68;
						jjmatchedPos = 4;
					}
					else if ((d & 34359738368L) != 0L)
					{
						jjmatchedKind = 163;
						jjmatchedPos = 4;
					}
					else if ((d & 2251799813685248L) != 0L)
					{
						jjmatchedKind = 179;
						jjmatchedPos = 4;
					}
					else if ((d & 576460752303423488L) != 0L)
					{
						jjmatchedKind = 187;
						jjmatchedPos = 4;
					}
					else if ((f & 256L) != 0L)
					{
						jjmatchedKind = 200;
						jjmatchedPos = 4;
					}
					else if ((f & 512L) != 0L)
					{
						jjmatchedKind = 201;
						jjmatchedPos = 4;
					}
					else if ((f & 131072L) != 0L)
					{
						jjmatchedKind = 209;
						jjmatchedPos = 4;
					}
					else if ((f & -9223372036854775808L) != 0L)
					{
						// The mask -9223372036854775808 is bit 63 alone, written as the smallest
						// long. It selects kind 255 (192+63).
						jjmatchedKind = 255;
						jjmatchedPos = 4;
					}
					else if ((l & 4611686018427387904L) != 0L)
					{
						jjmatchedKind = 382;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 1369094286720697344L, d, 288232850052876288L, f, 2199065198594L, i, 2323577307136L, l, 549755847680L, n, 18141941858309L);
				case 'S':
					if ((b & 8796093022208L) != 0L)
					{
						jjmatchedKind = 107;
						jjmatchedPos = 4;
					}
					else if ((i & 281474976710656L) != 0L)
					{
						jjmatchedKind = 304;
						jjmatchedPos = 4;
					}
					else if ((i & 1152921504606846976L) != 0L)
					{
						jjmatchedKind = 316;
						jjmatchedPos = 4;
					}
					else if ((l & 1L) != 0L)
					{
						jjmatchedKind = 320;
						jjmatchedPos = 4;
					}
					else if ((n & 2L) != 0L)
					{
						jjmatchedKind = 385;
						jjmatchedPos = 4;
					}
					else if ((n & 137438953472L) != 0L)
					{
						jjmatchedKind = 421;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 31525197391593472L, i, 562949953421312L, l, 15032385536L, n, 0L);
				case 'T':
					if ((b & 2199023255552L) != 0L)
					{
						jjmatchedKind = 105;
						jjmatchedPos = 4;
					}
					else if ((d & 16384L) != 0L)
					{
						jjmatchedKind = 142;
						jjmatchedPos = 4;
					}
					else if ((d & 32768L) != 0L)
					{
						jjmatchedKind = 143;
						jjmatchedPos = 4;
					}
					else if ((d & 67108864L) != 0L)
					{
						jjmatchedKind = 154;
						jjmatchedPos = 4;
					}
					else if ((d & 68719476736L) != 0L)
					{
						jjmatchedKind = 164;
						jjmatchedPos = 4;
					}
					else if ((f & 134217728L) != 0L)
					{
						jjmatchedKind = 219;
						jjmatchedPos = 4;
					}
					else if ((i & 1099511627776L) != 0L)
					{
						jjmatchedKind = 296;
						jjmatchedPos = 4;
					}
					else if ((i & 140737488355328L) != 0L)
					{
						jjmatchedKind = 303;
						jjmatchedPos = 4;
					}
					else if ((l & 67108864L) != 0L)
					{
						jjmatchedKind = 346;
						jjmatchedPos = 4;
					}
					else if ((n & 2199023255552L) != 0L)
					{
						jjmatchedKind = 425;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 288234980356653056L, d, 36028798094803968L, f, 4611699212583698432L, i, 35321811042304L, l, 72057594104905728L, n, 2215641088L);
				case 'U':
					return jjMoveStringLiteralDfa5_0(b, 36028797018963968L, d, 512L, f, 1152921504606848000L, i, 8796093022208L, l, 1152991873351026688L, n, 16384L);
				case 'X':
					// Kind 400 (n bit 16) is the only candidate that can end on 'X'. Kind 378 (l
					// bit 58) is the only one that continues.
					if ((n & 65536L) != 0L)
					{
						jjmatchedKind = 400;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 288230376151711744L, n, 0L);
				case 'Y':
					if ((n & 128L) != 0L)
					{
						jjmatchedKind = 391;
						jjmatchedPos = 4;
					}
					else if ((n & 1024L) != 0L)
					{
						jjmatchedKind = 394;
						jjmatchedPos = 4;
					}
					else if ((n & 8192L) != 0L)
					{
						jjmatchedKind = 397;
						jjmatchedPos = 4;
					}
					// After 'Y', only kinds 274 (i bit 18) and 392 (n bit 8) remain.
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 0L, i, 262144L, l, 0L, n, 256L);
				case 'Z':
					// After 'Z', kinds 241 and 242 remain (f bits 49 and 50: 1688849860263936 =
					// 2^49 + 2^50).
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 1688849860263936L, i, 0L, l, 0L, n, 0L);
				// Lowercase branches start here. 'a' passes the same masks as 'A', so a lowercase
				// spelling is recorded under the same kind and narrows to the same candidates.
				case 'a':
					return jjMoveStringLiteralDfa5_0(b, 18014401834516480L, d, 17592194433024L, f, 81920L, i, -9200854038617194496L, l, 576605887838356368L, n, 4325888L);
				case 'b':
					if ((i & 4611686018427387904L) != 0L)
					{
						jjmatchedKind = 318;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 268435456L, i, 0L, l, 35184372088832L, n, 0L);
				case 'c':
					return jjMoveStringLiteralDfa5_0(b, 8L, d, 8589934592L, f, 8589934592L, i, 0L, l, 17179869188L, n, 576460752437641216L);
				case 'd':
					if ((d & 262144L) != 0L)
					{
						jjmatchedKind = 146;
						jjmatchedPos = 4;
					}
					else if ((n & 4503599627370496L) != 0L)
					{
						jjmatchedKind = 436;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 2147483648L, f, 0L, i, 0L, l, 0L, n, 0L);
				case 'e':
					// This is the same chain as 'E'. Because its order is identical, mixed-case
					// input resolves to the same kind whichever case the fifth character has.
					if ((b & 268435456L) != 0L)
					{
						jjmatchedKind = 92;
						jjmatchedPos = 4;
					}
					else if ((d & 4096L) != 0L)
					{
						jjmatchedKind = 140;
						jjmatchedPos = 4;
					}
					else if ((f & 274877906944L) != 0L)
					{
						jjmatchedKind = 230;
						jjmatchedPos = 4;
					}
					else if ((f & 140737488355328L) != 0L)
					{
						jjmatchedKind = 239;
						jjmatchedPos = 4;
					}
					else if ((i & 4L) != 0L)
					{
						jjmatchedKind = 258;
						jjmatchedPos = 4;
					}
					else if ((i & 512L) != 0L)
					{
						jjmatchedKind = 265;
						jjmatchedPos = 4;
					}
					else if ((i & 8192L) != 0L)
					{
						jjmatchedKind = 269;
						jjmatchedPos = 4;
					}
					else if ((i & 134217728L) != 0L)
					{
						jjmatchedKind = 283;
						jjmatchedPos = 4;
					}
					else if ((i & 17592186044416L) != 0L)
					{
						jjmatchedKind = 300;
						jjmatchedPos = 4;
					}
					else if ((i & 9007199254740992L) != 0L)
					{
						jjmatchedKind = 309;
						jjmatchedPos = 4;
					}
					else if ((l & 16384L) != 0L)
					{
						jjmatchedKind = 334;
						jjmatchedPos = 4;
					}
					else if ((l & 137438953472L) != 0L)
					{
						jjmatchedKind = 357;
						jjmatchedPos = 4;
					}
					else if ((n & 524288L) != 0L)
					{
						jjmatchedKind = 403;
						jjmatchedPos = 4;
					}
					else if ((n & 68719476736L) != 0L)
					{
						jjmatchedKind = 420;
						jjmatchedPos = 4;
					}
					else if ((n & 2251799813685248L) != 0L)
					{
						jjmatchedKind = 435;
						jjmatchedPos = 4;
					}
					else if ((n & 144115188075855872L) != 0L)
					{
						jjmatchedKind = 441;
						jjmatchedPos = 4;
					}
					else if ((n & 1152921504606846976L) != 0L)
					{
						jjmatchedKind = 444;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 547059111329792L, d, 16L, f, 35184372645888L, i, 1126174786846984L, l, -6917519131902214134L, n, 4612530477717258248L);
				case 'f':
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 0L, i, 216172782113783808L, l, 0L, n, 0L);
				case 'g':
					if ((i & 2L) != 0L)
					{
						jjmatchedKind = 257;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 1099511627776L, f, 0L, i, 0L, l, 0L, n, 288230376151711744L);
				case 'h':
					if ((d & 8192L) != 0L)
					{
						jjmatchedKind = 141;
						jjmatchedPos = 4;
					}
					else if ((d & 4503599627370496L) != 0L)
					{
						jjmatchedKind = 180;
						jjmatchedPos = 4;
					}
					else if ((i & 288230376151711744L) != 0L)
					{
						jjmatchedKind = 314;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 0L, i, 2251799813685280L, l, 0L, n, 0L);
				case 'i':
					return jjMoveStringLiteralDfa5_0(b, -9223371753386934272L, d, 281492156710912L, f, 17181188097L, i, 549772591184L, l, 17592186044480L, n, 45185547034951680L);
				case 'k':
					if ((b & 134217728L) != 0L)
					{
						jjmatchedKind = 91;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 67108864L, i, 4398046511104L, l, 0L, n, 0L);
				case 'l':
					if ((i & 8388608L) != 0L)
					{
						jjmatchedKind = 279;
						jjmatchedPos = 4;
					}
					else if ((i & 70368744177664L) != 0L)
					{
						jjmatchedKind = 302;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 2251799813685248L, d, 72057594037927937L, f, 36028867885926400L, i, 0L, l, 0L, n, 4398046511104L);
				case 'm':
					if ((l & 1125899906842624L) != 0L)
					{
						jjmatchedKind = 370;
						jjmatchedPos = 4;
					}
					else if ((l & 36028797018963968L) != 0L)
					{
						jjmatchedKind = 375;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 9007203549708288L, d, 0L, f, 1073741824L, i, 8589934592L, l, 68719476736L, n, 1108101564416L);
				case 'n':
					if ((b & 16384L) != 0L)
					{
						jjmatchedKind = 78;
						jjmatchedPos = 4;
					}
					else if ((f & 576460752303423488L) != 0L)
					{
						jjmatchedKind = 251;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 2305843009213693952L, d, 137707388928L, f, 4294967296L, i, 2147483648L, l, 18295873754628096L, n, 0L);
				case 'o':
					return jjMoveStringLiteralDfa5_0(b, 4612248968380813312L, d, 144115188075855872L, f, 2306125583702032448L, i, 132096L, l, 0L, n, 8388640L);
				case 'p':
					if ((d & 134217728L) != 0L)
					{
						jjmatchedKind = 155;
						jjmatchedPos = 4;
					}
					else if ((n & 72057594037927936L) != 0L)
					{
						jjmatchedKind = 440;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 224L, f, 0L, i, 0L, l, 8192L, n, 0L);
				case 'q':
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 0L, n, 64L);
				case 'r':
					if ((b & 16L) != 0L)
					{
						jjmatchedKind = 68;
						jjmatchedPos = 4;
					}
					else if ((d & 34359738368L) != 0L)
					{
						jjmatchedKind = 163;
						jjmatchedPos = 4;
					}
					else if ((d & 2251799813685248L) != 0L)
					{
						jjmatchedKind = 179;
						jjmatchedPos = 4;
					}
					else if ((d & 576460752303423488L) != 0L)
					{
						jjmatchedKind = 187;
						jjmatchedPos = 4;
					}
					else if ((f & 256L) != 0L)
					{
						jjmatchedKind = 200;
						jjmatchedPos = 4;
					}
					else if ((f & 512L) != 0L)
					{
						jjmatchedKind = 201;
						jjmatchedPos = 4;
					}
					else if ((f & 131072L) != 0L)
					{
						jjmatchedKind = 209;
						jjmatchedPos = 4;
					}
					else if ((f & -9223372036854775808L) != 0L)
					{
						jjmatchedKind = 255;
						jjmatchedPos = 4;
					}
					else if ((l & 4611686018427387904L) != 0L)
					{
						jjmatchedKind = 382;
						jjmatchedPos = 4;
					}
					// This uses the same nine checks and masks as 'R'. The n mask 18141941858309
					// is odd, so bit 0, kind 384, continues after 'r'.
					return jjMoveStringLiteralDfa5_0(b, 1369094286720697344L, d, 288232850052876288L, f, 2199065198594L, i, 2323577307136L, l, 549755847680L, n, 18141941858309L);
				case 's':
					if ((b & 8796093022208L) != 0L)
					{
						jjmatchedKind = 107;
						jjmatchedPos = 4;
					}
					else if ((i & 281474976710656L) != 0L)
					{
						jjmatchedKind = 304;
						jjmatchedPos = 4;
					}
					else if ((i & 1152921504606846976L) != 0L)
					{
						jjmatchedKind = 316;
						jjmatchedPos = 4;
					}
					else if ((l & 1L) != 0L)
					{
						jjmatchedKind = 320;
						jjmatchedPos = 4;
					}
					else if ((n & 2L) != 0L)
					{
						jjmatchedKind = 385;
						jjmatchedPos = 4;
					}
					else if ((n & 137438953472L) != 0L)
					{
						jjmatchedKind = 421;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 31525197391593472L, i, 562949953421312L, l, 15032385536L, n, 0L);
				case 't':
					if ((b & 2199023255552L) != 0L)
					{
						jjmatchedKind = 105;
						jjmatchedPos = 4;
					}
					else if ((d & 16384L) != 0L)
					{
						jjmatchedKind = 142;
						jjmatchedPos = 4;
					}
					else if ((d & 32768L) != 0L)
					{
						jjmatchedKind = 143;
						jjmatchedPos = 4;
					}
					else if ((d & 67108864L) != 0L)
					{
						jjmatchedKind = 154;
						jjmatchedPos = 4;
					}
					else if ((d & 68719476736L) != 0L)
					{
						jjmatchedKind = 164;
						jjmatchedPos = 4;
					}
					else if ((f & 134217728L) != 0L)
					{
						jjmatchedKind = 219;
						jjmatchedPos = 4;
					}
					else if ((i & 1099511627776L) != 0L)
					{
						jjmatchedKind = 296;
						jjmatchedPos = 4;
					}
					else if ((i & 140737488355328L) != 0L)
					{
						jjmatchedKind = 303;
						jjmatchedPos = 4;
					}
					else if ((l & 67108864L) != 0L)
					{
						jjmatchedKind = 346;
						jjmatchedPos = 4;
					}
					else if ((n & 2199023255552L) != 0L)
					{
						jjmatchedKind = 425;
						jjmatchedPos = 4;
					}
					// As for 'T', ten possible end matches, from kind 105 to kind 425, are checked
					// before the narrowed sets move on.
					return jjMoveStringLiteralDfa5_0(b, 288234980356653056L, d, 36028798094803968L, f, 4611699212583698432L, i, 35321811042304L, l, 72057594104905728L, n, 2215641088L);
				case 'u':
					return jjMoveStringLiteralDfa5_0(b, 36028797018963968L, d, 512L, f, 1152921504606848000L, i, 8796093022208L, l, 1152991873351026688L, n, 16384L);
				case 'x':
					if ((n & 65536L) != 0L)
					{
						jjmatchedKind = 400;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 288230376151711744L, n, 0L);
				case 'y':
					if ((n & 128L) != 0L)
					{
						jjmatchedKind = 391;
						jjmatchedPos = 4;
					}
					else if ((n & 1024L) != 0L)
					{
						jjmatchedKind = 394;
						jjmatchedPos = 4;
					}
					else if ((n & 8192L) != 0L)
					{
						jjmatchedKind = 397;
						jjmatchedPos = 4;
					}
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 0L, i, 262144L, l, 0L, n, 256L);
				case 'z':
					return jjMoveStringLiteralDfa5_0(b, 0L, d, 0L, f, 1688849860263936L, i, 0L, l, 0L, n, 0L);
				default:
					// The character was read but no literal continues with it, so jjMoveNfa_0
					// takes over with position 4. This is one higher than the earlier fallbacks,
					// because this character has already been read into curChar.
					return jjMoveNfa_0(0, 4);
			}
		}
	}
}
