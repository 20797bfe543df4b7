/*
 * Holds one ingredient row's name, id, No and owned count; both numbers default to -1.
 */
using UnityEngine;

/// <summary>
/// 食材リストに表示する1件分のデータ
/// </summary>
public class CShokuzaiListDispData
{
    public string name = string.Empty;
    public string id = string.Empty;
    public int No = -1;
    public int num = -1;
}
