/*
 * Persistent object holding the player's UserData. It loads the data from save files on Awake and
 * writes it back on pause and quit. Loading tries savedata, then savedata_prev, and finally fresh
 * initial data. Saving copies savedata to tmp_savedata before overwriting it, then copies that to
 * savedata_prev, so prev holds the generation before the latest write. All save, load and byte
 * access locks on instanceForLock, which Awake sets to this instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Platforms.OSX;

/// <summary>
/// ゲームデータを保持するインスタンス。
/// </summary>
public class GameDataInstance : MonoBehaviour
{
	/// <summary>
	/// Matches the name Unity gives an instantiated prefab clone and the name TryLoad searches for.
	/// </summary>
	private const string GameDataInstanceName = "GameDataInstance(Clone)";
	
	/// <summary>
	/// データへのアクセスを制御するためのオブジェクト。
	/// </summary>
	public static object instanceForLock;
	/// <summary>
	/// 今のユーザーデータ。
	/// </summary>
	private UserData userData;

	Stopwatch sw = new Stopwatch ();

	/// <summary>
	/// 現在のユーザーデータへのアクセス。
	/// </summary>
	public UserData CurrentData
	{
		get
		{
			return this.userData;
		}
	}

	/// <summary>
	/// ゲームデータの読み込みを試みる。
	/// </summary>
	public static GameDataInstance TryLoad()
	{
		// An existing object is reused. Otherwise the prefab is instantiated, and its Awake loads
		// the data during Instantiate.
		GameObject go = GameObject.Find(GameDataInstanceName);
		if (go == null)
		{
            var gdi = Instantiate(Resources.Load("common/Prefabs/GameDataInstance", typeof(GameDataInstance))) as GameDataInstance;
            gdi.name = GameDataInstanceName;
            return gdi;
        }
        else
        {
            return go.GetComponent<GameDataInstance>();
        }
	}

	/// <summary>
	/// ユーザーデータをロードして設定する。
	/// </summary>
	private void Awake()
	{
		// Survives scene changes, so later Find calls return the same loaded data.
		DontDestroyOnLoad(this);
		// Must be set before any locked section runs, since every data access locks on it.
		instanceForLock = this;

		this.name = GameDataInstanceName;

		// データ初期化
		this.userData = new UserData();
		ByteStorage storage = new ByteStorage();		
		lock (GameDataInstance.instanceForLock)
		{
			using (FileStream fs = FileIO.CreateInstance("savedata"))
			{
				// Any exception from reading or loading falls through to the fallback chain.
				// userData.Awake is called before each attempt.
				try
				{
					storage.Read(fs);
					this.userData.Awake();
					this.userData.LoadData(storage, true);
					print("Load savedata.");
				}
				catch (Exception exp)
				{
					print("exp =" + exp);
					try
					{
						using (FileStream fsPrev = FileIO.CreateInstance("savedata_prev"))
						{
							storage.Read(fsPrev);
							this.userData.Awake();
							this.userData.LoadData(storage, true);
							fsPrev.Close();
							print("Load prev savedata.");
						}
					}
					catch (Exception exp_prev)
					{
						print("exp_prev =" + exp_prev);
						this.userData.Awake();
						this.userData.InitData();
						print("Init savedata.");
					}
					UnityEngine.Debug.Log("!!exp: "+ exp);
				}
				fs.Close();
			}
		}

		// The second unload runs after the collection, so it can also free assets whose references
		// the GC released.
		Resources.UnloadUnusedAssets();
		GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// ユーザーデータのセーブを試みる。
	/// </summary>
	public void SaveInstanceData()
	{
		// For example, with A on disk, saving B leaves tmp_savedata = A, savedata = B and
		// savedata_prev = A.
		lock (instanceForLock)
		{
			// テンポラリにバックアップ。
			FileIO.CopyInstance("savedata", "tmp_savedata");

			// データ書き出し
			ByteStorage storage = new ByteStorage();
			using (FileStream fs = FileIO.CreateInstance("savedata"))
			{
				this.userData.SaveData(storage);
				storage.Write(fs);
				fs.Flush();
				fs.Close();
			}

			// テンポラリから本ファイルへバックアップ。
			FileIO.CopyInstance("tmp_savedata", "savedata_prev");
		}
	}

	/// <summary>
	/// userdataのbyte配列を返す。
	/// </summary>
	public byte[] GetRawUserData()
	{
		lock (instanceForLock)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				ByteStorage storage = new ByteStorage();

				// Uses the same serialization as the file save, but into memory.
				this.userData.SaveData(storage);
				storage.Write(ms);
				ms.Flush();
				ms.Close();
				
				// ToArray returns only the written bytes, not the whole internal buffer,
				// which can be longer.
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// userdataをbyte配列から入力
	/// </summary>
	public void SetRawUserData(byte[] rawData)
	{
		ByteStorage storage = new ByteStorage();

		lock (instanceForLock)
		{
			using (MemoryStream ms = new MemoryStream(rawData))
			{
				storage.Read(ms);
				this.userData.Awake();
				// Passes false here, while both file loads pass true.
				this.userData.LoadData(storage, false);
			}
		}
	}

	/// <summary>
	/// アプリが「非アクティブ」になったときに呼び出される。
	/// </summary>
	/// <param name="b">アプリが「非アクティブ」になればtrue。「アクティブ」に復帰すればfalse。</param>
	private void OnApplicationPause(bool b)
	{
        // Saves on pause. On resume it records the load start time, starts the stopwatch and
        // checks the clock.
        if (b == true)
		{
			// 「非アクティブ」の場合、セーブする。
			SaveInstanceData();
		}
		else
		{
			// 「アクティブ」の場合、
            SystemScene.ExtDataLoader.loadStartDate = System.DateTime.Now;
            sw.Start ();

            // 巻き戻し対策。
            DateTime nowTime = DateTime.UtcNow;
            // A UTC time earlier than the previous save time marks a clock rollback. The flag is
            // set only for MakimodoriCheck and cleared right after it.
            if (nowTime < userData.PrevSaveTime)
            {
                userData.IsMakimodori = true;
            }
            else
            {
                userData.IsMakimodori = false;
            }
			
			// 超高速巻き戻しなどで、探検カウンターが負になってしまう悪質なアーティクルを撲滅。
            userData.MakimodoriCheck();
            userData.IsMakimodori = false;

            userData.ParamSet(true);

            // KaeritaiCheck runs only when a map scene exists and HakenState is Haken.
            if (SystemScene.MapSceneProp != null &&                                      // ゲーム再開時に、探検先のPrefabからの読み込み状態も確認
                userData.HakenState == UserData.EnumHakenState.Haken) SystemScene.MapSceneProp.KaeritaiCheck();
		}
	}

	IEnumerator cancelPauseBGM()
	{
		// Calls CancelPauseBGM once, then the coroutine ends at once.
		SystemScene.aamc.CancelPauseBGM();
		yield break;
	}
	
	
	/// <summary>
	/// アプリはアンロード可能になり、終了する。
	/// 「もう一度起動して、つづきから始める」で使わないキャッシュファイルを消す。
	/// </summary>
	private void OnApplicationQuit()
	{
		// Saves first, then deletes the cache directory.
		print ("SaveInstanceData :: OnApplicationQuit");
		SaveInstanceData();
		SystemScene.ExtDataLoader.DeleteCacheDirectory();
	}
}
