/*
 * Runs the character-level automata for three lexical modes of the SQL token manager, each with
 * four automaton states whose live set is kept in jjstateSet. Each jjMoveNfa method starts from
 * one state and reads curChar, then further characters from input_stream. At every position it
 * records the lowest token kind that any live state accepts in jjmatchedKind and jjmatchedPos, so
 * the last recorded match is the longest. Scanning stops when no state survives or a read fails,
 * and the method returns the position reached. The jjStopStringLiteralDfa methods for modes 8 and
 * 10 return -1 for any input.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.io;

namespace org.apache.derby.impl.sql.compile
{
    internal partial class SQLParserTokenManager : SQLParserConstants
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveNfa_4(int startState, int curPos)
		{
			// jjstateSet is used as two halves of four slots. The states for the current character
			// lie between startsAt and i, and states for the next character are appended from
			// jjnewStateCnt. The two halves swap roles every round.
			int startsAt = 0;
			jjnewStateCnt = 4;
			int i = 1;
			jjstateSet[0] = startState;
			// int.MaxValue means no state has accepted at this position. Each guarded update
			// checks kind > candidate, so the smallest kind seen wins.
			int kind = int.MaxValue;
			while (true)
			{
				// jjround is a shared round counter. When it reaches int.MaxValue, ReInitRounds is
				// called so it cannot overflow.
				if (++jjround == int.MaxValue)
				{
					ReInitRounds();
				}
				// For characters 0 to 63, bit curChar of a 64-bit mask is tested directly.
				// Characters 64 to 127 use bit curChar & 0x3f, and anything higher goes through
				// jjCanMove_0.
				if (curChar < '@')
				{
					long l = 1L << curChar;
					do
					{
						switch (jjstateSet[--i])
						{
						case 0:
							// From state 0, any character below '@' is accepted as kind 19.
							// Characters in the following mask are accepted as kind 18 instead,
							// because it is smaller.
							if (kind > 19)
							{
								kind = 19;
							}
							if ((9216L & l) != 0L)
							{
								if (kind > 18)
								{
									kind = 18;
								}
							}
							// A '\r' schedules state 1 for the next character. If that character
							// is '\n', kind 18 is accepted again one position later, so a "\r\n"
							// pair becomes a single, longer kind 18 match.
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 1:
							if (curChar == '\n' && kind > 18)
							{
								kind = 18;
							}
							break;
						case 2:
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 3:
							if (kind > 19)
							{
								kind = 19;
							}
							break;
						}
					}
					while (i != startsAt);
				}
				else if (curChar < '\u0080')
				{
					// For example, 'A' (65) gives 65 & 63 = 1, so l = 2 and bit 1 of the mask
					// decides.
					long l = 1L << (curChar & 0x3f);
					do
					{
						if (jjstateSet[--i] != 0)
						{
							continue;
						}
						if ((-137438953505L & l) != 0L)
						{
							kind = 19;
						}
					}
					while (i != startsAt);
				}
				else
				{
					// For example, U+00E9 gives hiByte 0, i1 0, l1 1, i2 = 0xE9 >> 6 = 3 and l2 =
					// 1L << 41. jjCanMove_0 uses these split indices and bits to decide.
					int hiByte = curChar >> 8;
					int i1 = hiByte >> 6;
					long l1 = 1L << (hiByte & 0x3f);
					int i2 = (curChar & 0xff) >> 6;
					long l2 = 1L << (curChar & 0x3f);
					do
					{
						if (jjstateSet[--i] != 0)
						{
							continue;
						}
						if (jjCanMove_0(hiByte, i1, i2, l1, l2))
						{
							if (kind > 19)
							{
								kind = 19;
							}
						}
					}
					while (i != startsAt);
				}
				// The match is recorded at curPos. Any later position that also accepts overwrites
				// it, which is how the longest match is kept.
				if (kind != int.MaxValue)
				{
					jjmatchedKind = kind;
					jjmatchedPos = curPos;
					kind = int.MaxValue;
				}
				curPos++;
                i = jjnewStateCnt;
                // Trace from the first round: startsAt is 0 and jjnewStateCnt is 4. This
                // assignment sets jjnewStateCnt to 0 and startsAt to 4. If i is still 4, no state
                // was added and the scan ends. Otherwise the next round reads from i down to 4 and
                // writes new states starting at 0.
                if (i == (startsAt = 4 - (jjnewStateCnt = startsAt)))
                {
                    break;
                }
                try
                {
                    // An IOException here marks end of input. The scan ends, keeping whatever
                    // match was already recorded.
                    curChar = input_stream.readChar();
                }
                catch (IOException)
                {
                    break;
                }
            }
			// The returned value is one past the last character examined.
			return curPos;
		}

        [Modifiers(Modifiers.Private | Modifiers.Final)]
        private int jjStopStringLiteralDfa_8(int pos, long active0)
        {
            // Returns -1 regardless of pos and active0.
            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Final)]
		private int jjMoveNfa_8(int startState, int curPos)
		{
			int startsAt = 0;
			jjnewStateCnt = 4;
			int i = 1;
			jjstateSet[0] = startState;
			int kind = int.MaxValue;
			while (true)
			{
				if (++jjround == int.MaxValue)
				{
					ReInitRounds();
				}
				if (curChar < '@')
				{
					long l = 1L << curChar;
					do
					{
						switch (jjstateSet[--i])
						{
						case 0:
							// From state 0 in this mode, characters below '@' whose bit is set
							// here are accepted as kind 31. Those in the next mask are accepted as
							// kind 30.
							if ((-35184372088833L & l) != 0L)
							{
								if (kind > 31)
								{
									kind = 31;
								}
							}
							if ((9216L & l) != 0L)
							{
								if (kind > 30)
								{
									kind = 30;
								}
							}
							// As in mode 4, '\r' leads to state 1, so a following '\n' extends the
							// kind 30 match by one character.
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 1:
							if (curChar == '\n' && kind > 30)
							{
								kind = 30;
							}
							break;
						case 2:
							if (curChar == '\r')
							{
								jjstateSet[jjnewStateCnt++] = 1;
							}
							break;
						case 3:
							if ((-35184372088833L & l) != 0L && kind > 31)
							{
								kind = 31;
							}
							break;
						}
					}
					while (i != startsAt);
				}
				else if (curChar < '\u0080')
				{
					do
					{
						if (jjstateSet[--i] != 0)
						{
							continue;
						}
						kind = 31;
					}
					while (i != startsAt);
				}
				else
				{
					int hiByte = curChar >> 8;
					int i1 = hiByte >> 6;
					long l1 = 1L << (hiByte & 0x3f);
					int i2 = (curChar & 0xff) >> 6;
					long l2 = 1L << (curChar & 0x3f);
					do
					{
						if (jjstateSet[--i] != 0)
						{
							continue;
						}
						if (jjCanMove_0(hiByte, i1, i2, l1, l2))
						{
							if (kind > 31)
							{
								kind = 31;
							}
						}
					}
					while (i != startsAt);
				}
				if (kind != int.MaxValue)
				{
					jjmatchedKind = kind;
					jjmatchedPos = curPos;
					kind = int.MaxValue;
				}
				curPos++;
				i = jjnewStateCnt;
				// The halves swap here exactly as in jjMoveNfa_4. The scan stops once a round adds
				// no state.
				if (i == (startsAt = 4 - (jjnewStateCnt = startsAt)))
				{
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
			return curPos;
		}

        [Modifiers(Modifiers.Private | Modifiers.Final)]
        private int jjStopStringLiteralDfa_10(int pos, long active0)
        {
            // Returns -1 regardless of pos and active0.
            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Modifiers(Modifiers.Private | Modifiers.Final)]
        private int jjMoveNfa_10(int startState, int curPos)
        {
            int startsAt = 0;
            jjnewStateCnt = 4;
            int i = 1;
            jjstateSet[0] = startState;
            int kind = int.MaxValue;
            while (true)
            {
                if (++jjround == int.MaxValue)
                {
                    ReInitRounds();
                }
                if (curChar < '@')
                {
                    long l = 1L << curChar;
                    do
                    {
                        switch (jjstateSet[--i])
                        {
                            case 0:
                                // Mode 10 follows the same layout as mode 4, with kinds 37 and 36
                                // in place of 19 and 18.
                                if (kind > 37)
                                {
                                    kind = 37;
                                }
                                if ((9216L & l) != 0L)
                                {
                                    if (kind > 36)
                                    {
                                        kind = 36;
                                    }
                                }
                                // This '\r' leads to state 1, where a following '\n' makes "\r\n"
                                // one longer kind 36 match.
                                if (curChar == '\r')
                                {
                                    jjstateSet[jjnewStateCnt++] = 1;
                                }
                                break;
                            case 1:
                                if (curChar == '\n' && kind > 36)
                                {
                                    kind = 36;
                                }
                                break;
                            case 2:
                                if (curChar == '\r')
                                {
                                    jjstateSet[jjnewStateCnt++] = 1;
                                }
                                break;
                            case 3:
                                if (kind > 37)
                                {
                                    kind = 37;
                                }
                                break;
                        }
                    }
                    while (i != startsAt);
                }
                else if (curChar < '\u0080')
                {
                    long l = 1L << (curChar & 0x3f);
                    do
                    {
                        if (jjstateSet[--i] != 0)
                        {
                            continue;
                        }
                        if ((-1125899907104769L & l) != 0L)
                        {
                            kind = 37;
                        }
                    }
                    while (i != startsAt);
                }
                else
                {
                    int hiByte = curChar >> 8;
                    int i1 = hiByte >> 6;
                    long l1 = 1L << (hiByte & 0x3f);
                    int i2 = (curChar & 0xff) >> 6;
                    long l2 = 1L << (curChar & 0x3f);
                    do
                    {
                        if (jjstateSet[--i] != 0)
                        {
                            continue;
                        }
                        if (jjCanMove_0(hiByte, i1, i2, l1, l2) && kind > 37)
                        {
                            kind = 37;
                        }
                    }
                    while (i != startsAt);
                }
                if (kind != int.MaxValue)
                {
                    jjmatchedKind = kind;
                    jjmatchedPos = curPos;
                    kind = int.MaxValue;
                }
                curPos++;
                i = jjnewStateCnt;
                // If the next half is empty, no automaton state survives and the scan ends with
                // the last recorded match.
                if (i == (startsAt = 4 - (jjnewStateCnt = startsAt)))
                {
                    break;
                }
                try
                {
                    // An IOException ends the scan. The match already stored in jjmatchedKind and
                    // jjmatchedPos is kept.
                    curChar = input_stream.readChar();
                }
                catch (IOException)
                {
                    break;
                }
            }
            return curPos;
        }
    }
}
