/*
 * Switches the language flag to English in Awake, which runs before Start loads the MainGame
 * scene.
 */
using UnityEngine;

public class EnglishMainGameScene : MonoBehaviour {
	
	private void Awake() {	
		LanguageChecker.SetIsJapanese(false); // 英語デフォルト
	}
	private void Start() {
		Application.LoadLevel("MainGame"); // 本当ならEnglishMainGameにしたいが、いろいろ防涼がだるいので
	}
}
