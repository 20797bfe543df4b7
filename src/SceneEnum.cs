/*
 * An enum-like class: static instances carry integer ids, and Is compares by id. Two instances
 * built with the same number therefore match even when they are different objects.
 */
using UnityEngine;

public class SceneEnum
{
	private int id;

	public SceneEnum(int i){
		this.id = i;
	}
	
	public static readonly SceneEnum None = new SceneEnum(-1);
	public static readonly SceneEnum WaitFadingIn = new SceneEnum(1000);
	public static readonly SceneEnum StartFadingIn = new SceneEnum(1010);
	public static readonly SceneEnum FadingIn = new SceneEnum(1020);
	public static readonly SceneEnum EndFadingIn = new SceneEnum(1030);
	public static readonly SceneEnum Playing = new SceneEnum(5000);

	public int Id {
		get 
		{
			return this.id;
		}
	}

	/// <summary>
	/// target must not be null.
	/// </summary>
	public virtual bool Is(SceneEnum target){
		return this.id == target.id;
	}
}
