// Stand-in for the SpriteStudio animation plug-in (a renderer, not rebuilt here). SsSprite holds its
// animation and advances AnimFrame each Update; at EndFrame it counts PlayCount down and calls
// AnimationFinished, so the game's flows that wait for an animation go on. Nothing is drawn.
// The Ss* enums and interfaces that the game's own files hold stay in src.
using UnityEngine;

public class SsAnimation : ScriptableObject
{
	public int FPS = 30;
	public int EndFrame;
}

public class SsCurveParams { }

public class SsRect
{
	public int Left, Top, Right, Bottom;
}

public class SsPartRes
{
	public SsRect PicArea = new SsRect();
	public int OriginY;
	public Vector2[] UVs = new Vector2[4];

	/// <summary>UVs of the picture area in a 1x1 image, less the given margins in pixels.</summary>
	public void CalcUVs(int left, int top, int right, int bottom)
	{
		UVs[0] = new Vector2(PicArea.Left + left, PicArea.Top + top);
		UVs[1] = new Vector2(PicArea.Right - right, PicArea.Top + top);
		UVs[2] = new Vector2(PicArea.Right - right, PicArea.Bottom - bottom);
		UVs[3] = new Vector2(PicArea.Left + left, PicArea.Bottom - bottom);
	}
}

public class SsPart
{
	Material material = new Material((Shader)null);
	public string Name;
	public Vector3 _pos;
	public Vector3 _scale = Vector3.one;
	public SsPartRes _res = new SsPartRes();

	public Material GetMaterial() { return material; }
	public void ChangeMaterial(Material m) { material = m; }
}

public static class SsShaderManager
{
	/// <summary>The index of a shader type in an image's material list: colour op, alpha op, material colour.</summary>
	public static int ToSerial(SsShaderType t)
	{
		int v = (int)t;
		return (v & (int)SsShaderType.ColorMask) * 10 + ((v & (int)SsShaderType.AlphaMask) >> (int)SsShaderType.AlphaShift) * 2 + ((v >> (int)SsShaderType.MatColShift) & 1);
	}
}

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SsSprite : MonoBehaviour
{
	public delegate void AnimationCallback(SsSprite sprite);

	public SsAnimation _animation;
	public float AnimFrame;
	public float Speed = 1f;
	public int PlayCount;
	public bool _uvChanged;
	public AnimationCallback AnimationFinished;
	SsPart[] parts = { new SsPart { Name = "root" }, new SsPart { Name = "body" }, new SsPart { Name = "eye" } };
	bool playing = true;
	int playedCount;

	public float EndFrame { get { return _animation == null ? 0 : _animation.EndFrame; } }

	public void ReplaceAnimation(SsAnimation anim) { _animation = anim; }
	public SsPart[] GetParts() { return parts; }
	public SsPart GetPart(int index) { return index >= 0 && index < parts.Length ? parts[index] : null; }
	public SsPart GetPart(string name) { return System.Array.Find(parts, p => p.Name == name); }

	public void Play() { playing = true; }
	public void Pause() { playing = false; }
	public void ResetAnimationStatus() { AnimFrame = 0; playedCount = 0; }
	public void UpdateVertex() { }
	public void UpdateAlways() { _uvChanged = false; }

	void Update()
	{
		if (!playing) return;
		AnimFrame += Time.deltaTime * (_animation == null ? 30 : _animation.FPS) * Speed;
		if (AnimFrame < EndFrame) return;
		playedCount++;
		if (PlayCount > 0 && playedCount >= PlayCount)
		{
			AnimFrame = EndFrame;
			playing = false;
			if (AnimationFinished != null) AnimationFinished(this);
		}
		else AnimFrame = EndFrame > 0 ? AnimFrame % EndFrame : 0;
	}
}
