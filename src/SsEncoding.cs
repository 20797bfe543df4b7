/*
 * Exposes code page 932 and UTF-8 encodings, and re-encodes a string from one encoding to another.
 */
using UnityEngine;
using System.Text;
public static class SsEncoding {
    static public System.Text.Encoding SJIS {get{ return Encoding.GetEncoding(932); } }
    static public System.Text.Encoding UTF8 {get{ return Encoding.GetEncoding("utf-8"); } }
    /// <summary>
    /// Round-trips the text through bytes: it encodes with srcEnc, converts the bytes to dstEnc,
    /// then decodes them with dstEnc into a new string.
    /// </summary>
    static public string ConvertTo(System.Text.Encoding srcEnc, System.Text.Encoding dstEnc , string srcStr) {
        byte[] srcBytes = srcEnc.GetBytes(srcStr);
        byte[] dstBytes = System.Text.Encoding.Convert(srcEnc, dstEnc, srcBytes);
        // Sizing the buffer with GetCharCount lets GetChars fill it exactly.
        char[] dstChars = new char[ dstEnc.GetCharCount(dstBytes, 0, dstBytes.Length) ];
        dstEnc.GetChars(dstBytes, 0, dstBytes.Length, dstChars, 0);
        return new string(dstChars);
    }
};
