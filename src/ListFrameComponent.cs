/*
 * Wraps the StageName child polygon with show, fade and material calls; each call returns early
 * when the polygon is missing.
 */
using UnityEngine;
using LocalExt;

public class ListFrameComponent : LocalMono{
	
	private SimplePolygon paramName;

	protected override void onAwake()
	{
		base.onAwake();
		if(this.paramName == null)
		{
			paramName = this.GetComponentFromChildren<SimplePolygon>("StageName");
		}
		setVisible(true);
	}
	
	protected override void onStart()
	{
		base.onStart();
	}

	protected override void onUpdate()
	{
		base.onUpdate();
	}

	/// <summary>
	/// Returns false when the polygon is missing and true after setting it.
	/// </summary>
	public bool setVisible(bool i_b)
	{
		if(paramName == null)
			return false;

		paramName.visible = i_b;
		paramName.DirtyFlag = true;
		return true;
	}
	
	public void FadeOut()
	{
		if(this.paramName == null)
			return;
		this.paramName.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
	}
	
	/// <summary>
	/// Retries the child lookup first, so fading in can still succeed if the earlier lookup found
	/// nothing.
	/// </summary>
	public void FadeIn()
	{
		if(this.paramName == null)
		{
			paramName = this.GetComponentFromChildren<SimplePolygon>("StageName");
		}
		if(this.paramName == null)
			return;

		this.paramName.StartAlphaFading(this,AnimationNumber.CreateFadingInCount());
	}
	
	public void SetMaterial(Material mat)
	{
		if(this.paramName == null)
			return;
		this.paramName.SetMaterial(mat);
	}
}
