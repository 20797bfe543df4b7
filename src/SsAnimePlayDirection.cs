/// <summary>
/// Playback directions: forward, reverse, and round trips starting in either direction.
/// </summary>
public enum SsAnimePlayDirection
{
	Forward = 0,
	Reverse,
	RoundTrip,
	ReverseRoundTrip,
};
