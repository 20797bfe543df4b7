/*
 * Holds no state and does nothing; its constructor is empty.
 */
using UnityEngine;
using static UserInput;

public class DebugGUIExt {

    public DebugGUIExt()
	{
	}
}
