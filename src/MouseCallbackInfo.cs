/*
 * Holds a name, a key state and a callback; LocalMono.MouseCallback fires the callback when both
 * match, and None matches any state.
 */
using System;

public class MouseCallbackInfo
{
	public string key;
	public UserInput.KeyState state;
	public Func<string, UserInput.KeyState, bool> callback;
	
	public MouseCallbackInfo(string s, UserInput.KeyState k, Func<string, UserInput.KeyState, bool> cb)
	{
		key = s;
		state = k;
		callback = cb;
	}
}
