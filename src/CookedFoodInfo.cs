/*
 * Bundles one cooked result: a Num value and its FoodData.
 */
using UnityEngine;

/// <summary>
/// 調理した食材の内容を保持しておくクラス
/// </summary>
public class CookedFoodInfo
{
    public int Num;
    public FoodData Fd;
    
    public CookedFoodInfo()
    {
    }
}
