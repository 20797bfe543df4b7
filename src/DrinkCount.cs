/*
 * Counts uses per DrinkKind, one int slot for each value below Num. AddDrinkCount increments and
 * stops at Int32.MaxValue, SetDrinkCount overwrites, and GetDrinkCount returns -1 for kinds at or
 * above Num.
 */
using UnityEngine;

public class DrinkCount
{
	public enum DrinkKind
	{
		HukenkouDrinkShou = 0,
		HukenkouDrinkDai,
		KenkouDrinkShou,
		KenkouDrinkDai,
		JitanDrinkShou,
		JitanDrinkDai,
		OtokuDrinkShou,
		OtokuDrinkDai,
		Num
	}

	private int[] count = new int[(int)DrinkKind.Num];

	public void AddDrinkCount(DrinkKind kind)
	{
		int index = (int)kind;
		if (index >= (int)DrinkKind.Num) { return; }

		if (count[index] < System.Int32.MaxValue)
		{
			count[index]++;
		}
	}

	public void SetDrinkCount(DrinkKind kind, int n)
	{
		int index = (int)kind;
		if (index >= (int)DrinkKind.Num) { return; }

		count[index] = n;
	}

	public int GetDrinkCount(DrinkKind kind)
	{
		int index = (int)kind;
		if (index >= (int)DrinkKind.Num) { return -1; }

		return count[index];
	}
}
