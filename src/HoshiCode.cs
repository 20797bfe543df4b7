/*
 * Shows a row of star polygons in which the first n are active.
 */
using UnityEngine;
using LocalExt;
public class HoshiCode : LocalMono {
	
	SimplePolygon[] item;
	/// <summary>
	/// Read in onAwake to find the children Hoshi1 to HoshiN; it must be 0 to 5 because item holds
	/// five slots.
	/// </summary>
	public int HoshiNum;

	protected override void onAwake()
	{
		base.onAwake();
		this.item = new SimplePolygon[5];
		int n = 0;
		string name = string.Empty;
		for(int i = 0; i < HoshiNum; i++)
		{
			n = i + 1;
			name = string.Format("Hoshi{0:0}",n);
			this.item[i] = this.GetComponentFromChildren<SimplePolygon>(name);
			this.item[i].visible = true;
			this.item[i].DirtyFlag = true;
		}

		// All stars start hidden.
		SetVisibleAll(false);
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
	/// E.g. HoshiNum 5 and n 3 activate stars 0 to 2 and deactivate 3 and 4.
	/// </summary>
	public void SetHoshiNum(int n)
	{
		for(int i = 0; i < HoshiNum; i++)
		{
			if(i < n)
			{
				this.setVisible(i, true);
			}
			else
			{
				this.setVisible(i, false);
			}
		}
	}

	/// <summary>
	/// Out-of-range ids return false; this toggles the star's GameObject rather than its visible
	/// flag.
	/// </summary>
	public bool setVisible(int id,bool i_b)
	{
		if(item == null)
			return false;
		
		if (id < 0 || id >= HoshiNum)
			return false;

        item[id].gameObject.SetActive(i_b);
		return true;
	}
	
	public void SetVisibleAll(bool b)
	{
		for(int i = 0; i < HoshiNum; i++ )
		{
			this.setVisible(i, b);
		}
	}
}
