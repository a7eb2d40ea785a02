/*
 * Scanning routines for several lexer modes: they read characters from input_stream and record the
 * best token found so far in the shared fields jjmatchedKind and jjmatchedPos. Each jjMoveNfa_N
 * method runs a small nondeterministic automaton whose live states sit in jjstateSet, split into
 * two halves that swap roles after every character, with jjround counting rounds. When several
 * states match at one position the lowest kind number wins, and a match at a later position
 * replaces an earlier one. jjMoveNfa_3 also rescans from the token start and reconciles its result
 * with a match recorded before it was called. jjMoveStringLiteralDfa1_2 tests one fixed second
 * character, and the jjStopStringLiteralDfa_N methods shown return -1 whatever their arguments.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using global::java.io;
using global::org.apache.derby.iapi.sql.compile;

namespace org.apache.derby.impl.sql.compile
{
	internal partial class SQLParserTokenManager : global::java.lang.Object, SQLParserConstants
	{
		/// <summary>
		/// Runs the four-state automaton from startState, with curChar already holding the
		/// character at curPos, and returns the position after the last character it consumed. Any
		/// character can end a kind 25 match, while a line feed, a carriage return, or a carriage
		/// return followed by a line feed yields kind 24, which wins because it is lower.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveNfa_6(int startState, int curPos)
		{
			// startsAt marks the bottom of the half of jjstateSet being read this round; the half
			// being filled for the next round starts at jjnewStateCnt.
			int startsAt = 0;
			// Next-round states are written from index 4 upward while the current round reads
			// indexes 0 to 3, so the two halves never overlap.
			jjnewStateCnt = 4;
			int stateIndex = 1;
			jjstateSet[0] = startState;
			// int.MaxValue means no state has accepted at this position; because of this sentinel,
			// each "kind > n" test keeps the smallest kind seen.
			int kind = 2147483647;
			while (true)
			{
				// The round counter is checked against int.MaxValue before it can wrap, and
				// ReInitRounds is called at that point.
				if (++jjround == int.MaxValue)
				{
					ReInitRounds();
				}
				// Characters below 64 are tested as bit curChar of a 64-bit mask.
				if (curChar < '@')
				{
					long charBit = 1L << curChar;
					do
					{
						switch (jjstateSet[--stateIndex])
						{
						case 0:
							// Any character below 64 makes state 0 accept kind 25 at this
							// position.
							if (kind > 25) kind = 25;
							// 9216 is 2^13 + 2^10, so the test passes only for a line feed (10) or
							// a carriage return (13).
							if ((9216L & charBit) != 0L && kind > 24) kind = 24;
							// A carriage return queues state 1 so that a following line feed can
							// extend the kind 24 match by one character.
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 1:
							// State 1 is only reached after a carriage return; the line feed moves
							// jjmatchedPos one position on, so CR LF is taken as one match.
							if (curChar == '\n' && kind > 24) kind = 24;
							break;
						case 2:
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 3:
							if (kind > 25) kind = 25;
							break;
						}
					}
					while (stateIndex != startsAt);
				}
				else if (curChar < 128)
				{
					// Characters 64 to 127 use bit curChar - 64; for example 'A' (65) maps to bit
					// 1.
					long charBit = 1L << (curChar & 0x3F);
					do
					{
						// In this range only state 0 can accept; the other states are skipped.
						if (jjstateSet[--stateIndex] != 0) continue;
						if ((-17179869189L & charBit) != 0L)
						{
							kind = 25;
						}
					}
					while (stateIndex != startsAt);
				}
				else
				{
					// Characters of 128 and above are split into a high byte and low byte, each
					// given as a word index and a bit for jjCanMove_0. For example, 0xE9 gives
					// hiByte 0, hiWord 0, hiBit 1, loWord 3 and loBit 1 << 41.
					int hiByte = curChar >> 8;
					int hiWord = hiByte >> 6;
					long hiBit = 1L << (hiByte & 0x3F);
					int loWord = (curChar & 0xFF) >> 6;
					long loBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if (jjCanMove_0(hiByte, hiWord, loWord, hiBit, loBit) && kind > 25) kind = 25;
					}
					while (stateIndex != startsAt);
				}
				// Only the best kind at the current position is stored; kind is then reset so the
				// next position starts with no match.
				if (kind != int.MaxValue)
				{
					jjmatchedKind = kind;
					jjmatchedPos = curPos;
					kind = int.MaxValue;
				}
				curPos++;
				// Swaps the halves: stateIndex takes the end of the newly added states,
				// jjnewStateCnt goes back to the old startsAt, and startsAt flips between 0 and 4.
				// If nothing was added, both sides are equal and scanning stops. For example, in
				// the first round with no additions, stateIndex = 4 and startsAt = 4 - 0 = 4.
				if ((stateIndex = jjnewStateCnt) == (startsAt = 4 - (jjnewStateCnt = startsAt)))
				{
					return curPos;
				}
				try
				{
					curChar = input_stream.readChar();
				}
				catch (IOException)
				{
					// A failed read is treated as end of input; the match already recorded stays
					// in place.
					return curPos;
				}
			}
		}

		/// <summary>
		/// Returns -1 whatever the position and active-kind mask.
		/// </summary>
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjStopStringLiteralDfa_7(int pos, long active0)
		{
			return -1;
		}

		/// <summary>
		/// Same automaton as jjMoveNfa_6, but the catch-all kind is 28 and the line-end kind is 27.
		/// Only the mask for characters 64 to 127 differs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveNfa_7(int startState, int curPos)
		{
			int startsAt = 0;
			jjnewStateCnt = 4;
			int stateIndex = 1;
			jjstateSet[0] = startState;
			int kind = 2147483647;
			while (true)
			{
				if (++jjround == int.MaxValue)
				{
					ReInitRounds();
				}
				if (curChar < '@')
				{
					long charBit = 1L << curChar;
					do
					{
						switch (jjstateSet[--stateIndex])
						{
						case 0:
							if (kind > 28) kind = 28;
							if ((9216L & charBit) != 0L && kind > 27) kind = 27;
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 1:
							if (curChar == '\n' && kind > 27) kind = 27;
							break;
						case 2:
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 3:
							if (kind > 28) kind = 28;
							break;
						}
					}
					while (stateIndex != startsAt);
				}
				else if (curChar < 128)
				{
					long charBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						// A negative mask sets most bits, so kind 28 is accepted for every
						// character in 64 to 127 whose bit is set here.
						if ((-144115188109410305L & charBit) != 0L)
						{
							kind = 28;
						}
					}
					while (stateIndex != startsAt);
				}
				else
				{
					int hiByte = curChar >> 8;
					int hiWord = hiByte >> 6;
					long hiBit = 1L << (hiByte & 0x3F);
					int loWord = (curChar & 0xFF) >> 6;
					long loBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if (jjCanMove_0(hiByte, hiWord, loWord, hiBit, loBit) && kind > 28) kind = 28;
					}
					while (stateIndex != startsAt);
				}
				if (kind != int.MaxValue)
				{
					jjmatchedKind = kind;
					jjmatchedPos = curPos;
					kind = int.MaxValue;
				}
				curPos++;
				if ((stateIndex = jjnewStateCnt) == (startsAt = 4 - (jjnewStateCnt = startsAt)))
				{
					return curPos;
				}
				try
				{
					curChar = input_stream.readChar();
				}
				catch (IOException)
				{
					return curPos;
				}
			}
		}

		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjStopStringLiteralDfa_11(int pos, long active0)
		{
			return -1;
		}

		/// <summary>
		/// Same automaton shape as jjMoveNfa_6, with catch-all kind 40 and line-end kind 39.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveNfa_11(int startState, int curPos)
		{
			int startsAt = 0;
			jjnewStateCnt = 4;
			int stateIndex = 1;
			jjstateSet[0] = startState;
			int kind = 2147483647;
			while (true)
			{
				if (++jjround == int.MaxValue)
				{
					ReInitRounds();
				}
				if (curChar < '@')
				{
					long charBit = 1L << curChar;
					do
					{
						switch (jjstateSet[--stateIndex])
						{
						case 0:
							if (kind > 40) kind = 40;
							if ((9216L & charBit) != 0L && kind > 39) kind = 39;
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 1:
							if (curChar == '\n' && kind > 39) kind = 39;
							break;
						case 2:
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 3:
							if (kind > 40) kind = 40;
							break;
						}
					}
					while (stateIndex != startsAt);
				}
				else if (curChar < 128)
				{
					long charBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if ((-140737488388097L & charBit) != 0L)
						{
							kind = 40;
						}
					}
					while (stateIndex != startsAt);
				}
				else
				{
					int hiByte = curChar >> 8;
					int hiWord = hiByte >> 6;
					long hiBit = 1L << (hiByte & 0x3F);
					int loWord = (curChar & 0xFF) >> 6;
					long loBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if (jjCanMove_0(hiByte, hiWord, loWord, hiBit, loBit) && kind > 40) kind = 40;
					}
					while (stateIndex != startsAt);
				}
				if (kind != int.MaxValue)
				{
					jjmatchedKind = kind;
					jjmatchedPos = curPos;
					kind = int.MaxValue;
				}
				curPos++;
				if ((stateIndex = jjnewStateCnt) == (startsAt = 4 - (jjnewStateCnt = startsAt)))
				{
					return curPos;
				}
				try
				{
					curChar = input_stream.readChar();
				}
				catch (IOException)
				{
					return curPos;
				}
			}
		}

		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjStopStringLiteralDfa_13(int pos, long active0)
		{
			return -1;
		}

		/// <summary>
		/// Same automaton shape as jjMoveNfa_6, with catch-all kind 46 and line-end kind 45.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveNfa_13(int startState, int curPos)
		{
			int startsAt = 0;
			jjnewStateCnt = 4;
			int stateIndex = 1;
			jjstateSet[0] = startState;
			int kind = 2147483647;
			while (true)
			{
				if (++jjround == int.MaxValue)
				{
					ReInitRounds();
				}
				if (curChar < '@')
				{
					long charBit = 1L << curChar;
					do
					{
						switch (jjstateSet[--stateIndex])
						{
						case 0:
							if (kind > 46) kind = 46;
							if ((9216L & charBit) != 0L && kind > 45) kind = 45;
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 1:
							if (curChar == '\n' && kind > 45) kind = 45;
							break;
						case 2:
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 3:
							if (kind > 46) kind = 46;
							break;
						}
					}
					while (stateIndex != startsAt);
				}
				else if (curChar < 128)
				{
					long charBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if ((-137438953505L & charBit) != 0L)
						{
							kind = 46;
						}
					}
					while (stateIndex != startsAt);
				}
				else
				{
					int hiByte = curChar >> 8;
					int hiWord = hiByte >> 6;
					long hiBit = 1L << (hiByte & 0x3F);
					int loWord = (curChar & 0xFF) >> 6;
					long loBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if (jjCanMove_0(hiByte, hiWord, loWord, hiBit, loBit) && kind > 46) kind = 46;
					}
					while (stateIndex != startsAt);
				}
				if (kind != int.MaxValue)
				{
					jjmatchedKind = kind;
					jjmatchedPos = curPos;
					kind = int.MaxValue;
				}
				curPos++;
				if ((stateIndex = jjnewStateCnt) == (startsAt = 4 - (jjnewStateCnt = startsAt)))
				{
					return curPos;
				}
				try
				{
					curChar = input_stream.readChar();
				}
				catch (IOException)
				{
					return curPos;
				}
			}
		}

		/// <summary>
		/// Like jjMoveNfa_6, with kinds 16 and 15, but it first rescans the token from its first
		/// character. Afterwards it keeps whichever is better: its own match or the one already in
		/// jjmatchedKind and jjmatchedPos.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveNfa_3(int startState, int curPos)
		{
			// Saves the match recorded before this call so it can be restored if the automaton
			// finds nothing longer.
			int strKind = jjmatchedKind;
			int strPos = jjmatchedPos;
			int seenUpto;
			// Backs the stream up by curPos + 1 characters and rereads, so the automaton restarts
			// at position 0. seenUpto records how many characters had already been read.
			input_stream.backup(seenUpto = curPos + 1);
			try
			{
				curChar = input_stream.readChar();
			}
			catch (IOException)
			{
				// Unlike the reads in the loop, a failure here throws an Error instead of ending
				// the scan.
				throw new global::java.lang.Error("Internal Error");
			}
			curPos = 0;
			int startsAt = 0;
			jjnewStateCnt = 4;
			int stateIndex = 1;
			jjstateSet[0] = startState;
			int kind = 2147483647;
			while (true)
			{
				if (++jjround == int.MaxValue)
				{
					ReInitRounds();
				}
				if (curChar < '@')
				{
					long charBit = 1L << curChar;
					do
					{
						switch (jjstateSet[--stateIndex])
						{
						case 0:
							if (kind > 16) kind = 16;
							if ((9216L & charBit) != 0L && kind > 15) kind = 15;
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 1:
							if (curChar == '\n' && kind > 15) kind = 15;
							break;
						case 2:
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 3:
							if (kind > 16) kind = 16;
							break;
						}
					}
					while (stateIndex != startsAt);
				}
				else if (curChar < 128)
				{
					long charBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if ((-68719476753L & charBit) != 0L)
						{
							kind = 16;
						}
					}
					while (stateIndex != startsAt);
				}
				else
				{
					int hiByte = curChar >> 8;
					int hiWord = hiByte >> 6;
					long hiBit = 1L << (hiByte & 0x3F);
					int loWord = (curChar & 0xFF) >> 6;
					long loBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if (jjCanMove_0(hiByte, hiWord, loWord, hiBit, loBit) && kind > 16) kind = 16;
					}
					while (stateIndex != startsAt);
				}
				if (kind != int.MaxValue)
				{
					jjmatchedKind = kind;
					jjmatchedPos = curPos;
					kind = int.MaxValue;
				}
				curPos++;
				if ((stateIndex = jjnewStateCnt) == (startsAt = 4 - (jjnewStateCnt = startsAt)))
				{
					// Breaks instead of returning, so the reconciliation below always runs.
					break;
				}
				try
				{
					curChar = input_stream.readChar();
				}
				catch (IOException)
				{
					break;
				}
			}
			// The automaton's match is longer than the saved one, so its result and the current
			// stream position are kept.
			if (jjmatchedPos > strPos)
			{
				return curPos;
			}
			// The stream must end up at least as far as it was before the backup. toRet is the
			// further of the two positions.
			int toRet = global::java.lang.Math.max(curPos, seenUpto);
			if (curPos < toRet)
			{
				// Reads forward the characters consumed earlier but not by the automaton. For
				// example, with seenUpto 2 and curPos 1, one character is reread and 2 is
				// returned.
				int remaining = toRet - global::java.lang.Math.min(curPos, seenUpto);
				while (remaining-- > 0)
				{
					try
					{
						curChar = input_stream.readChar();
					}
					catch (IOException)
					{
						throw new global::java.lang.Error("Internal Error : Please send a bug report.");
					}
				}
			}
			// A shorter automaton match loses to the saved one. At equal length, the lower kind
			// number wins.
			if (jjmatchedPos < strPos)
			{
				jjmatchedKind = strKind;
				jjmatchedPos = strPos;
			}
			else if (jjmatchedPos == strPos && jjmatchedKind > strKind)
			{
				jjmatchedKind = strKind;
			}
			return toRet;
		}

		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjStopStringLiteralDfa_5(int pos, long active0)
		{
			return -1;
		}

		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjStopStringLiteralDfa_4(int pos, long active0)
		{
			return -1;
		}

		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjStopStringLiteralDfa_6(int pos, long active0)
		{
			return -1;
		}

		/// <summary>
		/// Same automaton shape as jjMoveNfa_6, with catch-all kind 22 and line-end kind 21.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveNfa_5(int startState, int curPos)
		{
			int startsAt = 0;
			jjnewStateCnt = 4;
			int stateIndex = 1;
			jjstateSet[0] = startState;
			int kind = 2147483647;
			while (true)
			{
				if (++jjround == int.MaxValue)
				{
					ReInitRounds();
				}
				if (curChar < '@')
				{
					long charBit = 1L << curChar;
					do
					{
						switch (jjstateSet[--stateIndex])
						{
						case 0:
							if (kind > 22) kind = 22;
							if ((9216L & charBit) != 0L && kind > 21) kind = 21;
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 1:
							if (curChar == '\n' && kind > 21) kind = 21;
							break;
						case 2:
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 3:
							if (kind > 22) kind = 22;
							break;
						}
					}
					while (stateIndex != startsAt);
				}
				else if (curChar < 128)
				{
					long charBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if ((-1125899907104769L & charBit) != 0L)
						{
							kind = 22;
						}
					}
					while (stateIndex != startsAt);
				}
				else
				{
					int hiByte = curChar >> 8;
					int hiWord = hiByte >> 6;
					long hiBit = 1L << (hiByte & 0x3F);
					int loWord = (curChar & 0xFF) >> 6;
					long loBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if (jjCanMove_0(hiByte, hiWord, loWord, hiBit, loBit) && kind > 22) kind = 22;
					}
					while (stateIndex != startsAt);
				}
				if (kind != int.MaxValue)
				{
					jjmatchedKind = kind;
					jjmatchedPos = curPos;
					kind = int.MaxValue;
				}
				curPos++;
				if ((stateIndex = jjnewStateCnt) == (startsAt = 4 - (jjnewStateCnt = startsAt)))
				{
					return curPos;
				}
				try
				{
					curChar = input_stream.readChar();
				}
				catch (IOException)
				{
					return curPos;
				}
			}
		}

		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjStopStringLiteralDfa_15(int pos, long active0)
		{
			return -1;
		}

		/// <summary>
		/// Same automaton shape as jjMoveNfa_6, with catch-all kind 52 and line-end kind 51.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveNfa_15(int startState, int curPos)
		{
			int startsAt = 0;
			jjnewStateCnt = 4;
			int stateIndex = 1;
			jjstateSet[0] = startState;
			int kind = 2147483647;
			while (true)
			{
				if (++jjround == int.MaxValue)
				{
					ReInitRounds();
				}
				if (curChar < '@')
				{
					long charBit = 1L << curChar;
					do
					{
						switch (jjstateSet[--stateIndex])
						{
						case 0:
							if (kind > 52) kind = 52;
							if ((9216L & charBit) != 0L && kind > 51) kind = 51;
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 1:
							if (curChar == '\n' && kind > 51) kind = 51;
							break;
						case 2:
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 3:
							if (kind > 52) kind = 52;
							break;
						}
					}
					while (stateIndex != startsAt);
				}
				else if (curChar < 128)
				{
					long charBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if ((-4503599628419073L & charBit) != 0L)
						{
							kind = 52;
						}
					}
					while (stateIndex != startsAt);
				}
				else
				{
					int hiByte = curChar >> 8;
					int hiWord = hiByte >> 6;
					long hiBit = 1L << (hiByte & 0x3F);
					int loWord = (curChar & 0xFF) >> 6;
					long loBit = 1L << (curChar & 0x3F);
					do
					{
						if (jjstateSet[--stateIndex] != 0) continue;
						if (jjCanMove_0(hiByte, hiWord, loWord, hiBit, loBit) && kind > 52) kind = 52;
					}
					while (stateIndex != startsAt);
				}
				if (kind != int.MaxValue)
				{
					jjmatchedKind = kind;
					jjmatchedPos = curPos;
					kind = int.MaxValue;
				}
				curPos++;
				if ((stateIndex = jjnewStateCnt) == (startsAt = 4 - (jjnewStateCnt = startsAt)))
				{
					return curPos;
				}
				try
				{
					curChar = input_stream.readChar();
				}
				catch (IOException)
				{
					return curPos;
				}
			}
		}

		/// <summary>
		/// Reads the second character of a literal. active0 holds one bit per candidate kind, so
		/// 256 (1 &lt;&lt; 8) enables kind 8 and 512 (1 &lt;&lt; 9) enables kind 9.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveStringLiteralDfa1_2(long active0)
		{
			try
			{
				curChar = input_stream.readChar();
			}
			catch (IOException)
			{
				// If the second character cannot be read, 1 is returned without calling
				// jjStopAtPos.
				return 1;
			}
			switch (curChar)
			{
			case '*':
				if ((active0 & 256L) != 0L)
				{
					return jjStopAtPos(1, 8);
				}
				break;
			case '/':
				if ((active0 & 512L) != 0L)
				{
					return jjStopAtPos(1, 9);
				}
				break;
			}
			// A character other than '*' or '/', or one whose kind bit is not active, returns 2.
			return 2;
		}

		/// <summary>
		/// Five-state automaton that produces only kind 64. It keeps consuming characters other
		/// than line feed and carriage return through jjCheckNAddStates(0, 2), and accepts a line
		/// end (CR, LF or CR LF) as part of the match.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveNfa_20(int startState, int curPos)
		{
			int startsAt = 0;
			jjnewStateCnt = 4;
			int stateIndex = 1;
			jjstateSet[0] = startState;
			int kind = 2147483647;
			while (true)
			{
				if (++jjround == int.MaxValue)
				{
					ReInitRounds();
				}
				if (curChar < '@')
				{
					long charBit = 1L << curChar;
					do
					{
						switch (jjstateSet[--stateIndex])
						{
						case 4:
							// -9217 is ~9216, so the mask covers every character below 64 except
							// line feed and carriage return.
							if ((-9217L & charBit) != 0L)
							{
								if (kind > 64) kind = 64;
								jjCheckNAddStates(0, 2);
							}
							else if ((9216L & charBit) != 0L && kind > 64)
							{
								kind = 64;
							}
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 2;
							}
							break;
						case 0:
							if ((-9217L & charBit) == 0L) break;
							// Here kind is set without the "kind > 64" test; the result is the
							// same, since 64 is the only kind this method produces.
							kind = 64;
							jjCheckNAddStates(0, 2);
							break;
						case 1:
							if ((9216L & charBit) != 0L && kind > 64) kind = 64;
							break;
						case 2:
							// A line feed after a carriage return extends the match by one
							// character.
							if (curChar == '\n' && kind > 64) kind = 64;
							break;
						case 3:
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 2;
							}
							break;
						}
					}
					while (stateIndex != startsAt);
				}
				else if (curChar < 128)
				{
					// Every character from 64 to 127 continues the match in states 0 and 4.
					do
					{
						switch (jjstateSet[--stateIndex])
						{
						case 0:
						case 4:
							kind = 64;
							jjCheckNAddStates(0, 2);
							break;
						}
					}
					while (stateIndex != startsAt);
				}
				else
				{
					int hiByte = curChar >> 8;
					int hiWord = hiByte >> 6;
					long hiBit = 1L << (hiByte & 0x3F);
					int loWord = (curChar & 0xFF) >> 6;
					long loBit = 1L << (curChar & 0x3F);
					do
					{
						switch (jjstateSet[--stateIndex])
						{
						case 0:
						case 4:
							// Above 127, states 0 and 4 continue only when jjCanMove_0 accepts the
							// character.
							if (!jjCanMove_0(hiByte, hiWord, loWord, hiBit, loBit)) break;
							if (kind > 64)
							{
								kind = 64;
							}
							jjCheckNAddStates(0, 2);
							break;
						}
					}
					while (stateIndex != startsAt);
				}
				if (kind != int.MaxValue)
				{
					jjmatchedKind = kind;
					jjmatchedPos = curPos;
					kind = int.MaxValue;
				}
				curPos++;
				// The same half-swap as in jjMoveNfa_6; the scan ends once no state was added.
				if ((stateIndex = jjnewStateCnt) == (startsAt = 4 - (jjnewStateCnt = startsAt)))
				{
					return curPos;
				}
				try
				{
					curChar = input_stream.readChar();
				}
				catch (IOException)
				{
					// End of input returns the position reached, keeping any kind 64 match already
					// recorded.
					return curPos;
				}
			}
		}
	}
}
