/*
 * On Awake, it swaps the TitleTexture object's material for a copy of the English title material.
 * The copy's texture pixels are hue-shifted by 60 degrees. It prints the old material's instance
 * ID and the elapsed milliseconds. conv sends every pixel through RGBtoHSV and HSVtoRGB, which use
 * 0-255 channels, hue in whole degrees, and saturation and value scaled to 0-255.
 */
using UnityEngine;

public class EmptyScene : LocalMono {
	protected override void onAwake()
	{
		base.onAwake();
		
		// An object named TitleTexture must exist, or Find returns null and this line throws.
		Material target = GameObject.Find("TitleTexture").gameObject.GetComponent<Renderer>().material;
		print(target.GetInstanceID());
		System.DateTime start = System.DateTime.Now;
		Material mate = new Material((Resources.Load("en/Materials/TitleMaterialEn", typeof(Material))) as Material);
		Texture2D text = mate.mainTexture as Texture2D;
		// The shifted pixels go into a new ARGB32 texture of the same size, so the loaded asset's
		// own texture is left as it was.
		Texture2D old = new Texture2D(text.width, text.height, TextureFormat.ARGB32, false);
		Color32[] cols = text.GetPixels32();
		conv(cols);
		old.SetPixels32(cols);
		old.Apply();
		mate.mainTexture = old;
		GameObject.Find("TitleTexture").gameObject.GetComponent<Renderer>().material = mate;
		// Destroys the material the renderer held before the swap, the one whose ID was printed
		// above.
		UnityEngine.Object.Destroy(target);
		System.DateTime end = System.DateTime.Now;
		print((end-start).TotalMilliseconds);
	}
	
	void conv(Color32[] cols)
	{
		for(int i = 0; i < cols.Length; ++i)
		{
			int[] hsv = RGBtoHSV (cols[i].r, cols[i].g, cols[i].b);
			// Adds 60 degrees of hue and wraps, so 330 becomes 30; saturation, value and alpha
			// stay unchanged.
			hsv[0] = (hsv[0] + 60) % 360;
			int[] res = HSVtoRGB (hsv[0], hsv[1], hsv[2]);
			cols[i].r = (byte)res[0];
			cols[i].g = (byte)res[1];
			cols[i].b = (byte)res[2];
		}
	}
	public int[] RGBtoHSV(int red, int green, int blue) {
		int[] res = new int[3];
		
		float max = System.Math.Max(red, System.Math.Max(green, blue));
		float min = System.Math.Min(red, System.Math.Min(green, blue));
		float b = max - min;
		
		if(max == min) {
			res[0] = 0;
		}
		else if(max == red) {
			// When red is the maximum, the hue is 60*(g-b)/range plus 360, then mod 360, so
			// negative values wrap. For r=255, g=0, b=128 this gives -30.1+360, cast to 329.
			res[0] = (int) (60 * (green - blue) / b + 360) % 360;
		}
		else if(max == green) {
			// When green is the maximum the hue falls in 60..180, and when blue is the maximum it
			// falls in 180..300, so neither case needs wrapping.
			res[0] = (int) (60 * (blue - red) / b) + 120;
		}
		else if(max == blue) {
			res[0] = (int) (60 * (red - green) / b) + 240;
		}
		
		if(max == 0) {
			res[1] = 0;
		}
		else {
			// Saturation is range over max, scaled to 0-255; black (max 0) is handled above to
			// avoid dividing by zero.
			res[1] = (int) (255 * (b / max));
		}
		
		res[2] = (int) (max);
		return res;
	}
	
	public int[] HSVtoRGB(int h, int s, int v) {
		float f;
		int i, p, q, t;
		int[] res = new int[3];
		
		float hh = s / 255.0f;
		float hhh = (h / 60.0f);
		
		// i is the 60-degree sector 0-5, and % 6 folds h=360 back to sector 0. f is the position
		// within the sector, so h=90 gives i=1 and f=0.5.
		i = (int)System.Math.Floor(hhh) % 6;
		f = hhh - (float)System.Math.Floor(hhh);
		// For v=200, s=255 and f=0.5, p, q and t come out as 0, 100 and 100.
		p = (int)System.Math.Round(v * (1 - hh));
		q = (int)System.Math.Round(v * (1 - hh * f));
		t = (int)System.Math.Round(v * (1 - hh * (1 - f)));
		switch(i) {
		case 0:
			res[0] = v;
			res[1] = t;
			res[2] = p;
			break;
		case 1:
			res[0] = q;
			res[1] = v;
			res[2] = p;
			break;
		case 2:
			res[0] = p;
			res[1] = v;
			res[2] = t;
			break;
		case 3:
			res[0] = p;
			res[1] = q;
			res[2] = v;
			break;
		case 4:
			res[0] = t;
			res[1] = p;
			res[2] = v;
			break;
		case 5:
			res[0] = v;
			res[1] = p;
			res[2] = q;
			break;
		}
		return res;
	}
	protected override void onUpdate()
	{
		base.onUpdate();
	}
}
