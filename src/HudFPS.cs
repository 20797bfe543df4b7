using UnityEngine;

/// <summary>
/// Heads up displayなFPS計測クラス
/// </summary>
public class HUDFPS : MonoBehaviour
{
	/// <summary>
	/// 一周あたりの経過時間
	/// </summary>
	public float updateInterval = 0.5F;
	
	/// <summary>
	/// 表示用文字列
	/// </summary>
	private string format;

	/// <summary>
	/// 経過時間カウンター
	/// </summary>
	private float timeleft;
	/// <summary>
	/// FPSの合計値
	/// </summary>
	private float accum;
	/// <summary>
	/// 経過時間中のフレーム数
	/// </summary>
	private int frames;
	
	void Start()
	{
		timeleft = updateInterval;
		format = string.Empty;
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds its instant rate scaled by timeScale; dividing by frames later averages
		// them.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		// Text updates once per updateInterval, 0.5 seconds by default.
		if( 0.0 < timeleft ) return;

		float fps = accum / frames;	// ブレを無くすために平均値を取            
		format = string.Format("{0:F2} FPS", fps);
		timeleft = updateInterval;
		accum = 0.0f;
		frames = 0;
	}

	/// <summary>
	/// GUI処理
	/// </summary>
	void OnGUI()
	{
		GUI.Label(new Rect(0, 0, 300, 30), format);
	}
}
