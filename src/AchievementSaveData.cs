/*
 * Stores up to 127 achievement clear flags in one array. The first pair of accessors takes a
 * one-based achievement ID, and the second pair takes a zero-based index into the same array.
 */
using UnityEngine;

// 実績クリアデータ
public class AchievementSaveData {

	const int AchievementMaxSum = 127;

	bool[]	clearFlag		= new bool[AchievementMaxSum];

	/// <summary>
	/// 実績のクリアフラグの書き換え
	/// </summary>
	/// <param name="id">実績ID（クリアフラグclearFlagの添え字番号+1）</param>
	/// <param name="isClear">なりたい値</param>
	public bool SetAchievementIsClear (int id, bool isClear) {
		// ID 1 maps to slot 0 and ID 127 to slot 126; ID 0 or 128 makes the method return false
		// and writes nothing.
		int convId = id - 1;
		if (convId < 0 || convId >= AchievementMaxSum) {
			return false;
		}
		clearFlag [convId] = isClear;
		return true;
	}

	/// <summary>
	/// 実績のクリアフラグの返送
	/// </summary>
	/// <param name="id">実績ID（クリアフラグclearFlagの添え字番号+1）</param>
	public bool GetAchievementIsClear (int id) {
		int convId = id - 1;
		// Out-of-range IDs read as false, the same as an uncleared achievement.
		if (convId < 0 || convId >= AchievementMaxSum) {
			return false;
		}
		return clearFlag [convId];
	}



	/// <summary>
	/// 実績のクリアフラグの書き換え
	/// </summary>
	/// <param name="id">クリアフラグclearFlagの添え字番号</param>
	/// <param name="isClear">なりたい値</param>
	public bool SetAchievementSaveDataIsClear (int id, bool isClear) {
		int convId = id;
		if (convId < 0 || convId >= AchievementMaxSum) {
			return false;
		}
		clearFlag [convId] = isClear;
		return true;
	}

	/// <summary>
	/// 実績のクリアフラグの返送
	/// </summary>
	/// <param name="id">クリアフラグclearFlagの添え字番号</param>
	public bool GetAchievementSaveDataIsClear (int id) {
		int convId = id;
		if (convId < 0 || convId >= AchievementMaxSum) {
			return false;
		}
		return clearFlag [convId];
	}
}
