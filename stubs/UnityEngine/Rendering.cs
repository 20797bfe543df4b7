// Stand-in for Unity's API (UnityEngine): rendering types. They hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		/// <summary>The blank that Resources.Load makes when no file is there.</summary>
		internal TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
	}

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			if (source != null) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string n) { return props.TryGetValue(n, out var v) ? (Color)v : Color.white; }
		public void SetColor(string n, Color c) { props[n] = c; }
		public Texture GetTexture(string n) { return props.TryGetValue(n, out var v) ? (Texture)v : null; }
		public void SetTexture(string n, Texture t) { props[n] = t; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>A texture with its pixel array.</summary>
	public class Texture2D : Texture
	{
		Color32[] pixels;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height;
			pixels = new Color32[width * height];
		}
		public Color[] GetPixels() { return pixels.Select(p => (Color)p).ToArray(); }
		public void SetPixels(Color[] colors) { pixels = colors.Select(c => (Color32)c).ToArray(); }
		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
		public void Apply() { }
		/// <summary>
		/// EncodeToPNG gives an empty array in this stub, unlike Unity, which returns the texture's
		/// PNG-encoded bytes; ReadPixels below leaves the pixels unchanged, while Unity copies them
		/// from the screen.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return mats.FirstOrDefault(); } set { mats = new[] { value }; } }
		public Material material
		{
			// This stub returns the shared material itself, unlike Unity, whose material getter
			// gives the renderer its own copy on first use, so a change here reaches every holder
			// of that material.
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Collider : Component { }
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public TextAnchor anchor { get; set; }
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

	/// <summary>Plain orthographic maths: screen pixels to world units through orthographicSize.</summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				return GameObject.live.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
			}
		}
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		[Obsolete] public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		[Obsolete] public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize * 2f / pixelHeight;
			var local = new Vector3((p.x - pixelWidth / 2f) * unit, (p.y - pixelHeight / 2f) * unit, p.z);
			return transform.position + local;
		}
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			return ScreenToWorldPoint(new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z));
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			// Only the origin is set in this stub; the direction is not, while Unity points the
			// ray along the camera's view.
			return new Ray { origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)) };
		}
	}
}
