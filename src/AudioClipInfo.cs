/*
 * Holds one sound-effect clip and a pool of maxSENum SEInfo slots for overlapping plays. The
 * constructor puts every slot in stockList, keyed by its index and starting at initVolume, and
 * leaves playingList empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 重ねて鳴らすSEのクリップと、鳴らせる数だけのSEInfo(再生中と待機中)。
/// </summary>
public class AudioClipInfo {
	public AudioClip clip;
	public float initVolume;
	public List<SEInfo> playingList = new List<SEInfo>();
	public SortedList<int, SEInfo> stockList = new SortedList<int, SEInfo>();

	public AudioClipInfo(int maxSENum, float initVolume) {
		this.initVolume = initVolume;
		for (int i = 0; i < maxSENum; i++) {
			SEInfo si = new SEInfo();
			si.index = i;
			si.volume = initVolume;
			stockList.Add(i, si);
		}
	}
}
