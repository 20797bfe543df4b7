/*
 * Serializable record of an image's path, texture, per-shader materials and pixel size. A shared
 * placeholder instance has path "INVALID" and is 8×8 at 8 bpp.
 */
using UnityEngine;
using System;
[Serializable]
public class SsImageFile
{
    public string path;			// png path
    public Texture2D texture;		// pixel data
    public Material[] materials;	// shader types
    public int width;				// pixel width
    public int height;				// pixel height
    public int bpp;				// bit per pixel
    public static SsImageFile invalidInstance;
    static SsImageFile() {
        invalidInstance=new SsImageFile ();
        invalidInstance.path="INVALID";
        invalidInstance.width=8;
        invalidInstance.height=8;
        invalidInstance.bpp=8;
    }
    /// <summary>
    /// Maps the shader type to an index through SsShaderManager.ToSerial. Returns null when there
    /// is no materials array or when the index is past its end.
    /// </summary>
    public Material GetMaterial(SsShaderType t) {
        if(materials==null) return null;
        int	num;
        num = SsShaderManager.ToSerial(t);
        if(num >= materials.Length) return null;
        return materials[ num ];
    }
}
