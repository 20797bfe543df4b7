/*
 * Unlocks achievements through BCUtility: AchievementCheck tests its condition only for an id not
 * yet cleared, and AllAchievementPost sends cleared ones again.
 */
using UnityEngine;
using System;

public static class AchievementCode {

	public static void AchievementCheck(UserData userData, int id, Func<bool> func) {
		// func is never called for an id that is already cleared.
		if(userData.AchievementSaveDataProp.GetAchievementIsClear(id) == false) {
			if(func() == true) {
				BCUtility.UnlockAchievement(id);
			}
		}
	}

	public static void AllAchievementPost(UserData userData) {
		// Reposts every cleared achievement with id 0 to 127.
		for(int i=0; i<=127; i++) {
			if(userData.AchievementSaveDataProp.GetAchievementIsClear(i) == true) {
				BCUtility.UnlockAchievement(i);
			}
		}
	}

}
