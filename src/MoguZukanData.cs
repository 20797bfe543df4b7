/*
 * Flags for one mogu encyclopedia entry, open when Kenkou or Hukenkou is set, plus static helpers
 * that pack egg and mogu numbers into one int.
 */
using UnityEngine;

public class MoguZukanData
{

	// ↓もぐちゃん図鑑-----------------------------------------------------------
	// 新規フラグ
	public bool		IsNew = true;

	// 今年の健康診断
	public bool		Kenkou;

	// 今年の不健康診断
	public bool		Hukenkou;

	// 更新フラグ（立っていたら更新する）
	public bool		IsUpdate;


	public bool IsMoguOpen()
	{
		if (Kenkou || Hukenkou) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// The packed form is egg * 100 + mogu: GetNo(2, 15) gives 215, which GetEggNo and GetMoguNo
	/// split back into 2 and 15.
	/// </summary>
	public static int GetEggNo(int no)
	{
		int eggNo = no / 100;
		return eggNo;
	}
	public static int GetMoguNo(int no)
	{
		int moguNo = no % 100;
		return moguNo;
	}
	public static int GetNo(int eggOffset, int moguOffset)
	{
		return eggOffset * 100 + moguOffset;
	}

	/// <summary>
	/// Characters 2–3 give the egg part and characters 5–7 the mogu part, each one-based and made
	/// zero-based, so "03" and "012" give 2 * 100 + 11 = 211.
	/// </summary>
	public static int GetNo(string moguId)
	{
		int eggOffset = GetEggNo(moguId);
		int moguOffset = GetMoguNo(moguId);
		return GetNo(eggOffset, moguOffset);
	}

	public static int GetEggNo(string moguId)
	{
		string eggNo = moguId.Substring(2, 2);
		int iEggNo = int.Parse(eggNo);
		return iEggNo - 1;
	}

	public static int GetMoguNo(string moguId)
	{
		Debug.Log("moguId = " + moguId);
		string moguNo = moguId.Substring(5, 3);
		int iMoguNo = int.Parse(moguNo);
		return iMoguNo - 1;
	}
	// ↑もぐちゃん図鑑-----------------------------------------------------------
}
