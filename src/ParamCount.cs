/*
 * Keeps a running total per ParamKind below Num. AddParamCount adds n, or stores Int32.MaxValue if
 * count + n is not below it. SetParamCount overwrites, and GetParamCount returns -1 for kinds at
 * or above Num.
 */
using UnityEngine;

public class ParamCount
{
	public enum ParamKind
	{
		Ohukuro = 0,
		Hosonaga,
		Stamina,
		Sweet,
		Spicy,
		Rich,
		Num
	}

	private int[] count = new int[(int)ParamKind.Num];

	public void AddParamCount(ParamKind kind, int n)
	{
		int index = (int)kind;
		if (index >= (int)ParamKind.Num) { return; }

		if (count[index] + n < System.Int32.MaxValue)
		{
			count[index] += n;
		}
		else
		{
			count[index] = System.Int32.MaxValue;
		}
	}

	public void SetParamCount(ParamKind kind, int n)
	{
		int index = (int)kind;
		if (index >= (int)ParamKind.Num) { return; }

		count[index] = n;
	}

	public int GetParamCount(ParamKind kind)
	{
		int index = (int)kind;
		if (index >= (int)ParamKind.Num) { return -1; }

		return count[index];
	}
}
