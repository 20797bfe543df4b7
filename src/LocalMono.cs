/*
 * A base MonoBehaviour that routes Unity's Awake, Start, Update and LateUpdate into overridable
 * on* hooks and adds shared services. These services cover storing and toggling active children
 * through a ZukanActiveCrawler, sending UserInput mouse events to callbacks registered by name,
 * and one-shot action queues run around onLateUpdate. It also keeps actions that run on destroy.
 * In LateUpdate the before queue runs first, then onLateUpdate, then the last queue, and each
 * queue is discarded once it has run. Subclasses add behaviour by overriding the hooks and calling
 * base.
 */
using System;
using System.Collections;
using UnityEngine;

/**
 * ローカルオブジェクトのサブクラス
 * specへようなメソッドは全部ここに集約する
 * */
public abstract class LocalMono : MonoBehaviour
{
	private ZukanActiveCrawler crawler = null;//表示/非表示時のために、アクティブオブジェクトを保存しておく
	
	/// <summary>
	/// Both queues are created lazily by the add methods and set back to null after LateUpdate runs
	/// them, so null means nothing is pending.
	/// </summary>
	private ArrayList lastUpdateQueue;
	private ArrayList beforeLastUpdateQueue;
	
	
	/// <summary>
	/// Entries are matched by name and key state in MouseCallback, while mouseCallbackList receives
	/// every event whatever its name.
	/// </summary>
	private ArrayList onMouseCallbackInfoList = new ArrayList();
	private ArrayList mouseCallbackList = new ArrayList();
	
	private ArrayList onDestroyQueue = new ArrayList();
	
	
	/**
	 * 自分の中にあるアクティブオブジェクトを保存
	 */
	protected void StoreActiveChildren()
	{
		if(this.crawler == null)
			this.crawler = new ZukanActiveCrawler();
		crawler.ScanFull( this.gameObject );
	}
	
	/**
	 * 保存している子を無効にする
	 */
	protected void SetActiveStoredChildren(bool isActive)
	{
		if(crawler != null)
			crawler.SetActive(isActive);
	}

	/**
	 * 保存している子を解放
	 */
	protected void ReleaseStoredChildren()
	{
		if(crawler != null) {
			crawler.Clear();
			crawler = null;
		}
	}

	// マウスイベントの監視対象にする(呼び出し指定したInputMgr.KeyState.?と同じの条件なら、MouseCallBackを呼び出す)
	protected void MouseProcess(string subName)
	{
		// LocalMonoMouseProc expects this same one-element array back as the second element of its
		// parameter.
		UserInput.MouseProcess ("LocalMonoMouseProc", new object[] { subName });
	}
	
	// 上記マウスイベント条件にマッチしたときに呼び出される
	protected void LocalMonoMouseProc(object p)
	{
		// p must be an object[] whose element 0 is the key state as a boxed int and whose element
		// 1 is the array from MouseProcess; any other shape throws on the cast or on null access.
		var prm = p as object[];
		this.MouseCallback((UserInput.KeyState)(int)prm[0], ((prm[1] as object[])[0] as string));
	}
	
	public void AddMouseCallbackInfo(string name, UserInput.KeyState key, Func<string, UserInput.KeyState, bool> cb)
	{
		this.onMouseCallbackInfoList.Add(new MouseCallbackInfo(name, key, cb));
	}
	
	public void AddOnMouseDownCallback(string name, Func<string, UserInput.KeyState, bool> cb)
	{
		this.onMouseCallbackInfoList.Add(new MouseCallbackInfo(name, UserInput.KeyState.Down, cb));
	}
	
	public void AddOnMouseUpCallback(string name, Func<string, UserInput.KeyState, bool> cb)
	{
		this.onMouseCallbackInfoList.Add(new MouseCallbackInfo(name, UserInput.KeyState.Up, cb));
	}
	
	public void AddOnMouseButtonCallback(string name, Func<string, UserInput.KeyState, bool> cb)
	{
		this.onMouseCallbackInfoList.Add(new MouseCallbackInfo(name, UserInput.KeyState.Button, cb));
	}
	
	public void AddMouseCallback(Action<UserInput.KeyState, string> cb)
	{
		this.mouseCallbackList.Add(cb);
	}
	
	protected virtual void MouseCallback(UserInput.KeyState key, string subName)
	{
		// A callback fires only when its registered name equals subName exactly and its state is
		// None (any state) or equal to key. The bool it returns is ignored.
		foreach(MouseCallbackInfo i in this.onMouseCallbackInfoList) {
			if(subName.Equals(i.key)) {
				if(i.state == UserInput.KeyState.None || i.state == key) {
					i.callback.Invoke(subName, key);
				}
			}
		}
		
		// Plain callbacks run after the named ones, for every event.
		foreach(Action<UserInput.KeyState, string> cb in this.mouseCallbackList) {
			cb.Invoke(key, subName);
		}
	}
	
	/**
	 * PPU側から使用するExecuteLaterEnd的なメソッド
	 * 
	 * */
	public void addLateUpdateAction(Action a)
	{
		//もしリストをまだ持ってなければ生成
		if(this.lastUpdateQueue == null) {
			this.lastUpdateQueue = new ArrayList();
		}
		lastUpdateQueue.Add(a);
	}
	
	public void addBeforeLateUpdateAction(Action a)
	{
		//もしリストをまだ持ってなければ生成
		if(this.beforeLastUpdateQueue == null) {
			this.beforeLastUpdateQueue = new ArrayList();
		}
		beforeLastUpdateQueue.Add(a);
	}
	
	/// <summary>
	/// Destruction is deferred to the last queue, so it happens in the next LateUpdate after
	/// onLateUpdate has run.
	/// </summary>
	public void DestroyThisOnLastUpdate()
	{
		addLateUpdateAction(() => {
			destroySafety(this.gameObject);
		});
	}

	protected virtual void onAwake(){}
	// Use this for initialization
	void Awake(){
		this.onAwake();
	}

	protected virtual void onStart(){}
	// Use this for initialization
	void Start(){
		this.onStart();
	}

	protected virtual void onUpdate(){}
	protected virtual void onUpdatePlaying(){}
	protected virtual void onEditorUpdate(){}
	
	// Update is called once per frame
	void Update () {
		this.onUpdate();
		this.onUpdatePlaying();
	}

	protected virtual void onLateUpdatePlaying(){}
	protected virtual void onEditorLateUpdate(){}
		
	/// <summary>
	/// An override that skips base.onLateUpdate also skips onLateUpdatePlaying.
	/// </summary>
	protected virtual void onLateUpdate(){
		this.onLateUpdatePlaying();//基本的には再生中用らしい
	}
	
	void LateUpdate(){
		// Actions must not add to the queue that is running, because changing an ArrayList during
		// foreach throws. Adding to the other queue is allowed.
		if(this.beforeLastUpdateQueue != null) {
			foreach(Action i in this.beforeLastUpdateQueue) {
				i.Invoke();
			}
			beforeLastUpdateQueue.Clear();
			beforeLastUpdateQueue = null;
		}
	
		// onLateUpdate runs between the two queues: before-queue actions see state ahead of the
		// subclass late update, and last-queue actions see it afterwards.
		this.onLateUpdate();
		
		if(this.lastUpdateQueue != null) {
			foreach(Action i in this.lastUpdateQueue) {
				i.Invoke();
			}
			lastUpdateQueue.Clear();
			lastUpdateQueue = null;
		}
	}
	
	
	/**
	 * utils
	 * */
	protected void display(System.Object obj)
	{
		if(DebugFlgChecker.IsDebugMode)
			DebugDisplay.PrintMessage(obj);
	}
	
	
	
	
	/**
	 * 安全にdestroy：破棄を二回呼ぶと例外を吐くので、出ないようにする
	 * */
	public static void destroySafety(UnityEngine.Object obj)
	{
		// Unity's overloaded == makes an already destroyed object compare equal to null, so a
		// second call returns here instead of destroying again.
		if(obj == null)
			return;
		
		UnityEngine.Object.Destroy(obj);
	}
	
	public void AddOnDestroyAction(Action a)
	{
		this.onDestroyQueue.Add(a);
	}
	
	void OnDestroy()
	{
		// Runs the registered actions in the order they were added, then empties the list.
		foreach(Action a in onDestroyQueue) {
			a.Invoke();
		}
		onDestroyQueue.Clear();
	}
	
	public static void onBackKeyDown(Action i_action)
	{
		// Fires only in the frame Escape (the Android back key) goes down. It stops all sound
		// effects before running the action.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			//android用 145725_Androidは終了時に、サスペンド中のサウンドが再開される
			SystemScene.aamc.StopSeAll();
			i_action();
		}
	}
	
	public static void onBackKeyButton(Action i_action)
	{
		// Unlike onBackKeyDown, this fires on every frame while Escape is held and leaves sounds
		// alone.
		if(Input.GetKey(KeyCode.Escape))
			i_action();
	}
	
	public static void onBackKeyUp(Action i_action)
	{
		// Fires once, in the frame Escape is released.
		if(Input.GetKeyUp(KeyCode.Escape))
			i_action();
	}
}
