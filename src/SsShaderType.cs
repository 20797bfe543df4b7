/*
 * Packs a color blend into bits 0–3, an alpha blend into bits 4–7 and a material color mode into
 * bit 8. AlphaShift and MatColShift hold shift counts, not flags, and Mask 511 covers all nine
 * bits.
 */
using System;
[Flags]
public enum SsShaderType
{
    NonColor = 0,
    MixColor = 1 << 0,
    MulColor = 2 << 0,
    AddColor = 3 << 0,
    SubColor = 4 << 0,
    ColorMask = 15<<0,
    AlphaShift= 4,
    NonAlpha = 0 << 4,
    MixAlpha = 1 << 4,
    MulAlpha = 2 << 4,
    AddAlpha = 3 << 4,
    SubAlpha = 4 << 4,
    AlphaMask = 15<<4,
    MatColShift = 8,
    NonMatColor = 0 << 8,
    MulMatColor = 1 << 8,
    Mask     = 511,
    Num		 = 50
};
