/*
 * Interfaces for cloneable key values and for settable attribute values that refer to a key index.
 */
using UnityEngine;

/*
 * キー値クラスのインターフェイス
 */
public interface SsAttrValueInterface
{
	SsAttrValueInterface Clone();
};

public interface SsAttrValue
{
	bool HasValue {get;}
	int RefKeyIndex {get;set;}
	void SetValue(object v);
};
