/*
 * Pairs a loaded texture with its id and a flag marking it in use.
 */
using UnityEngine;

/// <summary>
/// 食材リストのテクスチャを一括で読み込む時に使う
/// </summary>
public class ShokuzaiListTexInfo
{
    public Texture tex;
    public bool isUsed;
    public string id = string.Empty;
}
