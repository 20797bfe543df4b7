/*
 * Central audio player that stays alive across scene loads. Awake collects child AudioSources for
 * jingles, sound effects, looping BGM and ambient sound into fixed-size arrays, and the public
 * Play, Stop and Fade methods index into those arrays after range checks. BGM state lives in
 * currentBgm: PlayBGM sets it, every StopBGM clears it, and ChangeBGM/RestoreBGM,
 * PauseBGM/CancelPauseBGM and the jingle ducking coroutine all read it. Jump sounds use a pool of
 * SEInfo entries. PlayJumpSE moves an entry from stock to playing, and Update moves it back once
 * the clip length has passed. Awake must run before any other call, because it creates every array
 * and the jump pool.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LocalExt;

public class AppAudioMasterComponent : MonoBehaviour {

	#region JumpSeのなかまたちindex
	/// <summary>
	/// JumpSeのindex
	/// </summary>
	private const int JumpSeId = 1;
	#endregion

	#region 追加音声関連
	/// <summary>
	/// `追加音声の数
	/// </summary>
	private const int addSeNum = 1;
	#endregion

	#region SE
	/// <summary>
	/// `効果音数
	/// </summary>
	public const int seNum = 7;
	/// <summary>
	/// These counts set both the array sizes and the child names Awake looks up. jngNum 1 needs a
	/// child AudioJNG00, bgmNum 2 needs AudioBGM00 and AudioBGM01, and seNum 7 needs AudioSE00
	/// through AudioSE06.
	/// </summary>
	public const int jngNum = 1;
	public const int bgmNum = 2;
	/// <summary>
	/// With ambNum at 0 the ambient array is empty. PlayAMB, StopAmb and IsPlayingAMB therefore
	/// return at their range checks, and StopAmbAll loops zero times.
	/// </summary>
	public const int ambNum = 0;
	#endregion
	
	
	/// <summary>
	/// TryLoad searches for a GameObject with this name, so the object carrying this component must
	/// be named exactly this.
	/// </summary>
	public const string AppAudioMasterName = "_AppAudioMaster";

	#region メンバ変数
	/// <summary>
	/// Jump-sound pool built in Awake. PlayJumpSE moves entries from its stockList to its
	/// playingList, and Update moves them back.
	/// </summary>
	private AudioClipInfo aciJump;
	private int currentObachanSerihuStopFlag;
	/// <summary>
	/// ジングル
	/// </summary>
	private AudioSource[] as_jngs;
	
	/// <summary>
	/// 効果音
	/// </summary>
	private AudioSource[] as_ses;
	private AudioSource[] as_bgms;
	private AudioSource[] as_ambs;

	private AudioSource[]  add_ses;

	private GameObject[] add_ses_go;


	/// <summary>
	/// Holds the BGM index that was current before each ChangeBGM, for RestoreBGM to pop. It may
	/// hold -1 when nothing was playing.
	/// </summary>
	private Stack<int> bgmStc = new Stack<int>();

	/// <summary>
	/// ポーズ
	/// </summary>
	private int pausingBgm = -1;
	/// <summary>
	/// pausingBgm and pausingAmb are the indexes PauseBGM captures before stopping and
	/// CancelPauseBGM replays. A value of -1 means there is nothing to resume.
	/// </summary>
	private int pausingAmb = -1;
	#endregion

	#region メソッド群

	/// <summary>
	/// シーン移行したらNullReferenceExceptionになるかも？
	/// </summary>
	/// <returns></returns>
	public static AppAudioMasterComponent TryLoad(){
		// GameObject.Find returns null when no active object has this name, and GetComponent on
		// that null then throws NullReferenceException. The master object must exist before any
		// caller of TryLoad, including ButtonClick.
		GameObject go = GameObject.Find (AppAudioMasterName);
		return go.GetComponent<AppAudioMasterComponent> ();
	}
	
	
	/// <summary>
	/// 流れ弾注意！！
	/// </summary>
	public static void ButtonClick(){
		// Static shortcut that repeats the name lookup on every call before playing SE 0.
		TryLoad ().PlayButtonClick ();
	}
	
	/// <summary>
	/// Index last started by PlayAMB or PlayBGM, or -1 after any stop of that kind.
	/// </summary>
	private int currentAmb = -1;
	private int currentBgm = -1;


	void Awake(){
		
		
		// Keeps this object alive across scene changes, together with its AudioSource children and
		// the AddSE objects parented under it later.
		DontDestroyOnLoad(gameObject);
		
		
		as_jngs = new AudioSource[jngNum];
		as_ses  = new AudioSource[seNum];
		as_bgms = new AudioSource[bgmNum];
		as_ambs = new AudioSource[ambNum];
		add_ses  = new AudioSource[addSeNum];
		add_ses_go = new GameObject[addSeNum];
		// Each source is found by a zero-padded child name: for example, i = 3 in the SE loop
		// gives "AudioSE03". playOnAwake is cleared so nothing sounds until a Play call.
		for(int i=0;i<ambNum;i++){
			int j = i;
			as_ambs[i] = this.GetComponentFromChildren<AudioSource>(string.Format("AudioAMB{0:D2}",j));
			as_ambs[i].playOnAwake = false;
		}
		for(int i=0;i<jngNum;i++){
			int j = i;
			as_jngs[i] = this.GetComponentFromChildren<AudioSource>(string.Format("AudioJNG{0:D2}",j));
			as_jngs[i].playOnAwake = false;
		}
		for(int i=0;i<seNum;i++){
			int j = i;
			as_ses[i] = this.GetComponentFromChildren<AudioSource>(string.Format("AudioSE{0:D2}",j));
			as_ses[i].playOnAwake = false;
		}
		for(int i=0;i<bgmNum;i++){
			int j = i;
			as_bgms[i] = this.GetComponentFromChildren<AudioSource>(string.Format("AudioBGM{0:D2}",j));
			// BGM sources loop, so they keep playing until StopBGM or StopBgmAll is called.
			as_bgms[i].loop = true;
			as_bgms[i].playOnAwake = false;
		}

		// The count passed to AudioClipInfo is the smaller of 4 and NamekoNum. For example,
		// NamekoNum 2 gives 2 and NamekoNum 7 gives 4.
		int jumpSENum = 4;
		if (AppHelper.GetUserData().NamekoNum < jumpSENum) {
			jumpSENum = AppHelper.GetUserData().NamekoNum;
		}

		aciJump = new AudioClipInfo (jumpSENum, 0.5f);
		// The jump sound reuses the clip already assigned to the SE source at JumpSeId (1), so
		// that child must have a clip when Awake runs.
		aciJump.clip = as_ses [JumpSeId].clip;
	}

	// Use this for initialization
	void Start () {
		
	}

	public void Update(){

		// playingList is rebuilt each frame. Entries with time left are kept, and entries whose
		// curTime has reached zero go back to stockList under their index, where PlayJumpSE can
		// reuse them.
		var reserveds = new List<SEInfo> ();

		for (int i = 0; i < aciJump.playingList.Count; i++) {
			SEInfo si = aciJump.playingList [i];
			si.curTime -= Time.deltaTime;
			if (si.curTime > 0f) {
				reserveds.Add (si);
			} else {
				//stockに戻す処理
				if (!aciJump.stockList.ContainsKey (si.index)) {
					aciJump.stockList.Add (si.index, si); 
				}
			}
		}
		aciJump.playingList = reserveds;
	}

	/// <summary>
	/// Creates a child GameObject named from the number (0 gives "AddSE00") with its own
	/// AudioSource holding the clip. addSeNameNumber must be below addSeNum (1), or storing into
	/// the arrays throws IndexOutOfRangeException.
	/// </summary>
	public void LoadAddSe(int addSeNameNumber,AudioClip clip){
		Debug.Log ("140217_LoadAddSe() clipName = " + clip.name);
		var addSeName = string.Format ("AddSE{0:00}", addSeNameNumber);
		add_ses_go [addSeNameNumber] = new GameObject (addSeName);
		add_ses_go [addSeNameNumber].AddComponent<AudioSource> ();
		AudioSource aS = add_ses_go [addSeNameNumber].GetComponent<AudioSource> ();

		aS.playOnAwake = false;
		aS.clip = clip;
		add_ses [addSeNameNumber] = aS;
		// Parenting under this object lets the new source survive scene loads along with the
		// master.
		add_ses_go [addSeNameNumber].transform.parent = this.transform;
	}

/// <summary>
/// 3/30=30F
/// </summary>
/// <param name="frame">
/// A <see cref="System.Int32"/>
/// </param>
/// <returns>
/// A <see cref="WaitForSeconds"/>
/// </returns>
static WaitForSeconds wait (float frame) {
    // Converts a frame count to seconds at 30 frames per second. For example, 30 gives 1 s and 22
    // gives about 0.73 s.
    return new WaitForSeconds(frame / 30);
}


	#region SEを扱う関数。PlayButtonClickと衝突するので引数typeを int と string の２通りはやめたほうがよい
	public void PlayAddTestSe(){
		PlayAddSE (0);
	}
	
	public void PlayButtonClick(){
		PlaySE(0);
	}
		
	/// <summary>
	/// げっとしんぐる
	/// </summary>
	public void PlayGetStuffItem(){
		PlaySE(3);
	}
	
	/// <summary>
	/// はっけんしんぐる
	/// </summary>
	public void PlayShutugenStuffItem(){
		PlaySE(4);
	}
	
	/// <summary>
	/// 効果音アワ:食材配置を終えて記事一覧に入る時のアワ
	/// </summary>
	public void PlayStuffItem(){
		PlaySE (2);
	}
		
	/// <summary>
	/// 効果音カチャ:食材配置～記事一覧の際の食器同士打突音。
	/// </summary>
	public void PlayMoguHaken(){
		PlaySEUwagaki (1);
	}

	/// <summary>
	/// もぐもぐできあがり音
	/// </summary>
	public void PlayNnf(){
		PlaySE (6);
	}
		
	/// <summary>
	/// cooked
	/// </summary>
	public void PlayCookedFood(){
		PlaySE (5);
	}
	#endregion
		
	#region BGMを扱う関数
	public void PlayBgmIkusei(){
		PlayBGM(0);
	}
		
	public void PlayBgmMap(){
		PlayBGM(1);
	}
	
	public void StopBgmIkusei(){
		StopBGM(0);
	}
	
	public void StopBgmMap(){
		StopBGM(1);
	}
	
	public bool IsPlayingBgmNormal(){
		return IsPlayingBGM(0);
	}

	/// <summary>
	/// マップBGMを再生しているかどうか
	/// </summary>
	/// <returns><c>true</c>,<c>false</c>.</returns>
	public bool IsPlayingBgmMap(){
		return IsPlayingBGM(1);
	}
	#endregion
	
	public void FadeOutBgmMap(){
		FadeOutBGM(1);
	}
	
	#region JNGを扱う関数
	/// <summary>
	/// JingleCall１
	/// </summary>
	public void PlayKikan(){
		PlayJNG(0);
	}
	
	/// <summary>
	/// ジングルを再生(bgmを止めてボリュームを保持)
	/// </summary>
	/// <param name="i">ジングル</param>
	public void PlayJNGStopBgm(int i){
		if (i < 0)
		{
			return;
		}
		if (i >= jngNum)
		{
			return;
		}
		// Starts the jingle first, then mutes the current BGM until the jingle source stops
		// playing.
		as_jngs [i].Play ();
		StartDownBgmVolWhileJng (i);
	}
	
	public void PlayJNG(int i){
		if (i < 0)
		{
			return;
		}
		if (i >= jngNum)
		{
			return;
		}
		as_jngs[i].Play ();
	}
	#endregion
	
	/// <summary>
	/// Indexes outside 0..seNum-1 are ignored without any message.
	/// </summary>
	public void PlaySE(int i){
		if (i < 0)
		{
			return;
		}
		if (i >= seNum)
		{
			return;
		}
		as_ses[i].Play();
	}

	public void PlayJumpSE(){
		
		// Each jump entry stays in playingList for the clip length in seconds, which Update counts
		// down.
		float corutinVal = aciJump.clip.length;

		// When every entry is in use the stock is empty and nothing plays, so the number of
		// overlapping jump sounds is limited by the pool size.
		if (aciJump.stockList.Count > 0) {
			SEInfo si = aciJump.stockList.Values [0];
			si.curTime = corutinVal;
			aciJump.playingList.Add (si);
			aciJump.stockList.Remove (si.index);
			Debug.Log ("150629_seInfo.volume = " + si.volume);
			// The entry's volume is capped at initVolume. PlayOneShot then lets several jump
			// sounds overlap on the single SE source.
			if (si.volume > aciJump.initVolume) {
				si.volume = aciJump.initVolume;
			}
			as_ses [JumpSeId].PlayOneShot (aciJump.clip, si.volume);
		}
	}

	#region 上書き再生に特化した関数群
	/// <summary>
	/// なんかのSeを上書き再生して呼ぶ共通処理
	/// </summary>
	/// <param name="i">Se.</param>
	public void PlaySEUwagaki(int i){
		if (i < 0)
		{
			return;
		}
		if (i >= seNum)
		{
			return;
		}
		as_ses[i].Stop();
		as_ses[i].Play();
	}

	/// <summary>
	/// 追加した効果音を再生する
	/// </summary>
	/// <param name="i">Se.</param>
	public void PlayAddSE(int i){
		Debug.Log("140217_PlayAddSe_1()");
		if (i < 0)
		{
			return;
		}
		Debug.Log("140217_PlayAddSe_2()");
		if (i >= addSeNum)
		{
			return;
		}
		Debug.Log("140217_PlayAddSe_3()");
		// The slot stays null until LoadAddSe fills it, so PlayAddSE does nothing before loading.
		if (add_ses [i] == null) {
			return;
		}
		Debug.Log("140217_PlayAddSe_4()");
		add_ses [i].Play ();
	}
	#endregion
	
	#region ＢＧＭをを扱う関数

	public void PlayBGM(int i){
		if (i < 0)
		{
			return;
		}
		if (i >= bgmNum)
		{
			return;
		}
		// Stopping every BGM first also resets currentBgm to -1. It then receives the new index
		// after Play.
		StopBgmAll();

		as_bgms [i].Play ();
		
		currentBgm = i;
	}


	public void FadeOutBGM(int i){
		if (i < 0)
		{
			return;
		}
		if (i >= bgmNum)
		{
			return;
		}
		// Only the volume is lowered. The source keeps playing at volume 0, and the volume stays 0
		// until something such as SetBGMVolume raises it again.
		StartCoroutine( fadeoutBgm (i) );
	}

	public void FadeOutJNG(int i){
		if (i < 0)
		{
			return;
		}
		if (i >= jngNum)
		{
			return;
		}
		StartCoroutine( fadeoutJng (i) );
	}
	
	private IEnumerator fadeoutBgm(int bgmNo){
		
		while( as_bgms[bgmNo].volume > 0f ){
			// At 0.05 per frame, a fade from volume 1 takes 20 frames. The final assignment pins
			// the value at exactly 0.
			as_bgms[bgmNo].volume -= 0.05f;
			yield return null;
		}
		as_bgms[bgmNo].volume = 0f;
	}

	private IEnumerator fadeoutJng(int jngNo){
		
		while( as_jngs[jngNo].volume > 0f ){
			// At 0.01 per frame, a fade from volume 1 takes 100 frames.
			as_jngs[jngNo].volume -= 0.01f;
			yield return null;
		}
		as_jngs[jngNo].volume = 0f;
	}
	
	
	public void ChangeBGM(int i){
		// Remembers the current index, possibly -1, so RestoreBGM can return to it.
		bgmStc.Push(currentBgm);
		PlayBGM(i);
	}

	public void ChangeMapBGM(UserData ud){
		int idx = getMapBgmIndex (ud);
		// Indexes at or above bgmNum fall back to 0. For example, Bgm3 maps to 2 and then to 0.
		if (idx >= bgmNum) {
			idx = 0;
		}
		ChangeBGM (idx);
	}

	/// <summary>
	/// 直前のBGMに戻します
	/// </summary>
	public void RestoreBGM(){
		// Stack.Pop throws InvalidOperationException on an empty stack, so each RestoreBGM must
		// follow a ChangeBGM. A popped -1 leaves all BGM stopped, because PlayBGM ignores it.
		int i = bgmStc.Pop();
		StopBgmAll();
		PlayBGM(i);
	}
	
	/// <summary>
	/// 指定されたBGMが再生中かどうかを返却する
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool IsPlayingBGM(int i){
		if (i < 0)
		{
			return false;
		}
		if (i >= bgmNum)
		{
			return false;
		}
		return as_bgms [i].isPlaying;
	}

	/// <summary>
	/// マップBGMが再生中かどうかを返却する
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool IsPlayingMapBGM(){
		// Reads currentBgm rather than the AudioSource state. It is true for any index from 0 to 4
		// and false at -1 after a stop.
		if (0 <= currentBgm && currentBgm <= 4) {
			return true;
		} else {
			return false;
		}
	}
	
	public void StopBGM(int i){
		if (i < 0)
		{
			return;
		}
		if (i >= bgmNum)
		{
			return;
		}
		as_bgms[i].Stop();
		// Clears currentBgm whichever index is stopped, even when a different BGM was the current
		// one.
		currentBgm = -1;
	}
	
	public void StopBgmAll(){
		for (int i = 0; i < bgmNum; ++i) {
			StopBGM (i);
		}
	}
	#endregion
	
	#region AMBを扱う関数
	public int GetCurrentAMB(){
		return currentAmb;
	}
	
	public void PlayAMB(int i){
		if (i < 0)
		{
			return;
		}
		if (i >= ambNum)
		{
			return;
		}
		// Replaying the current ambient index skips the stop and calls Play again.
		if (i != currentAmb)
		{
			StopAmb(currentAmb);
		}
		as_ambs[i].Play();
		currentAmb = i;
	}
	
	public bool IsPlayingAMB(int i){
		if (i < 0)
		{
			return false;
		}
		if (i >= ambNum)
		{
			return false;
		}
		return as_ambs [i].isPlaying;
	}
	
	public void StopAmb(int i){
		if (i < 0)
		{
			return;
		}
		if (i >= ambNum)
		{
			return;
		}
		as_ambs[i].Stop();
		currentAmb = -1;
	}

	
	public void StopSeAll(){
	}

	public void StopAmbAll(){
		for (int i = 0; i < ambNum; ++i) {
			StopAmb (i);
		}
	}
	#endregion

	/// <summary>
	/// Skips null arrays and null entries, such as add_ses slots that LoadAddSe has not filled yet.
	/// </summary>
	private void setVolume(AudioSource[] ass,float vol){
		if (ass == null) {
			return;
		}
		foreach(AudioSource ad in ass){
			if(ad == null)continue;
			ad.volume = vol;
		}
	}

	public void SetBGMVolume(float vol){
		
		setVolume (as_bgms, vol);
		setVolume (as_ambs, vol);
	}
	

	public void SetSEVolume(float vol){
		
		setVolume (as_jngs, vol);
		setVolume (as_ses, vol);
		setVolume (add_ses, vol);
	}

	/// <summary>
	/// 設定からボリュームを反映する
	/// </summary>
	/// <param name="userData">User data.</param>
	public void SetVolumeFromConfig(UserData userData){
		ConfigSaveData csd = userData.ConfigSaveDataProp;
		// Config volumes are divided by 5, so a stored 5 gives full volume and a stored 3 gives
		// 0.6.
		SetBGMVolume (csd.BgmVol / 5f);
		SetSEVolume (csd.SeVol / 5f);
	}
	
	/// <summary>
	/// とりあえずデバッグ用。今後使わないと予測しています。
	/// </summary>
	/// <param name="userData">User data.</param>
	/// <param name="vol">Vol.</param>
	public void SetVolBgm(UserData userData, float vol){
		// Targets currentBgm. When that is -1, the overload's range check makes the call do
		// nothing, and userData is never read.
		SetVolBgm (userData, currentBgm, vol);
	}
	
	public void SetVolBgm(UserData userData,int i,float vol){
		if (i < 0 || i >= bgmNum) return;
		as_bgms [i].volume = vol;
	}

	private int getMapBgmIndex(UserData userData){
		//設定に応じてマップBGMのインデックスを返す
		int bgmIndex;
		// Maps Bgm1 through Bgm5 to 0 through 4. Any other value gives 0.
		switch(userData.ConfigSaveDataProp.Bgm){
		case ConfigSaveData.EnumBgm.Bgm1:
			bgmIndex = 0;
			break;
		case ConfigSaveData.EnumBgm.Bgm2:
			bgmIndex = 1;
			break;
		case ConfigSaveData.EnumBgm.Bgm3:
			bgmIndex = 2;
			break;
		case ConfigSaveData.EnumBgm.Bgm4:
			bgmIndex = 3;
			break;
		case ConfigSaveData.EnumBgm.Bgm5:
			bgmIndex = 4;
			break;
		default:
			bgmIndex = 0;
			break;
		}
		return bgmIndex;
	}

	#region 複雑な連係処理
	/// <summary>
	/// はとどけき完成再生
	/// </summary>
	/// <param name="h">再生回数</param>
	/// <param name="onFinish">再生後に何をするか</param>
	public void StartPlayHatodokey(int h,Action onFinish){
		StartCoroutine (playHatodokey (h, onFinish));
	}
	#endregion

	public bool IsJngPlaying(int i){
		// Unlike the Play methods, this has no range check, so an invalid index throws
		// IndexOutOfRangeException. The same holds for IsSePlaying.
		return as_jngs [i].isPlaying;
	}

	public bool IsSePlaying(int i){
		return as_ses [i].isPlaying;
	}

	/// <summary>
	/// 再生中のbgmの音量を一時的に下げます。
	/// </summary>
	/// <param name="jngNo">ジングルの番号</param>
	public void StartDownBgmVolWhileJng(int jngNo){
		// When no BGM is current there is nothing to mute.
		if (currentBgm<0)return;
		if (currentBgm >= bgmNum)return;
		//現在のbgmボリュームを保持しつつ０に
		float orgVol = as_bgms[currentBgm].volume;
		as_bgms[currentBgm].volume = 0;
		StartCoroutine (downBgmVolWhileJng (jngNo,orgVol));
	}
	
	private IEnumerator downBgmVolWhileJng(int jngNo,float vol){
		// Checks once per frame until the jingle source stops.
		while( IsJngPlaying (jngNo) ){
			yield return null;
		}
		// The saved volume goes to whichever BGM is current when the jingle ends, which may not be
		// the one that was muted. If none is current, no volume is restored.
		if (currentBgm<0)yield break;
		if (currentBgm >= bgmNum)yield break;
		//保持していたbgmボリュームに戻す
		as_bgms[currentBgm].volume = vol;
	}

	private IEnumerator playHatodokey(int h,Action onFinish){

		// Plays the effect h times, 22 frames apart at 30 fps, then calls onFinish. An h of 0
		// calls onFinish immediately, and a null onFinish throws NullReferenceException after the
		// loop.
		for(var i=0;i<h;i++){

			PlaySE(24);
			yield return wait(22);
		}

		onFinish();
	}

	public void PauseBGM()
	{
		// The indexes are captured before stopping, because StopBgmAll and StopAmbAll reset
		// currentBgm and currentAmb to -1.
		pausingBgm = currentBgm;
		pausingAmb = currentAmb;
		StopBgmAll ();
		StopAmbAll ();
	}

	public void CancelPauseBGM(){
		// A -1 pause index is rejected by the range checks, so only what was actually playing
		// resumes.
		PlayBGM (pausingBgm);
		PlayAMB (pausingAmb);
	}
	#endregion

}
