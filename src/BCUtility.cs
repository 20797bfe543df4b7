/*
 * Static calls that take leaderboard or achievement ids, plus a private check that returns false.
 */
using UnityEngine;

public class BCUtility
{
		public BCUtility ()
		{

		}

		static bool pankiaUsingCheck ()
		{
				return false;
		}

		public static void PostLeaderboardScore (int leaId, int score)
		{
		}

		public static void PostLeaderboardTimeScore (int leaId, int score)
		{
		}

		public static void UnlockAchievement (int achId)
		{
		}
}
