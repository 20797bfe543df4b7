public enum SsSourceObjectType
{
	Anim = 0,	// 各種パーツタイプをソースにした
	Root,		// ルートパーツ
	Null,		// ヌルパーツ
	/// <summary>
	/// Num counts the three source types; Anim is 0.
	/// </summary>
	Num,
};
