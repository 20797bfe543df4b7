/*
 * Cache slot pairing a food id with its texture and in-use flag.
 */
using UnityEngine;

/// <summary>
/// プレートで使う画像情報リストの作成に使う
/// </summary>
public class TexInfo
{
    public string id = string.Empty;
    public Texture tex;
    public bool isUsed;
}
