/*
 * Compile-time integer constants shared across the program as fixed limits and counts.
 */
using UnityEngine;

/// <summary>
/// 定義値。
/// </summary>
public class DefineValues
{
	public const int ExFoodStockMax = 3;

	public const int ParamKindNum = 6;

	public const int ShokuzaiNum = 6;
}
