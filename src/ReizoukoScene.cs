/*
 * On awake, sets up the fade-in state with a do-nothing callback; updates defer to the base.
 */
using UnityEngine;

public class ReizoukoScene : LocalMono
{
	protected override void onAwake()
	{
		base.onAwake();
		SystemScene.fpp.PrepareFadeInState(delegate
		{
		});
	}

	protected override void onUpdate()
	{
		base.onUpdate();
	}
}
