// Stand-in for Unity's API (UnityEngine): the object model. Unity is a host and is not rebuilt here;
// this keeps live objects, components and their life cycle so the game's scripts run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Object gives identity and Unity-style null, where a destroyed object compares equal to null.
	/// GameObject keeps the live list, its components (the Transform first) and the parent tree.
	/// Behaviour tracks awake and enabled state and fires Awake, OnEnable, OnDisable and OnDestroy
	/// through LifeCycle, which finds these methods by reflection and caches them. Destroy queues
	/// the object on Player.pendingDestroy, and DestroyNow later tears down its children and
	/// components. Instantiate copies the tree, points references inside the copy at the copied
	/// objects, then wakes the copy.
	/// </summary>
	public class Object
	{
		static int nextId = 1;
		int instanceId = nextId++;
		internal bool destroyed;

		public string name { get; set; } = "";

		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>Destroy runs at the end of the frame, as in Unity.</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		/// <summary>
		/// The delay t is ignored here, and the object is queued for the end of the current frame,
		/// whereas Unity destroys it only after t seconds.
		/// </summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Player.pendingDestroy.Add(obj);
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		internal virtual void DestroyNow() { destroyed = true; }

		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

		static Object Clone(Object original, Transform parent)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var copy = (Object)original.MemberwiseClone();
				copy.instanceId = nextId++;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var newGo = GameObject.CopyTree(srcGo, map);
			newGo.name = srcGo.name + "(Clone)";
			foreach (var pair in map) if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map);
			newGo.ActivateTree();
			return original is GameObject ? newGo : map[original];
		}

		internal Object ShallowCopy()
		{
			var copy = (Object)MemberwiseClone();
			copy.instanceId = nextId++;
			return copy;
		}

		static void RemapFields(object target, Dictionary<Object, Object> map)
		{
			for (var t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var v = f.GetValue(target);
					if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(target, n);
					else if (v is Object[] arr && arr.Any(e => e is Object && map.ContainsKey(e)))
					{
						var copy = (Object[])arr.Clone();
						for (int i = 0; i < copy.Length; i++) if (copy[i] is Object e && map.TryGetValue(e, out var m)) copy[i] = m;
						f.SetValue(target, copy);
					}
				}
			}
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public class GameObject : Object
	{
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroy, isAsset;
		bool activeSelfValue = true;

		public string tag = "Untagged";

		public GameObject(string name) : this(name, true) { }
		GameObject(string name, bool withTransform)
		{
			this.name = name;
			live.Add(this);
			if (withTransform) AttachComponent(new Transform());
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && !destroyed && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (!was && activeInHierarchy) ActivateTree();
			else if (was && !activeInHierarchy) DeactivateTree();
		}
		[Obsolete] public void SetActiveRecursively(bool state)
		{
			foreach (var t in transform.SelfAndDescendants().ToList()) t.gameObject.activeSelfValue = state;
			if (state && activeInHierarchy) ActivateTree(); else if (!state) DeactivateTree();
		}

		/// <summary>Wakes and enables what became active in this subtree.</summary>
		internal void ActivateTree()
		{
			if (!activeInHierarchy || Player.loadingScene) return;
			foreach (var t in transform.SelfAndDescendants().ToList())
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (var c in t.gameObject.components.ToList()) (c as Behaviour)?.OnBecameActive();
			}
		}
		void DeactivateTree()
		{
			foreach (var t in transform.SelfAndDescendants().ToList())
				foreach (var c in t.gameObject.components.ToList()) (c as Behaviour)?.OnBecameInactive();
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { req.m_Type0, req.m_Type1 })
					if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			if (type == typeof(Transform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			AttachComponent(c);
			if (activeInHierarchy && !Player.loadingScene) (c as Behaviour)?.OnBecameActive();
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		void AttachComponent(Component c)
		{
			c.gameObjectValue = this;
			c.name = name;
			components.Add(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.components).Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (var c in components.OfType<MonoBehaviour>().ToList())
			{
				var m = LifeCycle.Find(c.GetType(), methodName, true);
				if (m == null) continue;
				found = true;
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.Trim('/').Split('/');
				foreach (var root in live.Where(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]).ToList())
				{
					var t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) return root;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>A blank prefab asset: outside the scene, so nothing on it wakes until it is instantiated.</summary>
		internal static GameObject NewAsset(string name)
		{
			var go = new GameObject(name);
			go.isAsset = true;
			live.Remove(go);
			return go;
		}

		internal static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false);
			go.activeSelfValue = src.activeSelfValue;
			go.tag = src.tag;
			map[src] = go;
			foreach (var c in src.components)
			{
				var copy = (Component)c.ShallowCopy();
				copy.ResetForCopy();
				ResetUnserialized(copy);
				go.AttachComponent(copy);
				copy.name = c.name;
				map[c] = copy;
			}
			var t = go.transform;
			t.children = new List<Transform>();
			t.parentValue = null;
			foreach (var child in src.transform.children.ToList())
			{
				var cgo = CopyTree(child.gameObject, map);
				cgo.transform.parentValue = t;
				t.children.Add(cgo.transform);
			}
			return go;
		}

		/// <summary>
		/// As Unity's Instantiate: a script's fields that Unity does not serialize (non-public ones without
		/// [SerializeField]) are not copied; they hold what a new instance holds.
		/// </summary>
		static void ResetUnserialized(Component copy)
		{
			var type = copy.GetType();
			if (type.Assembly == typeof(Object).Assembly) return;
			var fresh = Activator.CreateInstance(type, true);
			for (var t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(SerializeField), false)) f.SetValue(copy, f.GetValue(fresh));
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
			foreach (var c in components.Skip(1).ToList()) c.DestroyNow();
			transform.parentValue?.children.Remove(transform);
			transform.destroyed = true;
			base.DestroyNow();
			live.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectValue;
		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue?.transform; } }

		internal virtual void ResetForCopy() { }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Destroying a Transform here destroys its whole GameObject, whereas Unity refuses to
			// destroy a Transform component and logs an error.
			if (this is Transform) { gameObject.DestroyNow(); return; }
			(this as Behaviour)?.OnDestroyed();
			base.DestroyNow();
			gameObject?.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		internal bool awoken, started, isEnabledNow;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (gameObject == null || !gameObject.activeInHierarchy) return;
				if (value) OnBecameActive(); else OnBecameInactive();
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }

		internal override void ResetForCopy() { awoken = started = isEnabledNow = false; }

		internal void OnBecameActive()
		{
			if (destroyed) return;
			if (!awoken)
			{
				awoken = true;
				LifeCycle.Call(this, "Awake");
				if (destroyed) return;
			}
			if (enabledValue && !isEnabledNow && gameObject.activeInHierarchy)
			{
				isEnabledNow = true;
				LifeCycle.Call(this, "OnEnable");
			}
		}
		internal void OnBecameInactive()
		{
			if (isEnabledNow)
			{
				isEnabledNow = false;
				LifeCycle.Call(this, "OnDisable");
			}
			if (this is MonoBehaviour mb && !gameObject.activeInHierarchy) mb.StopAllCoroutines();
		}
		internal void OnDestroyed()
		{
			OnBecameInactive();
			(this as MonoBehaviour)?.StopAllCoroutines();
			if (awoken) LifeCycle.Call(this, "OnDestroy");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>
		/// The routine starts here even on an inactive game object, whereas Unity logs an error and
		/// does not start a coroutine there.
		/// </summary>
		public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopAllCoroutines() { foreach (var co in coroutines.ToList()) co.Stop(); }

		public static void print(object message) { Debug.Log(message); }

		internal override void ResetForCopy()
		{
			base.ResetForCopy();
			typeof(MonoBehaviour).GetField(nameof(coroutines), BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, new List<Coroutine>());
		}
	}

	/// <summary>Finds the life-cycle methods by name, as Unity does: any visibility, most derived declaration first.</summary>
	internal static class LifeCycle
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArgs)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, name + withArgs), out var hit)) return hit;
				MethodInfo found = null;
				for (var t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && (withArgs ? m.GetParameters().Length <= 1 : m.GetParameters().Length == 0))
						.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				}
				cache[(type, name + withArgs)] = found;
				return found;
			}
		}

		/// <summary>Calls a message; an exception is logged and the frame goes on, as in Unity.</summary>
		internal static void Call(Behaviour b, string name)
		{
			var m = Find(b.GetType(), name, false);
			if (m == null) return;
			try
			{
				var r = m.Invoke(b, null);
				if (r is System.Collections.IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
		}
	}
}
