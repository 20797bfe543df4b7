/*
 * Draws pseudo-random integers from a single static MT19937 state shared by all callers. The state
 * is seeded lazily from Environment.TickCount on first use, and it is refilled in blocks of 624
 * words, which are then tempered one at a time.
 */
using System;

/// <summary>
/// メルセンヌ・ツイスタ(MT19937)による乱数。
/// </summary>
public static class RandomUtil {
	private const int N = 624;
	private const int M = 397;
	private static readonly uint[] mt = new uint[N];
	/// <summary>
	/// N + 1 marks a state that has never been seeded; N means the current block of 624 words is
	/// used up.
	/// </summary>
	private static int mti = N + 1;

	private static void init(uint seed) {
		mt[0] = seed;
		for (mti = 1; mti < N; mti++) {
			mt[mti] = (uint)(1812433253 * (mt[mti - 1] ^ (mt[mti - 1] >> 30)) + mti);
		}
	}

	private static uint next() {
		if (mti >= N) {
			if (mti == N + 1) {
				// Seeding happens only once, so every later refill continues the same sequence.
				init((uint)Environment.TickCount);
			}
			for (int k = 0; k < N; k++) {
				uint y = (mt[k] & 0x80000000) | (mt[(k + 1) % N] & 0x7fffffff);
				mt[k] = mt[(k + M) % N] ^ (y >> 1) ^ (((y & 1) != 0) ? 0x9908b0df : 0u);
			}
			mti = 0;
		}
		uint r = mt[mti++];
		r ^= r >> 11;
		r ^= (r << 7) & 0x9d2c5680;
		r ^= (r << 15) & 0xefc60000;
		r ^= r >> 18;
		return r;
	}

	/// <summary>
	/// 0 から max-1 までの乱数。
	/// </summary>
	public static int GetMTRandomInt(int max) {
		// The 32-bit output is reduced modulo max; for example, max 6 gives 0 to 5. A max of 0
		// throws DivideByZeroException.
		return (int)(next() % (uint)max);
	}
}
