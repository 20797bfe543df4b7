/*
 * Tests booting and saving through GameHost, and the ByteStorage format of the save file. ReadFile
 * parses a file with ByteStorage.Read, so calling it bare asserts that the file is readable.
 */
using System;
using System.IO;
using Xunit;

// Boot and save, through the host; the save file's ByteStorage (XOR, CRC) and its fallbacks.
public class SaveTests
{
	static ByteStorage ReadFile(string path)
	{
		var bs = new ByteStorage();
		using (var fs = File.OpenRead(path)) bs.Read(fs);
		return bs;
	}

	// The run ends as the start's does (Application.Quit, then OnApplicationQuit) and the game saves.
	[Fact]
	public void FirstBootCreatesTheSaveTheRunsEndSavesAndTheSecondLoadsIt()
	{
		// Boot with no path creates a new data folder and returns it, and the save is written
		// during that first boot.
		string dir = GameHost.Boot();
		string save = Path.Combine(dir, "savedata");
		Assert.True(File.Exists(save));
		ReadFile(save);
		GameHost.User.OshiraseVersionInt = 4242;
		// Quit, then run frames until the player stops, so the save from OnApplicationQuit is on
		// disk before the second boot reads it.
		UnityEngine.Application.Quit();
		UnityEngine.Player.Run(int.MaxValue);

		GameHost.Boot(dir);
		Assert.Equal(4242, GameHost.User.OshiraseVersionInt);
	}

	[Fact]
	public void CharactersRoundTripThroughByteStorage()
	{
		GameHost.Boot();
		GameHost.GiveNamekoData();
		var user = GameHost.User;
		int start = user.NamekoNum;
		user.AppearNameko("nmk_00000", TeamManager.EnumTeamNo.First);
		user.AppearNameko("nmk_00001", TeamManager.EnumTeamNo.Hoketu);
		user.GetNameko(start + 1).IsOkiniiri = true;
		Assert.True(user.GetNameko(start + 1).TryPickUp("sozai_000"));
		user.NamekoZukanList[UserData.EggNumMax + 1].State = NamekoZukanData.OpenState.New; // a kind past the first row of records
		user.NamekoZukanList[UserData.EggNumMax + 1].OpenLevel = 2;

		var bs = new ByteStorage();
		// The save is written to a stream and read back as a file would be, then loaded into a new
		// UserData.
		user.SaveData(bs);
		var stream = new MemoryStream();
		bs.Write(stream);
		stream.Position = 0;
		var read = new ByteStorage();
		read.Read(stream);
		var loaded = new UserData();
		loaded.Awake();
		loaded.LoadData(read, true);

		Assert.Equal(start + 2, loaded.NamekoNum);
		Assert.Equal(1, loaded.GetNameko(start + 1).LocalNo);
		Assert.Equal(TeamManager.EnumTeamNo.Hoketu, loaded.GetNameko(start + 1).TeamNo);
		Assert.True(loaded.GetNameko(start + 1).IsOkiniiri);
		Assert.False(loaded.GetNameko(start).IsOkiniiri);
		Assert.Equal(1, loaded.GetNameko(start + 1).GetUsingYoukiNum(0));
		Assert.Equal((NamekoZukanData.OpenState.New, 2), (loaded.NamekoZukanList[UserData.EggNumMax + 1].State, loaded.NamekoZukanList[UserData.EggNumMax + 1].OpenLevel));
		// Kind 1's entry was never changed and loads as Close, so only the changed entry carries
		// state.
		Assert.Equal(NamekoZukanData.OpenState.Close, loaded.NamekoZukanList[1].State);
	}

	[Fact]
	public void AWrongCrcIsRefusedAndTheBootFallsBackToThePreviousSave()
	{
		string dir = GameHost.Boot();
		GameHost.User.OshiraseVersionInt = 7;
		GameHost.Save();
		GameHost.User.OshiraseVersionInt = 8;
		GameHost.Save();
		string save = Path.Combine(dir, "savedata");
		byte[] bytes = File.ReadAllBytes(save);
		// Flipping the last byte means the CRC no longer matches, so Read throws.
		bytes[bytes.Length - 1] ^= 0xFF;
		File.WriteAllBytes(save, bytes);
		Assert.Throws<Exception>(() => ReadFile(save));

		// Boot falls back to the save before the last one, which holds 7.
		GameHost.Boot(dir);
		Assert.Equal(7, GameHost.User.OshiraseVersionInt);
	}

	[Fact]
	public void NoReadableSaveStartsFresh()
	{
		string dir = GameHost.NewDataPath();
		// Two bytes cannot be read as a save, so boot starts fresh with three characters and
		// writes a readable save over them.
		File.WriteAllBytes(Path.Combine(dir, "savedata"), new byte[] { 1, 2 });
		GameHost.Boot(dir);
		Assert.Equal(0, GameHost.User.OshiraseVersionInt);
		Assert.Equal(3, GameHost.User.NamekoNum);
		ReadFile(Path.Combine(dir, "savedata"));
	}
}
