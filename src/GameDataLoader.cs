/*
 * Queues asynchronous loads of game data tables into ResourceLoaders. Each load has a callback
 * that stores its result on SystemScene. Built-in tables go to allLoaders, and external quest
 * files go to extLoaders. IsLoaded reports completion only when both sets are done. For several
 * tables, an external .unity3d file (flag false) takes precedence over the resource version (flag
 * true) when ExternalDataLoader says to use it. StartLoading runs once until Unload clears
 * IsAssetLoaded.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// ゲームデータを読み込むためのクラス
/// </summary>
public class GameDataLoader
{
	/// <summary>
	/// リソースイベントファイルの数
	/// </summary>
	private const int resourceEventFileNum = 14;

	/// <summary>
	/// SystemSceneオブジェクトのキャッシュ。
	/// </summary>
	private SystemScene systemScene;

	// 資源ファイル
	private ResourceLoaders allLoaders = new ResourceLoaders();

	// 外部資源ファイル
	private ResourceLoaders extLoaders = new ResourceLoaders();

	/// <summary>
	/// ローダーを開始する。
	/// </summary>
	public void StartLoading(MonoBehaviour mb)
	{
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		if (systemScene.IsAssetLoaded == true)
		{
			// 読み込み済み
			return;
		}

		InvokeLoadingInner(mb, allLoaders, systemScene);
		InvokeLoadingExt(mb, extLoaders, systemScene);
		
		// The flag is set right after queuing, not after the loads complete; IsLoaded tells when
		// they finish.
		systemScene.IsAssetLoaded = true;
	}

	/// <summary>
	/// アンロードする。
	/// </summary>
	public void Unload()
	{
		this.allLoaders.UnloadAll();
		this.extLoaders.UnloadAll();
		// systemScene is null if StartLoading was never called.
		if (systemScene != null) systemScene.IsAssetLoaded = false;
	}

	/// <summary>
	/// 内部リソース資源ファイルを非同期ロードする
	/// </summary>
	public static void InvokeLoadingInner(MonoBehaviour mb, ResourceLoaders loaders, SystemScene setTarget)
	{
		string prefix = "common/";
		string dir = string.Empty;
		// dir is the locale-specific prefix, and prefix marks shared tables.
		dir = AppHelper.GetLocaleDirName();
		
		// ロード処理追加
		int addSeNameNumber = 0;
		
		// With number 0 this gives "common/Audios/Effects/mgs_add_se00.wav.unity3d".
		string name = string.Format("common/Audios/Effects/mgs_add_se{0:D2}.wav.unity3d", addSeNameNumber);
		UnityEngine.Debug.Log("140217_InvokeLoadingInner()");
		// 追加SEが外部データにあるか
		if (ExternalDataLoader.GetIsUseExtData(name)) 
		{
			UnityEngine.Debug.Log("140217_GetIsExtData() == true");
			// ダウンロードして読み込む
			loaders.AddLoader<AudioClip>(mb, name, false, (AudioClip res) =>
			                             {
				// The lambda captures addSeNameNumber, which is still 0 when the clip arrives.
				SystemScene.aamc.LoadAddSe(addSeNameNumber, res);
			});
			
		}
		
		if (ExternalDataLoader.GetIsUseExtData(dir + "OshiraseDataExt.unity3d"))
		{
			// The existing external list is cleared before its replacement is queued.
			setTarget.ClearOshiraseDataListExt();
			loaders.AddLoader<OshiraseDataList>(mb, dir + "OshiraseDataExt.unity3d", false, (OshiraseDataList res) => {
				setTarget.OshiraseDataListExtProp = res;
			});
		}
		// The inner notice table is always loaded, whether or not the external one is.
		loaders.AddLoader<OshiraseDataList>(mb, dir + "OshiraseDataInner", true, (OshiraseDataList res) => {
			setTarget.OshiraseDataListInnerProp = res;
		});

        loaders.AddLoader<QuestInfoDataList>(mb, dir + "QuestInfoData", true, (QuestInfoDataList res) =>
        {
			setTarget.QuestInfoDataListProp = res;
		});

        loaders.AddLoader<QuestProEpiDataList>(mb, dir + "QuestProEpiData", true, (QuestProEpiDataList res) =>
        {
			setTarget.QuestProEpiDataListProp = res;
		});

		loaders.AddLoader<TutorialDataList>(mb, dir + "TutorialData", true, (TutorialDataList res) => {
			setTarget.TutorialDataListProp = res;
		});

		loaders.AddLoader<KamishibaiDataList>(mb, dir + "KamishibaiData", true, (KamishibaiDataList res) => {
			setTarget.KamishibaiDataListProp = res;
		});

		loaders.AddLoader<ShokuzaiDataList>(mb, dir + "ShokuzaiData", true, (ShokuzaiDataList res) => {
			setTarget.ShokuzaiDataListProp = res;
		});

        loaders.AddLoader<HakensakiDataList>(mb, dir + "HakensakiData", true, (HakensakiDataList res) =>
        {
			setTarget.HakensakiDataListProp = res;
		});

		loaders.AddLoader<FoodDataList>(mb, dir + "FoodData", true, (FoodDataList res) => {
			setTarget.FoodDataListProp = res;
		});

		// Each table follows this pattern: an external path with ".unity3d" and flag false, or a
		// resource name without an extension and flag true.
		if (ExternalDataLoader.GetIsUseExtData(prefix + "StuffData.unity3d"))
		{
			setTarget.ClearStuffDataList();
			loaders.AddLoader<StuffDataList>(mb, prefix + "StuffData.unity3d", false, (StuffDataList res) => {
				setTarget.StuffDataListProp = res;
			});
		}
		else
		{
            loaders.AddLoader<StuffDataList>(mb, prefix + "StuffData", true, (StuffDataList res) =>
            {
				setTarget.StuffDataListProp = res;
			});
		}
		
		if (ExternalDataLoader.GetIsUseExtData(dir + "NamekoData.unity3d"))
		{
            setTarget.ClearNamekoDataList();
            loaders.AddLoader<NamekoDataList>(mb, dir + "NamekoData.unity3d", false, (NamekoDataList res) => {
				setTarget.NamekoDataListProp = res;
			});
		}
		else
		{
			loaders.AddLoader<NamekoDataList>(mb, dir + "NamekoData", true, (NamekoDataList res) => {
				setTarget.NamekoDataListProp = res;
			});
		}

        // Queued again only when the built-in table is in use, so both callbacks set the same data.
        if (!ExternalDataLoader.GetIsUseExtData(dir + "NamekoData.unity3d"))
        {
        loaders.AddLoader<NamekoDataList>(mb, dir + "NamekoData", true, (NamekoDataList res) =>
        {
            setTarget.NamekoDataListProp = res;
        });
        }

		if (ExternalDataLoader.GetIsUseExtData(prefix + "LevelData.unity3d"))
		{
			setTarget.ClearLevelDataList();
            loaders.AddLoader<LevelDataList>(mb, prefix + "LevelData.unity3d", false, (LevelDataList res) => {
				setTarget.LevelDataListProp = res;
			});
		}
		else
		{
			loaders.AddLoader<LevelDataList>(mb, prefix + "LevelData", true, (LevelDataList res) => {
				setTarget.LevelDataListProp = res;
			});
		}

		if (ExternalDataLoader.GetIsUseExtData(prefix + "HakenBgData.unity3d"))
		{
			setTarget.ClearHakenBgDataList();
            loaders.AddLoader<HakenBgDataList>(mb, prefix + "HakenBgData.unity3d", false, (HakenBgDataList res) => {
				setTarget.HakenBgDataListProp = res;
			});
		}
		else
		{
			loaders.AddLoader<HakenBgDataList>(mb, prefix + "HakenBgData", true, (HakenBgDataList res) => {
				setTarget.HakenBgDataListProp = res;
			});
		}

		if (ExternalDataLoader.GetIsUseExtData(prefix + "MoguUpdateData.unity3d"))
		{
			setTarget.ClearMoguUpdateDataList();
            loaders.AddLoader<MoguUpdateDataList>(mb, prefix + "MoguUpdateData.unity3d", false, (MoguUpdateDataList res) =>
            {
				setTarget.MoguUpdateDataListProp = res;
			});
		}
		else
		{
			loaders.AddLoader<MoguUpdateDataList>(mb, prefix + "MoguUpdateData", true, (MoguUpdateDataList res) =>
            {
				setTarget.MoguUpdateDataListProp = res;
			});
		}

		loaders.AddLoader<StoryImgLocalizeDataList>(mb, prefix + "StoryImgLocalizeData", true, (StoryImgLocalizeDataList res) => {
			setTarget.StoryImgLocalizeDataListProp = res;
		});
		
		// The parent list is cleared before the quest files are queued, so it holds only this
		// round's results.
		setTarget.ClearQuestDataParentList();
		// With resourceEventFileNum 14 this queues QuestData_0000 through QuestData_0013.
		for (int i = 0; i < resourceEventFileNum; i++)
        {
		    int j = i;
			string str = string.Format("QuestData_{0:0000}", j);
			loaders.AddLoader<QuestDataList>(mb, dir + str, true, (QuestDataList res) =>
			{
			    // Each file's list is passed to Set as its load completes.
			    setTarget.QuestDataParentListProp.Set(res);
			});
			
			UnityEngine.Debug.Log("IntQuestDataListPath : " + dir + str);
		}
	}

	/// <summary>
	/// 外部リソース資源ファイルを非同期ロードする
	/// </summary>
	public static void InvokeLoadingExt(MonoBehaviour mb, ResourceLoaders loaders, SystemScene setTarget)
	{
		// External quests are skipped unless IsUseDLC is true and IsExtDataLostError is false.
		if (!AppHelper.GetUserData().IsUseDLC) return;
		if (AppHelper.GetUserData().IsExtDataLostError) return;

		string dir = string.Empty;
		dir = AppHelper.GetLocaleDirName();
		
		string prefix = dir + "XML/";
		// Resolves to the external root, then "/", the locale dir and "XML/".
		string extDataRootDirPath = ExternalDataLoader.GetExtDataRootPath() + "/" + prefix;

		// externalDataディレクトリからファイルをサーチして、QuestData_なものを検索して、リストにいれて処理させる
		if (Directory.Exists(extDataRootDirPath))
		{
			// Lists only the top-level files of that directory.
			string[] filePaths = Directory.GetFiles(extDataRootDirPath);

			foreach (string p in filePaths)
			{
				// A file qualifies when its name contains "QuestData_" and its path ends in
				// ".unity3d" in any case. For example, ".../XML/QuestData_0100.unity3d" becomes
				// "QuestData_0100" and is reloaded as prefix + "QuestData_0100.unity3d".
				string fileName = getFileName(p);
				// ロード処理を見越して
				// ちゃんと拡張子を見る

				if (fileName.Contains("QuestData_")
				    && p.ToLower().EndsWith(".unity3d"))
				{
					loaders.AddLoader<QuestDataList>(
						mb
						, prefix+fileName+".unity3d"
						, false
						, (QuestDataList res) =>
					{
						setTarget.QuestDataParentListProp.Set(res);
						Debug.Log("res " + res);
					});
					
					UnityEngine.Debug.Log("ExtQuestDataListPath : " + prefix);
				}
			}
		}
	}
	
	/// <summary>
	/// ロード中か判定する。
	/// </summary>
	public bool IsLoaded()
	{
		// Both sets are queried before the results are combined.
		bool inner = this.allLoaders.IsAllDone();
		bool ext = this.extLoaders.IsAllDone();
		return inner && ext;
	}

	/// <summary>
	/// パスから拡張子なしのファイル名を取得する。
	/// </summary>
	private static string getFileName(string path)
	{
		string name = getFileNameExt(path);
		// The last dot is used, so "a.b.unity3d" gives "a.b".
		int dot = name.LastIndexOf(".");
		name = name.Substring(0, dot);
		return name;
	}

	/// <summary>
	/// パスから拡張子付きのファイル名を取得する。
	/// </summary>
	private static string getFileNameExt(string path)
	{
		// Only "/" is treated as a separator. With no slash, -1 + 1 = 0 returns the whole path.
		int slash = path.LastIndexOf("/");
		string name = path.Substring(slash + 1);
		return name;
	}
}
