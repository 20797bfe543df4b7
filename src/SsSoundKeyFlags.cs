/*
 * Sound key flags on separate bits, so note, volume and user data can combine in one value.
 */
using System;
[Flags]
/*
 * サウンドキーのフラグタイプ
 */
public enum SsSoundKeyFlags
{
	Note = 1 << 0,
	Volume = 1 << 1,
	UserData = 1 << 2,		// ユーザーデータを付加した時
};
