using System;
public enum SsKeyValueType 
{
    Data = 0,    // data
    Param,      // animation attr parametor
    Point,      // point
    Palette,    // color pallet
    Color,      // color(Vertex)
    Vertex,     // vertex format
    User,		// user data
    Sound,		// sound data
	/// <summary>
	/// Num counts the eight value types; Data is 0 and the default.
	/// </summary>
	Num,
} ;

public interface SsKeyFrameInterface
{
    SsKeyValueType ValueType { get; set; }
	int		Time {get;set;}		// frame position 
	object	ObjectValue{get ; set ; }
	bool	EqualsValue(SsKeyFrameInterface rhs);
	SsCurveParams Curve{get;set;}
};
