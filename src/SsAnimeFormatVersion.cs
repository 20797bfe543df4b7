// 再生バージョン(コード埋め込み変換された値を直接参照しているので注意)
public enum SsAnimeFormatVersion
{
    /// <summary>
    /// Values rise in the same order as the versions named, so comparing two values orders them by
    /// version.
    /// </summary>
    V100	= 65648,
    V199	= 104704,
    V200	= 131072,
    V300	= 196608,
    V315	= 201984,
    V320	= 204800,
    V332    = 209408,
    V400	= 262144
};
