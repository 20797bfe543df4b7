/*
 * Game settings: the selected BGM, None (-1) by default, and BGM and SE volumes starting at
 * maxVol, 5.
 */
using UnityEngine;

public class ConfigSaveData
{
	private const int	maxVol						= 5;

	public enum EnumBgm {
		None	= -1,
		Bgm1	= 1,
		Bgm2,
		Bgm3,
		Bgm4,
		Bgm5,
	};

	//ゲーム設定
	public EnumBgm				Bgm					= EnumBgm.None;
	public int					BgmVol				= maxVol;
	public int					SeVol				= maxVol;
}
