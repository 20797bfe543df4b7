/*
 * Runs the game's account, backup, restore, external-data, news and title-screen code against a
 * local server process, which IClassFixture starts once for the class. The fixture sets the
 * UNITY_WWW_*_REDIRECT variables so the game's WWW reaches that process, and hands it StaticDir,
 * where the tests write the files it serves. Each test boots a fresh game with its own data path.
 * It then drives coroutines or whole screens frame by frame through Player until a condition
 * holds, and checks stored ids, passwords, files and error codes.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>Starts the server stand-in (stubs/Server) on free loopback ports and points the game's WWW at it.</summary>
public sealed class ServerFixture : IDisposable
{
	readonly Process process;
	public readonly string StaticDir = GameHost.NewDataPath();

	/// <summary>
	/// Lets the OS choose a free loopback port by binding port 0, reads the number and releases it
	/// for the server to bind.
	/// </summary>
	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public ServerFixture()
	{
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "Game.sln"))) dir = dir.Parent;
		// After walking up to the folder holding Game.sln, this takes the most recently written
		// GameServerStandIn.dll anywhere under stubs/Server/bin; First throws if none is built.
		var dll = Directory.GetFiles(Path.Combine(dir.FullName, "stubs/Server/bin"), "GameServerStandIn.dll", SearchOption.AllDirectories)
			.OrderByDescending(File.GetLastWriteTimeUtc).First();
		int http = FreePort(), https = FreePort();
		var start = new ProcessStartInfo("dotnet", "\"" + dll + "\"") { RedirectStandardOutput = true, UseShellExecute = false };
		start.Environment["SERVER_HTTP_PORT"] = http.ToString();
		start.Environment["SERVER_HTTPS_PORT"] = https.ToString();
		start.Environment["SERVER_STATIC_DIR"] = StaticDir;
		process = Process.Start(start);
		// Standard output is redirected, so it is read asynchronously into an empty handler to
		// keep the pipe drained.
		process.OutputDataReceived += (s, e) => { };
		process.BeginOutputReadLine();
		var until = DateTime.Now.AddSeconds(60);
		while (true)
		{
			// Polls the HTTPS port every 200 ms until a connection succeeds. After 60 seconds the
			// exception filter turns false, so the SocketException escapes and the fixture fails.
			try { using (new TcpClient("127.0.0.1", https)) break; }
			catch (SocketException) when (DateTime.Now < until) { System.Threading.Thread.Sleep(200); }
		}
		// Set only once the server accepts connections; they point the game's HTTP and HTTPS
		// requests at the two local ports.
		Environment.SetEnvironmentVariable("UNITY_WWW_HTTP_REDIRECT", "127.0.0.1:" + http);
		Environment.SetEnvironmentVariable("UNITY_WWW_HTTPS_REDIRECT", "127.0.0.1:" + https);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("UNITY_WWW_HTTP_REDIRECT", null);
		Environment.SetEnvironmentVariable("UNITY_WWW_HTTPS_REDIRECT", null);
		process.Kill(true);
	}
}

// The title screen and the game's own services against the server stand-in.
public class ServerTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;
	public ServerTests(ServerFixture server) { this.server = server; }

	/// <summary>
	/// Drives a service coroutine to its end: it runs on SystemScene.ForCoroutineObj, and Player
	/// advances until the wrapper reports completion. The test fails if the 3000 limit passes
	/// first.
	/// </summary>
	static void Run(IEnumerator routine)
	{
		bool done = false;
		SystemScene.ForCoroutineObj.StartCoroutine(Wrap(routine, () => done = true));
		Assert.True(Player.RunUntil(() => done, 3000));
	}
	static IEnumerator Wrap(IEnumerator routine, Action onDone)
	{
		yield return routine;
		onDone();
	}

	/// <summary>
	/// Dialog messages whose text equals their id, for the message lookups of the upload-complete
	/// step and the external-data loader.
	/// </summary>
	static DialogMsgDataList Messages()
	{
		var dmdl = new DialogMsgDataList();
		foreach (var id in new[] { "gamen09_000", "gamen09_100", "gamen09_208", "gamen09_303" })
			dmdl.Data.Add(new DialogMsgData { Id = id, Msg = id });
		return dmdl;
	}

	static void CreateAccount()
	{
		var cus = new CreateUserService();
		Run(cus.CreateUserBgs(TransUtil.GameId, string.Empty, m => { }, r => { }));
		Assert.False(cus.CheckCreateResultError);
	}

	static string Backup()
	{
		var dss = new DataStorageService();
		// Uploads the current raw save data, then completes the upload. The completion result
		// carries the password that restore needs, which is stored with WritePassword and
		// returned.
		Run(dss.UploadDataBgs(CreateUserService.ReadBgsToken(), GameDataInstance.TryLoad().GetRawUserData(), m => { }, r => { }));
		Assert.False(dss.CheckUploadResultErrorBgs);
		Run(dss.UploadComleteBgs(Messages(), CreateUserService.ReadBgsToken(), m => { }, r => { }));
		Assert.False(dss.CheckUploadCompleteResultErrorBgs);
		string pass = dss.CheckUploadCompleteResultBgs.entities.password;
		CreateUserService.WritePassword(pass);
		return pass;
	}

	[Fact]
	public void CreateUserStoresTheTokenAndTheUserId()
	{
		GameHost.Boot();
		// A fresh data path has no stored user id, so this reads as an empty string; creation then
		// stores a nine-digit id and a token.
		Assert.Equal("", CreateUserService.ReadUserId());
		CreateAccount();
		Assert.Matches("^[0-9]{9}$", CreateUserService.ReadUserId());
		Assert.NotEqual("", CreateUserService.ReadBgsToken());
	}

	[Fact]
	public void BackupStoresThePasswordAndRestoreBringsTheDataBack()
	{
		GameHost.Boot();
		CreateAccount();
		// The value is 11 before the backup and 22 after it, so reading 11 after restoring shows
		// the data came from the backup.
		GameHost.User.OshiraseVersionInt = 11;
		string pass = Backup();
		Assert.Equal(12, pass.Length);
		Assert.Equal(pass, CreateUserService.ReadPassWord());

		GameHost.User.OshiraseVersionInt = 22;
		var dss = new DataStorageService();
		Run(dss.GetDownloadUrlBgs(SystemScene.ForCoroutineObj, CreateUserService.ReadBgsToken(), pass, CreateUserService.ReadUserId(), m => { }, r => { }));
		Assert.False(dss.CheckDownloadUrlResultErrorBgs);
		Run(dss.DownloadComleteBgs(CreateUserService.ReadBgsToken(), CreateUserService.ReadUserId(), m => { }, r => { }));
		Assert.False(dss.CheckDownloadCompleteResultErrorBgs);
		byte[] data = dss.CheckDownloadUrlResultBgs.CheckDownloadData;
		Assert.True(data.Length >= 10000);

		// As the restore handler and then the title screen do.
		var ud = AppHelper.GetUserData();
		ud.HukugenFlag = true;
		ud.RawSaveData = data;
		// Mirrors the restore handler and the title screen; after SetRawUserData, GetUserData
		// reports the backed-up value.
		GameDataInstance.TryLoad().SetRawUserData(ud.RawSaveData);
		Assert.Equal(11, AppHelper.GetUserData().OshiraseVersionInt);
	}

	[Fact]
	public void RestoreWithAWrongPasswordFailsWithTheClientsCode()
	{
		GameHost.Boot();
		CreateAccount();
		Backup();
		var dss = new DataStorageService();
		// A 12-character password that differs from the stored one; the server's refusal appears
		// as 40007 in ErrorCode.
		Run(dss.GetDownloadUrlBgs(SystemScene.ForCoroutineObj, CreateUserService.ReadBgsToken(), "WRONGPASSWRD", CreateUserService.ReadUserId(), m => { }, r => { }));
		Assert.True(dss.CheckDownloadUrlResultErrorBgs);
		Assert.Equal(40007, dss.ErrorCode);
	}

	/// <summary>
	/// Checksum computed as the loader computes it, so a manifest row built from it matches the
	/// served file.
	/// </summary>
	static string Md5(byte[] data) { return ExternalDataLoader.GetMd5(data, "YOUR_SALT_HERE"); }

	/// <summary>
	/// Writes StaticDir/app/release/Manifest.and: first a row of AppVersion and a base URL with a
	/// fresh random folder, then one row per file giving path, a middle field and checksum. Each
	/// file's bytes go under StaticDir at the base URL's path plus the file path, e.g.
	/// files/&lt;guid&gt;/ja/Extra.unity3d. With no arguments, only the version row is written.
	/// </summary>
	void WriteManifest(params (string path, byte[] data, string md5)[] files)
	{
		string dir = Path.Combine(server.StaticDir, "app/release");
		Directory.CreateDirectory(dir);
		var rows = new System.Collections.Generic.List<string> { AppHelper.AppVersion + ",https://downloads.example/files/" + Guid.NewGuid().ToString("N") };
		foreach (var f in files)
		{
			string file = Path.Combine(server.StaticDir, rows[0].Split(',')[1].Substring("https://downloads.example/".Length) + f.path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllBytes(file, f.data);
			rows.Add(f.path + ",20261213/v2/x," + f.md5);
		}
		File.WriteAllText(Path.Combine(dir, "Manifest.and"), string.Join("\n", rows) + "\n");
	}

	static ExternalDataLoader LoadExternalData()
	{
		// Messages and the MesWin05/06 prefabs are put in place before loading starts, for any
		// window the loader opens.
		GameHost.Sys.DialogMsgDataListProp = Messages();
		GameHost.MessageWindowPrefabs();
		var loader = SystemScene.ExtDataLoader;
		loader.LoadExternaiData(SystemScene.ForCoroutineObj, true);
		// The title screen calls UpdateLoading every frame.
		Player.RunUntil(() => { loader.UpdateLoading(SystemScene.ForCoroutineObj); return loader.IsError || AppHelper.GetUserData().IsUseDLC; }, 300);
		// The RunUntil result is not asserted here; callers check IsError and ErrorCode
		// themselves.
		return loader;
	}

	[Fact]
	public void ExternalDataIsDownloadedIntoDataAndRecorded()
	{
		GameHost.Boot();
		var bytes = System.Text.Encoding.UTF8.GetBytes("external data " + Guid.NewGuid());
		WriteManifest(("/ja/Extra.unity3d", bytes, Md5(bytes)));
		var loader = LoadExternalData();
		Assert.False(loader.IsError, "error " + loader.ErrorCode);
		Assert.Equal(bytes, File.ReadAllBytes(ExternalDataLoader.GetExtDataRootPath() + "/ja/Extra.unity3d"));
		Assert.True(ExternalDataLoader.GetIsUseExtData("ja/Extra.unity3d"));
		Assert.True(AppHelper.GetUserData().IsUseDLC);
	}

	[Fact]
	public void ALostFileIsDownloadedAgainWhenUpdating()
	{
		GameHost.Boot();
		var bytes = System.Text.Encoding.UTF8.GetBytes("external data " + Guid.NewGuid());
		WriteManifest(("/ja/Extra.unity3d", bytes, Md5(bytes)));
		var loader = LoadExternalData();
		string file = ExternalDataLoader.GetExtDataRootPath() + "/ja/Extra.unity3d";
		// The file is deleted after a successful load, so the second LoadExternaiData has to
		// notice it is missing and download it again.
		File.Delete(file);
		foreach (var id in new[] { "gamen09_103", "gamen09_206" })
			GameHost.Sys.DialogMsgDataListProp.Data.Add(new DialogMsgData { Id = id, Msg = id });

		loader.LoadExternaiData(SystemScene.ForCoroutineObj, true);
		Assert.True(Player.RunUntil(() => { loader.UpdateLoading(SystemScene.ForCoroutineObj); return loader.IsError || File.Exists(file); }, 300));
		Assert.False(loader.IsError, "error " + loader.ErrorCode);
		Assert.Equal(bytes, File.ReadAllBytes(file));
	}

	[Fact]
	public void AFileWhoseMd5DoesNotMatchGives10006()
	{
		GameHost.Boot();
		var bytes = System.Text.Encoding.UTF8.GetBytes("broken " + Guid.NewGuid());
		// The manifest lists the checksum of the single byte 1, not of the served bytes, so the
		// check fails with 10006.
		WriteManifest(("/ja/Broken.unity3d", bytes, Md5(new byte[] { 1 })));
		var loader = LoadExternalData();
		Assert.True(loader.IsError);
		Assert.Equal(10006, loader.ErrorCode);
	}

	[Fact]
	public void NewsKeyIsStoredOnce()
	{
		GameHost.Boot();
		string key = "news" + Guid.NewGuid().ToString("N");
		Directory.CreateDirectory(Path.Combine(server.StaticDir, "walk"));
		// One line holding a key and a page URL; the info host is reached through the HTTP
		// redirect set by the fixture.
		File.WriteAllText(Path.Combine(server.StaticDir, "walk/nmw_and_ja.txt"), key + ",http://info.example/page.html");
		var loader = SystemScene.ExtDataLoader;
		loader.StartDownloadInfoData("http://info.example/walk/nmw_and_ja.txt");
		Assert.True(Player.RunUntil(() => loader.IsInfoLoaded, 100));
		loader.TryFetchInfoData();
		Assert.Equal(key, PlayerPrefs.GetString("infoKey", ""));
		Assert.Equal("http://info.example/page.html", loader.GetInfoPath());
	}
	/// <summary>The title screen's prefab, with the named children and the materials that TitleScene looks up.</summary>
	static void PlaceTitle(Material title)
	{
		// Placed through Boot's assets callback so these exist before MainScene loads the title;
		// the caller's title material carries a 640×960 texture.
		Resources.PlaceAsset("ja/Images/title/Material/title_ja", title);
		Resources.PlaceAsset("ja/Images/gamen/Materials/gamen_all_00_ja", new Material((Shader)null));
		GameHost.Prefab("common/Prefabs/Scenes/TitleSceneRoot", new[] { typeof(TitleScene) },
			("BtnMoreGames", new[] { typeof(SimplePolygon) }), ("BtnReview", new[] { typeof(SimplePolygon) }),
			("TouchToStart", new[] { typeof(SimplePolygon) }), ("NowLoading", new[] { typeof(SimplePolygon) }),
			("NLDot1", new[] { typeof(SimplePolygon) }), ("NLDot2", new[] { typeof(SimplePolygon) }), ("NLDot3", new[] { typeof(SimplePolygon) }),
			("Info", new[] { typeof(SimplePolygon) }), ("TitleTexture", new[] { typeof(SimplePolygon) }),
			("ExtDataVersion", new[] { typeof(TextMesh) }));
	}

	// Title screen
	[Fact]
	public void TheTitleMakesTheAccountLoadsTheDataAndATouchStartsTheMainScreen()
	{
		// The manifest has only the version row, so the loader has nothing to download.
		WriteManifest();
		GameHost.Boot(assets: () => PlaceTitle(new Material((Shader)null) { mainTexture = new Texture2D(640, 960, TextureFormat.RGBA32, false) }));
		var screen = GameHost.Sys.CurrentScene;
		var touchToStart = screen.transform.Find("TouchToStart").GetComponent<SimplePolygon>();
		Assert.True(Player.RunUntil(() => touchToStart.visible, 300));
		Assert.NotEqual("", CreateUserService.ReadUserId());
		Assert.True(GameHost.Sys.gameDataLoader.IsLoaded());
		Assert.False(SystemScene.ExtDataLoader.IsError, "error " + SystemScene.ExtDataLoader.ErrorCode);

		// A touch beginning at the centre of the 640×960 title starts the main screen. The name is
		// checked by prefix because an instantiated prefab's name ends in "(Clone)".
		Input.touches = new[] { new Touch { position = new Vector2(320, 480), phase = TouchPhase.Began } };
		Assert.True(Player.RunUntil(() => GameHost.Sys.CurrentScene != screen, 60));
		Assert.StartsWith("common/Prefabs/Scenes/IkuseiSceneRoot", GameHost.Sys.CurrentScene.name);
	}

	[Fact]
	public void ASlowAccountCreationDoesNotTurnALoadedManifestInto10007()
	{
		WriteManifest();
		GameHost.Boot(assets: () => PlaceTitle(new Material((Shader)null) { mainTexture = new Texture2D(640, 960, TextureFormat.RGBA32, false) }));
		var screen = GameHost.Sys.CurrentScene;
		var title = screen.GetComponent<TitleScene>();
		// The private loadStartDate is read by reflection; it stays DateTime.MinValue until the
		// manifest request stamps it.
		var start = typeof(TitleScene).GetField("loadStartDate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		// The manifest request stamps the timer; the account is created on the following frames, here
		// more than 3 s later.
		Assert.True(Player.RunUntil(() => (DateTime)start.GetValue(title) != DateTime.MinValue, 300));
		// Blocks the test thread without running frames, so more than 3 s of clock time pass
		// before the account creation runs.
		System.Threading.Thread.Sleep(3200);
		var touchToStart = screen.transform.Find("TouchToStart").GetComponent<SimplePolygon>();
		Assert.True(Player.RunUntil(() => touchToStart.visible, 300));
		// Despite the gap, the loaded manifest still counts as loaded and no 10007 error is set.
		Assert.True(SystemScene.ExtDataLoader.IsLoaded);
		Assert.False(SystemScene.ExtDataLoader.IsError, "error " + SystemScene.ExtDataLoader.ErrorCode);
	}
}
