/*
 * Holds game-wide constants as private consts and exposes them through static read-only
 * properties, so callers read values such as Define.SCREEN_WIDTH without an instance. The values
 * cover a background width, a 640 by 960 screen size, item counts, 32 by 32 item icons and the
 * number of mogumon kinds. Start and Update are empty.
 */
using UnityEngine;

// 全般的な定義

public class Define : MonoBehaviour
{
	// Haken backgroundの幅(tpf)
	private const float	m_HAKEN_BG_WIDTH = 1024.0f;	
	// 画面サイズ
	private const float m_SCREEN_WIDTH	= 640.0f;			
	private const float m_SCREEN_HEIGHT	= 960.0f;
	// StuffItem数
	private const int m_STUFF_ITEM_NUM = 36;
	private const int m_ITEM_NUM_FOOD = 23;
	// アイテムのアイコン高
	private const int m_ITEM_ICON_HEIGHT = 32;
	// アイテムのアイコン幅
	private const int m_ITEM_ICON_WIDTH = 32;
	// もぐもんの種類数
	private const int m_MOGUMON_KIND = 100;

	public static float HAKEN_BG_WIDTH { get{ return m_HAKEN_BG_WIDTH; } }
	public static float SCREEN_WIDTH { get{ return m_SCREEN_WIDTH; } }
	public static float SCREEN_HEIGHT { get{ return m_SCREEN_HEIGHT; } }
	/// <summary>
	/// The int constant 36 is widened to float here, so code that uses it as a count or index has
	/// to cast it back to int.
	/// </summary>
	public static float STUFF_ITEM_NUM { get{ return m_STUFF_ITEM_NUM; } }
	public static int ITEM_NUM_FOOD { get{return m_ITEM_NUM_FOOD;} }
	public static int ITEM_ICON_HEIGHT { get{ return m_ITEM_ICON_HEIGHT; } }
	public static int ITEM_ICON_WIDTH { get{ return m_ITEM_ICON_WIDTH; } }
	public static int MOGUMON_KIND { get{ return m_MOGUMON_KIND; } }

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
