/// <summary>
/// データ行の種類(Type)。0 テキスト、1 画像、2 アニメ の次の値が見出し。
/// </summary>
public enum FormatType {
	SUBJECT = 3,
}
