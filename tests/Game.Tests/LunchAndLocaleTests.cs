/*
 * Tests ReizoukoList.CalcHakenSecond and the language-dependent string helpers. Language is
 * switched through the process-wide UNITY_SYSTEM_LANGUAGE variable. The constructor and Dispose
 * clear it, so each test starts with it unset, which LanguageChecker treats as Japanese.
 */
using System;
using System.Collections.Generic;
using LocalExt;
using Xunit;

// Packed lunch time and localisation.
public class LunchAndLocaleTests : IDisposable
{
	public LunchAndLocaleTests() { Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null); }
	public void Dispose() { Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null); }

	static RyouriDispData Lunch(int haramochi, int portions) { return new RyouriDispData { haramochi = haramochi, ObentouNum = portions }; }

	[Fact]
	public void HakenSecondIs900PlusFullnessTimes900PerPortion()
	{
		Assert.Equal(900, ReizoukoList.CalcHakenSecond(new List<RyouriDispData>()));
		// Each entry adds haramochi × 900 × ObentouNum to a 900 base: 900 + 2×900×3 + 1×900×1 =
		// 900 + 5400 + 900 = 7200.
		Assert.Equal(900 + 2 * 900 * 3 + 1 * 900 * 1, ReizoukoList.CalcHakenSecond(new List<RyouriDispData> { Lunch(2, 3), Lunch(1, 1) }));
	}

	[Fact]
	public void HakenSecondIsCappedAt36000()
	{
		// Without a cap this would be 900 + 90000 + 900 = 91800, so the result is clamped to
		// 36000.
		Assert.Equal(36000, ReizoukoList.CalcHakenSecond(new List<RyouriDispData> { Lunch(10, 10), Lunch(1, 1) }));
	}

	[Fact]
	public void LanguageFollowsTheSystemLanguage()
	{
		Assert.True(LanguageChecker.IsJapanese);
		Assert.Equal("ja/", AppHelper.GetLocaleDirName());
		Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "English");
		Assert.False(LanguageChecker.IsJapanese);
		Assert.Equal("en/", AppHelper.GetLocaleDirName());
	}

	[Fact]
	public void KaigyouWrapsJapaneseByCountEnglishAtSpacesAndLeavesShortTextAlone()
	{
		// In Japanese the first limit applies: 3 characters within a limit of 3 come back as they
		// are, 10 with a limit of 4 gain newlines, and a negative limit leaves the text whole.
		Assert.Equal("あいう", "あいう".Kaigyou(3, 10));
		string wrapped = "あいうえおかきくけこ".Kaigyou(4, 10);
		Assert.Equal("あいうえおかきくけこ", wrapped.Replace(Environment.NewLine, ""));
		Assert.Contains(Environment.NewLine, wrapped);
		Assert.All(wrapped.Split(Environment.NewLine), line => Assert.True(line.Length <= 4));
		Assert.Equal("あいうえおかきくけこ", "あいうえおかきくけこ".Kaigyou(-1, 10));
		Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "English");
		// In English the second limit (10) applies and breaks only at spaces. The 20-character
		// word stays on its own line, and a 36-character run with no space is not split.
		Assert.Equal(string.Join(Environment.NewLine, "Supercalifragilistic", "is a long", "word here"), "Supercalifragilistic is a long word here".Kaigyou(19, 10));
		Assert.Equal("abcdefghijklmnopqrstuvwxyz0123456789", "abcdefghijklmnopqrstuvwxyz0123456789".Kaigyou(19, 10));
	}

	[Fact]
	public void ShouryakuCutsToTheLimitOfTheLanguage()
	{
		// Japanese cuts to the first limit plus an ellipsis, English to the second.
		Assert.Equal("abcde…", "abcdefg".Shouryaku(5, 3));
		Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "English");
		Assert.Equal("abc…", "abcdefg".Shouryaku(5, 3));
	}
}
