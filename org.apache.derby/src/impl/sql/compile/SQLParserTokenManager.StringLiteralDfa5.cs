/*
 * Advances case-insensitive matching of fixed-spelling tokens by one character, at zero-based
 * position 5. Six pairs of 64-bit masks arrive, each pair holding the candidate set from the
 * previous step and the subset that stays live after it. Each bit stands for one token kind. When
 * a candidate's last character is the one just read, the method records that kind and position in
 * jjmatchedKind and jjmatchedPos. It then passes the narrowed masks on to
 * jjMoveStringLiteralDfa6_0. When no candidate survives, or input ends, control goes to
 * jjMoveNfa_0, which takes over scanning from the last position that was consumed.
 */
using System;

namespace org.apache.derby.impl.sql.compile
{
	internal partial class SQLParserTokenManager : java.lang.Object, SQLParserConstants
	{
		/// <summary>
		/// Parameters come in pairs (a,b), (c,d), (e,f), (h,i), (k,l), (m,n); the second of each
		/// pair is the word that gets narrowed and tested. The checks are consistent with b holding
		/// kinds 64 to 127, d 128 to 191, f 192 to 255, i 256 to 319, l 320 to 383 and n 384 to
		/// 447, where the kind is the word's base plus the bit index. For example, f &amp; 2^30
		/// yields kind 222, and n &amp; 1 yields 384.
		/// </summary>
		private int jjMoveStringLiteralDfa5_0(long a, long b, long c, long d, long e, long f, long h, long i, long k, long l, long m, long n)
		{
			// Each assignment ANDs a word with its partner and keeps the result, so the switch
			// below tests, and passes on, only candidates live in both masks. Dropping the
			// assignments would let dead candidates match. The OR is zero only when every word
			// came out empty.
			if (((b = b & a) | (d = d & c) | (f = f & e) | (i = i & h) | (l = l & k) | (n = n & m)) == 0L)
			{
				// No literal can still match, so the NFA resumes at position 4, the last character
				// already consumed, and any match recorded earlier stays in place.
				return jjMoveNfa_0(0, 4);
			}
			try
			{
				// Reads the character at position 5. This call consumes input, so it must come
				// after the empty check above.
				curChar = input_stream.readChar();
			}
			catch (java.io.IOException)
			{
				// If the read fails, for example at end of input, scanning falls back to the NFA
				// at position 4, the last position actually read.
				return jjMoveNfa_0(0, 4);
			}
			// Each upper-case case below is repeated with identical masks and kinds under its
			// lower-case letter, which makes matching case-insensitive. Characters with no case go
			// to the NFA call at the end.
			switch (curChar)
			{
			case 'A':
				// A set bit means a candidate token ends exactly here. Here f bit 30 gives kind
				// 192 + 30 = 222.
				if ((f & 1073741824L) != 0L)
				{
					// Both assignments overwrite any match recorded at a shorter position, so the
					// longer literal wins.
					jjmatchedKind = 222;
					jjmatchedPos = 5;
				}
				// Arguments go as (current word, continuation mask) pairs. The next step ANDs them
				// exactly as this method did, keeping only the candidates whose next character
				// fits.
				return jjMoveStringLiteralDfa6_0(b, 9007199254741000L, d, 288230401921515520L, f, 4507997942327296L, i, 9448928051232L, l, 36301063585792L, n, 576460754518016000L);
			case 'B':
				// No candidate ends on 'B', so only narrowing happens. The i mask is the sign bit,
				// 2^63, so the only kind in that word that stays live is 256 + 63 = 319.
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, -9223372036854775808L, l, 549755813888L, n, 0L);
			case 'C':
				if ((f & 1048576L) != 0L)
				{
					jjmatchedKind = 212;
					jjmatchedPos = 5;
				}
				// A zero mask, as for d and l here, drops every candidate in that word from the
				// next step.
				return jjMoveStringLiteralDfa6_0(b, 51640270848L, d, 0L, f, 0L, i, 17179869184L, l, 0L, n, 131072L);
			case 'D':
				// In an else-if chain only the first set bit is recorded. The chains test kinds in
				// ascending order (224, 277, 306, 407), so the lowest-numbered kind that ends here
				// wins.
				if ((f & 4294967296L) != 0L)
				{
					jjmatchedKind = 224;
					jjmatchedPos = 5;
				}
				else if ((i & 2097152L) != 0L)
				{
					jjmatchedKind = 277;
					jjmatchedPos = 5;
				}
				else if ((i & 1125899906842624L) != 0L)
				{
					jjmatchedKind = 306;
					jjmatchedPos = 5;
				}
				else if ((n & 8388608L) != 0L)
				{
					jjmatchedKind = 407;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 3145728L, d, 0L, f, 1099512152064L, i, 0L, l, 0L, n, 0L);
			case 'E':
				// The longest chain: twelve kinds can end on 'E'. Kind 106 comes from b bit 42,
				// that is 64 + 42, and kind 128 comes from d bit 0.
				if ((b & 4398046511104L) != 0L)
				{
					jjmatchedKind = 106;
					jjmatchedPos = 5;
				}
				else if ((b & 288230376151711744L) != 0L)
				{
					jjmatchedKind = 122;
					jjmatchedPos = 5;
				}
				else if ((d & 1L) != 0L)
				{
					jjmatchedKind = 128;
					jjmatchedPos = 5;
				}
				else if ((d & 32L) != 0L)
				{
					jjmatchedKind = 133;
					jjmatchedPos = 5;
				}
				else if ((d & 36028797018963968L) != 0L)
				{
					jjmatchedKind = 183;
					jjmatchedPos = 5;
				}
				else if ((d & 72057594037927936L) != 0L)
				{
					jjmatchedKind = 184;
					jjmatchedPos = 5;
				}
				else if ((f & 67108864L) != 0L)
				{
					jjmatchedKind = 218;
					jjmatchedPos = 5;
				}
				else if ((f & 1152921504606846976L) != 0L)
				{
					jjmatchedKind = 252;
					jjmatchedPos = 5;
				}
				else if ((f & 4611686018427387904L) != 0L)
				{
					jjmatchedKind = 254;
					jjmatchedPos = 5;
				}
				else if ((n & 1L) != 0L)
				{
					jjmatchedKind = 384;
					jjmatchedPos = 5;
				}
				else if ((n & 1048576L) != 0L)
				{
					jjmatchedKind = 404;
					jjmatchedPos = 5;
				}
				else if ((n & 1099511627776L) != 0L)
				{
					jjmatchedKind = 424;
					jjmatchedPos = 5;
				}
				// The kind recorded above and the candidates passed on are independent. A token
				// ending here can still give way later to a longer literal found by a deeper step.
				return jjMoveStringLiteralDfa6_0(b, 32768L, d, 1099511627776L, f, 8388608L, i, 2256200007680000L, l, 1152921504606846976L, n, 288230934497462276L);
			case 'F':
				if ((f & 1L) != 0L)
				{
					jjmatchedKind = 192;
					jjmatchedPos = 5;
				}
				// Kind 192 is f bit 0. Only one n candidate, bit 53 (kind 437), carries on past
				// 'F'.
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 0L, n, 9007199254740992L);
			case 'G':
				if ((d & 268435456L) != 0L)
				{
					jjmatchedKind = 156;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 131072L, f, 0L, i, 0L, l, -9223372036854775808L, n, 4194816L);
			case 'H':
				if ((i & 35184372088832L) != 0L)
				{
					jjmatchedKind = 301;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 0L, n, 134217728L);
			case 'I':
				// No kind ends on 'I', but many candidates across five words continue, so all of
				// them are narrowed here.
				return jjMoveStringLiteralDfa6_0(b, 1152921504606846976L, d, 3223322624L, f, 36028865788772354L, i, 72620690087346176L, l, 288371113640099840L, n, 0L);
			case 'L':
				if ((d & 8388608L) != 0L)
				{
					jjmatchedKind = 151;
					jjmatchedPos = 5;
				}
				else if ((f & 2147483648L) != 0L)
				{
					jjmatchedKind = 223;
					jjmatchedPos = 5;
				}
				else if ((i & 65536L) != 0L)
				{
					jjmatchedKind = 272;
					jjmatchedPos = 5;
				}
				else if ((l & 16L) != 0L)
				{
					jjmatchedKind = 324;
					jjmatchedPos = 5;
				}
				else if ((n & 64L) != 0L)
				{
					jjmatchedKind = 390;
					jjmatchedPos = 5;
				}
				// The same value, 2^55, is passed for both b and n, but each stands for a
				// different kind because the word sets the base: 64 + 55 = 119 and 384 + 55 = 439.
				return jjMoveStringLiteralDfa6_0(b, 36028797018963968L, d, 0L, f, 27021597764485120L, i, 22517998136852480L, l, 65536L, n, 36028797018963968L);
			case 'M':
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 35184372088832L, i, 279172874240L, l, 17661039738880L, n, 0L);
			case 'N':
				if ((b & 4294967296L) != 0L)
				{
					jjmatchedKind = 96;
					jjmatchedPos = 5;
				}
				else if ((f & 64L) != 0L)
				{
					jjmatchedKind = 198;
					jjmatchedPos = 5;
				}
				else if ((i & 131072L) != 0L)
				{
					jjmatchedKind = 273;
					jjmatchedPos = 5;
				}
				else if ((n & 8796093022208L) != 0L)
				{
					jjmatchedKind = 427;
					jjmatchedPos = 5;
				}
				// The negative b mask has the sign bit set, so kind 127 (64 + 63) is among the
				// candidates kept after 'N'.
				return jjMoveStringLiteralDfa6_0(b, -4611140385782104064L, d, 144396663052568576L, f, 0L, i, 80L, l, 8796093023232L, n, 862034296045576L);
			case 'O':
				return jjMoveStringLiteralDfa6_0(b, 2308094809027379200L, d, 0L, f, 1688867040133120L, i, 0L, l, 8192L, n, 0L);
			case 'P':
				// 'P' can only end a token, kind 331 from l bit 11; no candidate continues past
				// it.
				if ((l & 2048L) != 0L)
				{
					jjmatchedKind = 331;
					jjmatchedPos = 5;
				}
				// Break skips the next step and reaches the final NFA call at position 5, with
				// kind 331 recorded if its bit was live.
				break;
			case 'R':
				if ((b & 562949953421312L) != 0L)
				{
					jjmatchedKind = 113;
					jjmatchedPos = 5;
				}
				else if ((l & 2L) != 0L)
				{
					jjmatchedKind = 321;
					jjmatchedPos = 5;
				}
				else if ((l & 72057594037927936L) != 0L)
				{
					jjmatchedKind = 376;
					jjmatchedPos = 5;
				}
				// After 'R', up to three kinds may complete (113, 321, 376); the first live one in
				// that order is kept, and candidates in b, f, l and n continue.
				return jjMoveStringLiteralDfa6_0(b, 234187936537513984L, d, 0L, f, 292470093103104L, i, 0L, l, 2882374130261295616L, n, 34359738400L);
			case 'S':
				if ((d & 1024L) != 0L)
				{
					jjmatchedKind = 138;
					jjmatchedPos = 5;
				}
				else if ((i & 8L) != 0L)
				{
					jjmatchedKind = 259;
					jjmatchedPos = 5;
				}
				else if ((i & 262144L) != 0L)
				{
					jjmatchedKind = 274;
					jjmatchedPos = 5;
				}
				// Kind 259 comes from i bit 3 (256 + 3), and kind 274 from i bit 18.
				return jjMoveStringLiteralDfa6_0(b, 1100048498688L, d, 2336462209024L, f, 0L, i, 0L, l, 66977984L, n, 4611826755915759616L);
			case 'T':
				if ((b & 8589934592L) != 0L)
				{
					jjmatchedKind = 97;
					jjmatchedPos = 5;
				}
				else if ((d & 64L) != 0L)
				{
					jjmatchedKind = 134;
					jjmatchedPos = 5;
				}
				else if ((d & 274877906944L) != 0L)
				{
					jjmatchedKind = 166;
					jjmatchedPos = 5;
				}
				else if ((f & 1024L) != 0L)
				{
					jjmatchedKind = 202;
					jjmatchedPos = 5;
				}
				else if ((f & 8589934592L) != 0L)
				{
					jjmatchedKind = 225;
					jjmatchedPos = 5;
				}
				else if ((i & 33554432L) != 0L)
				{
					jjmatchedKind = 281;
					jjmatchedPos = 5;
				}
				else if ((l & 4L) != 0L)
				{
					jjmatchedKind = 322;
					jjmatchedPos = 5;
				}
				else if ((l & 8L) != 0L)
				{
					jjmatchedKind = 323;
					jjmatchedPos = 5;
				}
				else if ((l & 281474976710656L) != 0L)
				{
					jjmatchedKind = 368;
					jjmatchedPos = 5;
				}
				else if ((n & 4398046511104L) != 0L)
				{
					jjmatchedKind = 426;
					jjmatchedPos = 5;
				}
				// The 'T' chain covers ten kinds from 97 to 426 in ascending order, so among them
				// kind 97 takes priority if b bit 33 is live.
				return jjMoveStringLiteralDfa6_0(b, 3221226496L, d, 17592186045056L, f, 0L, i, 16777216L, l, 4413078896896L, n, 0L);
			case 'U':
				// Only an l candidate, bit 54 (kind 374), can continue with 'U'.
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 18014398509481984L, n, 0L);
			case 'V':
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, 2199023255808L, l, 0L, n, 0L);
			case 'W':
				if ((i & 1024L) != 0L)
				{
					jjmatchedKind = 266;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 2305843009213693952L, i, 0L, l, 0L, n, 0L);
			case 'X':
				// 'X' only narrows: d bit 4 (kind 132) is the sole survivor.
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 16L, f, 0L, i, 0L, l, 0L, n, 0L);
			case 'Y':
				if ((b & 65536L) != 0L)
				{
					jjmatchedKind = 80;
					jjmatchedPos = 5;
				}
				else if ((i & 144115188075855872L) != 0L)
				{
					jjmatchedKind = 313;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 268435456L, n, 0L);
			case '_':
				// Underscore has no case, so it appears only once. It keeps n bit 8 (kind 392)
				// alive.
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 0L, n, 256L);
			// From here the lower-case letters repeat the upper-case cases above with identical
			// masks and kinds. A change to one half must be made to its counterpart too, or
			// matching would depend on letter case.
			case 'a':
				if ((f & 1073741824L) != 0L)
				{
					jjmatchedKind = 222;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 9007199254741000L, d, 288230401921515520L, f, 4507997942327296L, i, 9448928051232L, l, 36301063585792L, n, 576460754518016000L);
			case 'b':
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, -9223372036854775808L, l, 549755813888L, n, 0L);
			case 'c':
				if ((f & 1048576L) != 0L)
				{
					jjmatchedKind = 212;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 51640270848L, d, 0L, f, 0L, i, 17179869184L, l, 0L, n, 131072L);
			case 'd':
				if ((f & 4294967296L) != 0L)
				{
					jjmatchedKind = 224;
					jjmatchedPos = 5;
				}
				else if ((i & 2097152L) != 0L)
				{
					jjmatchedKind = 277;
					jjmatchedPos = 5;
				}
				else if ((i & 1125899906842624L) != 0L)
				{
					jjmatchedKind = 306;
					jjmatchedPos = 5;
				}
				else if ((n & 8388608L) != 0L)
				{
					jjmatchedKind = 407;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 3145728L, d, 0L, f, 1099512152064L, i, 0L, l, 0L, n, 0L);
			case 'e':
				if ((b & 4398046511104L) != 0L)
				{
					jjmatchedKind = 106;
					jjmatchedPos = 5;
				}
				else if ((b & 288230376151711744L) != 0L)
				{
					jjmatchedKind = 122;
					jjmatchedPos = 5;
				}
				else if ((d & 1L) != 0L)
				{
					jjmatchedKind = 128;
					jjmatchedPos = 5;
				}
				else if ((d & 32L) != 0L)
				{
					jjmatchedKind = 133;
					jjmatchedPos = 5;
				}
				else if ((d & 36028797018963968L) != 0L)
				{
					jjmatchedKind = 183;
					jjmatchedPos = 5;
				}
				else if ((d & 72057594037927936L) != 0L)
				{
					jjmatchedKind = 184;
					jjmatchedPos = 5;
				}
				else if ((f & 67108864L) != 0L)
				{
					jjmatchedKind = 218;
					jjmatchedPos = 5;
				}
				else if ((f & 1152921504606846976L) != 0L)
				{
					jjmatchedKind = 252;
					jjmatchedPos = 5;
				}
				else if ((f & 4611686018427387904L) != 0L)
				{
					jjmatchedKind = 254;
					jjmatchedPos = 5;
				}
				else if ((n & 1L) != 0L)
				{
					jjmatchedKind = 384;
					jjmatchedPos = 5;
				}
				else if ((n & 1048576L) != 0L)
				{
					jjmatchedKind = 404;
					jjmatchedPos = 5;
				}
				else if ((n & 1099511627776L) != 0L)
				{
					jjmatchedKind = 424;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 32768L, d, 1099511627776L, f, 8388608L, i, 2256200007680000L, l, 1152921504606846976L, n, 288230934497462276L);
			case 'f':
				if ((f & 1L) != 0L)
				{
					jjmatchedKind = 192;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 0L, n, 9007199254740992L);
			case 'g':
				if ((d & 268435456L) != 0L)
				{
					jjmatchedKind = 156;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 131072L, f, 0L, i, 0L, l, -9223372036854775808L, n, 4194816L);
			case 'h':
				if ((i & 35184372088832L) != 0L)
				{
					jjmatchedKind = 301;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 0L, n, 134217728L);
			case 'i':
				return jjMoveStringLiteralDfa6_0(b, 1152921504606846976L, d, 3223322624L, f, 36028865788772354L, i, 72620690087346176L, l, 288371113640099840L, n, 0L);
			case 'l':
				if ((d & 8388608L) != 0L)
				{
					jjmatchedKind = 151;
					jjmatchedPos = 5;
				}
				else if ((f & 2147483648L) != 0L)
				{
					jjmatchedKind = 223;
					jjmatchedPos = 5;
				}
				else if ((i & 65536L) != 0L)
				{
					jjmatchedKind = 272;
					jjmatchedPos = 5;
				}
				else if ((l & 16L) != 0L)
				{
					jjmatchedKind = 324;
					jjmatchedPos = 5;
				}
				else if ((n & 64L) != 0L)
				{
					jjmatchedKind = 390;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 36028797018963968L, d, 0L, f, 27021597764485120L, i, 22517998136852480L, l, 65536L, n, 36028797018963968L);
			case 'm':
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 35184372088832L, i, 279172874240L, l, 17661039738880L, n, 0L);
			case 'n':
				if ((b & 4294967296L) != 0L)
				{
					jjmatchedKind = 96;
					jjmatchedPos = 5;
				}
				else if ((f & 64L) != 0L)
				{
					jjmatchedKind = 198;
					jjmatchedPos = 5;
				}
				else if ((i & 131072L) != 0L)
				{
					jjmatchedKind = 273;
					jjmatchedPos = 5;
				}
				else if ((n & 8796093022208L) != 0L)
				{
					jjmatchedKind = 427;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, -4611140385782104064L, d, 144396663052568576L, f, 0L, i, 80L, l, 8796093023232L, n, 862034296045576L);
			case 'o':
				return jjMoveStringLiteralDfa6_0(b, 2308094809027379200L, d, 0L, f, 1688867040133120L, i, 0L, l, 8192L, n, 0L);
			case 'p':
				// This mirrors 'P': kind 331 may end here, and no literal continues past it.
				if ((l & 2048L) != 0L)
				{
					jjmatchedKind = 331;
					jjmatchedPos = 5;
				}
				// As for 'P', control goes to the NFA at position 5 rather than to a deeper string
				// step.
				break;
			case 'r':
				if ((b & 562949953421312L) != 0L)
				{
					jjmatchedKind = 113;
					jjmatchedPos = 5;
				}
				else if ((l & 2L) != 0L)
				{
					jjmatchedKind = 321;
					jjmatchedPos = 5;
				}
				else if ((l & 72057594037927936L) != 0L)
				{
					jjmatchedKind = 376;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 234187936537513984L, d, 0L, f, 292470093103104L, i, 0L, l, 2882374130261295616L, n, 34359738400L);
			case 's':
				if ((d & 1024L) != 0L)
				{
					jjmatchedKind = 138;
					jjmatchedPos = 5;
				}
				else if ((i & 8L) != 0L)
				{
					jjmatchedKind = 259;
					jjmatchedPos = 5;
				}
				else if ((i & 262144L) != 0L)
				{
					jjmatchedKind = 274;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 1100048498688L, d, 2336462209024L, f, 0L, i, 0L, l, 66977984L, n, 4611826755915759616L);
			case 't':
				// This mirrors 'T'; the order of tests fixes which kind wins if several are live.
				if ((b & 8589934592L) != 0L)
				{
					jjmatchedKind = 97;
					jjmatchedPos = 5;
				}
				else if ((d & 64L) != 0L)
				{
					jjmatchedKind = 134;
					jjmatchedPos = 5;
				}
				else if ((d & 274877906944L) != 0L)
				{
					jjmatchedKind = 166;
					jjmatchedPos = 5;
				}
				else if ((f & 1024L) != 0L)
				{
					jjmatchedKind = 202;
					jjmatchedPos = 5;
				}
				else if ((f & 8589934592L) != 0L)
				{
					jjmatchedKind = 225;
					jjmatchedPos = 5;
				}
				else if ((i & 33554432L) != 0L)
				{
					jjmatchedKind = 281;
					jjmatchedPos = 5;
				}
				else if ((l & 4L) != 0L)
				{
					jjmatchedKind = 322;
					jjmatchedPos = 5;
				}
				else if ((l & 8L) != 0L)
				{
					jjmatchedKind = 323;
					jjmatchedPos = 5;
				}
				else if ((l & 281474976710656L) != 0L)
				{
					jjmatchedKind = 368;
					jjmatchedPos = 5;
				}
				else if ((n & 4398046511104L) != 0L)
				{
					jjmatchedKind = 426;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 3221226496L, d, 17592186045056L, f, 0L, i, 16777216L, l, 4413078896896L, n, 0L);
			case 'u':
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 18014398509481984L, n, 0L);
			case 'v':
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, 2199023255808L, l, 0L, n, 0L);
			case 'w':
				if ((i & 1024L) != 0L)
				{
					jjmatchedKind = 266;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 2305843009213693952L, i, 0L, l, 0L, n, 0L);
			case 'x':
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 16L, f, 0L, i, 0L, l, 0L, n, 0L);
			case 'y':
				// This mirrors 'Y': kind 80 is b bit 16 and kind 313 is i bit 57; l bit 28 (kind
				// 348) carries on.
				if ((b & 65536L) != 0L)
				{
					jjmatchedKind = 80;
					jjmatchedPos = 5;
				}
				else if ((i & 144115188075855872L) != 0L)
				{
					jjmatchedKind = 313;
					jjmatchedPos = 5;
				}
				return jjMoveStringLiteralDfa6_0(b, 0L, d, 0L, f, 0L, i, 0L, l, 268435456L, n, 0L);
			}
			// Any character without a case, or a break from 'P', ends string matching. The NFA
			// then continues from position 5, with the character at that position already consumed
			// and any kind recorded above left in place.
			return jjMoveNfa_0(0, 5);
		}
	}
}
