using UnityEngine;

public enum SsKeyAttr
{
	PosX				= 0,	// position
	PosY				,	//
	Angle				,	// angle
	ScaleX			,	// scale
	ScaleY			,	//
	Trans			,	// translucency
	Prio				,	// priority
	FlipH			,	// h flip
	FlipV			,	// v flip
	Hide				,
	PartsCol			,	// part color
	PartsPal			,	//	カラーテーブル参照色１番を使用するかどうか
	Vertex			,	// vertex correction
	User				,	// user data
	Sound			,	// sound data
    ImageOffsetX    , 
    ImageOffsetY    ,
    ImageOffsetW    ,
    ImageOffsetH    ,
    OriginOffsetX   ,
    OriginOffsetY   ,
	/// <summary>
	/// Values run from 0 without gaps, so Num equals the attribute count, 21.
	/// </summary>
	Num	 
};
