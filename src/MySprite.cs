/*
 * Shows one sprite at a time on the required SpriteRenderer, given either directly or by index
 * into data.sprites; SetVisible toggles the renderer's GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class MySprite : MonoBehaviour {
	public Sprites data;
	public SpriteRenderer thisRenderer;

	/// <summary>
	/// Reset runs when the component is added or reset in the editor, and fills thisRenderer from
	/// the same GameObject.
	/// </summary>
	void Reset () {
		thisRenderer = GetComponent<SpriteRenderer>();
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetSprite(Sprite s)
	{
		this.thisRenderer.sprite = s;
	}

	public void SetSprite(int no)
	{
		// An index past the end is ignored, but a negative index is not checked here and throws.
		if(no >= this.data.sprites.Length)
			return;
		this.SetSprite(this.data.sprites[no]);
	}

	public void SetVisible(bool b)
	{
		this.thisRenderer.gameObject.SetActive(b);
	}
}
