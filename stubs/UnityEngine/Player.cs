// Stand-in for Unity's player loop (UnityEngine): frames, time and coroutines. Unity is a host and is
// not rebuilt; Player.RunFrames is the driver that the start (example/Player) and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		internal static readonly List<Object> pendingDestroy = new List<Object>();

		internal static bool QuitRequested { get; set; }

		/// <summary>Runs one frame: Start for new behaviours, Update, coroutines, LateUpdate, OnGUI, then the frame's Destroy calls.</summary>
		public static void RunFrame()
		{
			Input.BeginFrame();
			float step = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += step;
			Time.frameCount++;

			var behaviours = Live();
			foreach (var b in behaviours)
			{
				if (b.started || !b.isActiveAndEnabled || b.destroyed) continue;
				b.started = true;
				LifeCycle.Call(b, "Start");
			}
			foreach (var b in behaviours) if (b.started && b.isActiveAndEnabled && !b.destroyed) LifeCycle.Call(b, "Update");
			foreach (var mb in behaviours.OfType<MonoBehaviour>())
				foreach (var co in mb.coroutines.ToList()) if (!mb.destroyed && co.lastStepFrame != Time.frameCount) co.Step();
			foreach (var b in behaviours) if (b.started && b.isActiveAndEnabled && !b.destroyed) LifeCycle.Call(b, "LateUpdate");
			foreach (var b in behaviours)
			{
				if (!b.started || !b.isActiveAndEnabled || b.destroyed) continue;
				// Each script's OnGUI starts from the identity matrix, as in Unity.
				GUI.matrix = Matrix4x4.identity;
				LifeCycle.Call(b, "OnGUI");
			}
			Input.EndFrame();
			FlushDestroy();
		}

		internal static bool loadingScene;

		/// <summary>
		/// Loads a scene as Unity does: every object that build creates exists before any of them wakes;
		/// then the root objects wake in the order they were made.
		/// </summary>
		public static void LoadScene(Action build)
		{
			int first = GameObject.live.Count;
			loadingScene = true;
			try { build(); }
			finally { loadingScene = false; }
			foreach (var go in GameObject.live.Skip(first).Where(g => g.transform.parent == null).ToList()) go.ActivateTree();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++) RunFrame();
		}

		/// <summary>A run of the app: frames until the count is spent or Application.Quit, then OnApplicationQuit.</summary>
		public static void Run(int frames)
		{
			RunFrames(frames);
			Send("OnApplicationQuit", null);
		}

		/// <summary>The app going to the background (true) or coming back (false): OnApplicationPause.</summary>
		public static void Pause(bool paused) { Send("OnApplicationPause", paused); }

		static void Send(string message, object value)
		{
			foreach (var mb in Live().OfType<MonoBehaviour>())
			{
				var m = LifeCycle.Find(mb.GetType(), message, true);
				if (m == null || mb.destroyed) continue;
				try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
				catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			}
		}

		/// <summary>Runs frames until the condition holds or the count runs out; true when it held.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				RunFrame();
			}
			return condition();
		}

		static List<Behaviour> Live()
		{
			return GameObject.live.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList()).OfType<Behaviour>().ToList();
		}

		internal static void FlushDestroy()
		{
			var list = pendingDestroy.ToList();
			pendingDestroy.Clear();
			foreach (var o in list) o.DestroyNow();
		}

		/// <summary>Destroys every live object and resets time: a clean scene for the next start or test.</summary>
		public static void Reset()
		{
			foreach (var go in GameObject.live.ToList()) if (go.transform.parent == null) go.DestroyNow();
			GameObject.live.Clear();
			Resources.placed.Clear();
			pendingDestroy.Clear();
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			QuitRequested = false;
			Input.Reset();
			Application.targetFrameRate = -1;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		float waitUntil;
		internal bool finished;
		internal int lastStepFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Stop()
		{
			finished = true;
			stack.Clear();
			owner.coroutines.Remove(this);
		}

		bool Waiting()
		{
			switch (waitingOn)
			{
				case WaitForSeconds _: return Time.time < waitUntil;
				case Coroutine c: return !c.finished;
				case WWW w: return !w.isDone;
				case AsyncOperation a: return !a.isDone;
				default: return false;
			}
		}

		/// <summary>Resumes the routine once, unless what it waits on is not done.</summary>
		internal void Step()
		{
			lastStepFrame = Time.frameCount;
			if (finished || Waiting()) return;
			waitingOn = null;
			while (stack.Count > 0)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Stop();
					return;
				}
				if (finished) return;
				if (!more) { stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
				if (y is Coroutine || y is WaitForSeconds || y is WWW || y is AsyncOperation) waitingOn = y;
				return;
			}
			finished = true;
			owner.coroutines.Remove(this);
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
	}

	public static class Time
	{
		internal static float time { get; set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}
}
