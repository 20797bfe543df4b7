/*
 * Builds a 512x512 texture on the CPU and shows it on the Gazou polygon. It draws an icon into a
 * transparent canvas, then alpha-blends a full-size name image over the whole canvas.
 */
using UnityEngine;
using LocalExt;

public class PixelMixTest : LocalMono {

	private SimplePolygon m_gazou;
	private Texture2D tex;

	protected override void onAwake() {
		base.onAwake();
		this.m_gazou = this.GetComponentFromChildren<SimplePolygon>("Gazou");
		
		
		int j, k, c, d, e, f;
		int image_width = 512;
		int image_height = 512;
		this.tex = new Texture2D(image_width, image_height, TextureFormat.ARGB32, false);
		Texture2D texIcon = (Texture2D)Resources.Load("test/gohanIcon");
		Texture2D texName = (Texture2D)Resources.Load("test/gohan");
		// A new Color array is all zero, so the canvas starts as fully transparent black.
		Color[] colors = new Color[image_width * image_height];
		
		this.tex.SetPixels(colors);
		
		// アイコンを左下から(200,200)に描画. texIcon はアイコンの画像データ. e, f はアイコンのXサイズ、Yサイズ
		c=200; d=200; e=256; f=256;
		// GetPixels lists pixels row by row from the bottom-left, so index j + k*e is column j of
		// row k. The icon must be readable and at least 256x256, and 200+255 stays inside the
		// 512-pixel canvas.
		Color[] colorsIcon = texIcon.GetPixels();
		for(j=0;j<e;j++) {
			for(k=0;k<f;k++) {
				if(colorsIcon[j + k * e].a > 0){
					colors[c+j+(d+k) * image_width] = colorsIcon[j+k*e];
				}
			}
		}
		
		// 帯の画像を左下から描画
		c=0; d=0; e=512; f=512;
		Color clrIcon,clrName,clrBlend;
		float n_bea;
		Color[] colorsName = texName.GetPixels();
		for(j=0;j<e;j++) {
			for(k=0;k<f;k++) {
				clrIcon = colors[c+j+(d+k) * image_width];
				clrName = colorsName[j + k * e];
				// Over-blend of the name image onto the canvas. With a name alpha of 0.25, an icon
				// red of 1 and a name red of 0 give 0.75. The result's alpha is the larger of the
				// two alphas.
				n_bea = 1.0f - clrName.a;
				clrBlend.r = clrIcon.r * n_bea + clrName.r * clrName.a;
				clrBlend.g = clrIcon.g * n_bea + clrName.g * clrName.a;
				clrBlend.b = clrIcon.b * n_bea + clrName.b * clrName.a;
				clrBlend.a = Mathf.Max(clrIcon.a,clrName.a);
				
				colors[c+j+(d+k) * image_width] = clrBlend;
			}
		}
		
		this.tex.SetPixels(colors);
		this.tex.Apply();
		
		
		
		this.m_gazou.ChangeTexture(tex);
		this.setVisible(true);
	}

	protected override void onStart() {
		base.onStart();
	}
	
	protected override void onUpdate() {
		base.onUpdate();

	}

	// 画像を表示状態にする	
	public bool setVisible(bool i_b)
	{
		
		if ( null == m_gazou )
			return	false;
		
		m_gazou.visible = i_b;
		
		return	true;
	}
}
