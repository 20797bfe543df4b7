/*
 * Builds a flat rectangle mesh PlainBoardWidth by PlainBoardHeight, centred on the object and
 * tinted with BaseColor. It adds or removes a MeshCollider according to IsMeshCollider. It also
 * runs in the editor: outside play mode it rebuilds on every Update, and in play mode only when
 * DirtyFlag is set, which calculateParams then clears. The mesh comes from MeshCreator and is
 * destroyed with the component.
 */
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(MeshFilter))]
[ExecuteInEditMode]
public class PlainPolygon : LocalMono {

	public UnityEngine.Color BaseColor;
	public int PlainBoardWidth;
	public int PlainBoardHeight;
	public bool IsMeshCollider;
	/// <summary>
	/// Setting this to true makes the next play-mode Update recompute size, colour and collider.
	/// </summary>
	public bool DirtyFlag {get; set;}
	private Mesh myMesh;
	private Texture texture;
	private bool visible;

	protected override void onAwake()
	{
		base.onAwake();
		this.myMesh = null;
		this.calculateParams();
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		
		if(!UnityEngine.Application.isPlaying) {
			this.calculateParams();
		} else {
			if(this.DirtyFlag) {
				this.calculateParams();
			}
		}
		
	}

	protected override void onLateUpdate()
	{
		base.onLateUpdate();
		// visible is set to true by every calculateParams, so the renderer is enabled from the
		// first late update onwards.
		this.GetComponent<Renderer>().enabled = visible;
	}

	void OnDestroy()
	{
		destroySafety(myMesh);
	}
	
	protected virtual void onPreCalculateParams()
	{
	}
	
	private void calculateParams()
	{
		// The mesh is created only once, and the MeshFilter's previous mesh is destroyed before
		// the new one is assigned.
		if(this.myMesh == null) {
			myMesh = MeshCreator.CreateMesh();
			myMesh.name = "PlainPolygon";
			destroySafety(GetComponent<MeshFilter>().mesh);
			this.GetComponent<MeshFilter>().mesh = myMesh;
		}
		
		// Subclasses can adjust BaseColor or the board size here before they are applied.
		onPreCalculateParams();
		
		this.recalculateSize();
		this.refreshColor();
		
		MeshCollider mc = gameObject.GetComponent<MeshCollider>();
		if(IsMeshCollider) {
			if(mc == null)
				gameObject.AddComponent<MeshCollider>();
		} else {
			// With no collider present, mc is null and destroySafety returns.
			destroySafety(mc);
		}
		
		this.visible = true;
		this.DirtyFlag = false;
	}
	
	/**
	 * 平面のぼーどの大きさをセット
	 * */
	private void recalculateSize()
	{
		// A 100 by 40 board puts the corners at (±50, ±20), ordered top-left, top-right,
		// bottom-left, bottom-right.
		float halfWidth = 0.5f*this.PlainBoardWidth;
		float halfHeight = 0.5f*this.PlainBoardHeight;
		
		this.myMesh.vertices = new Vector3[]{
											new Vector3(-halfWidth, halfHeight, 0),
											new Vector3(halfWidth, halfHeight, 0),
											new Vector3(-halfWidth, -halfHeight, 0),
											new Vector3(halfWidth, -halfHeight, 0)
											};
	}

	private void refreshColor()
	{
		
		// Sets one entry per existing vertex colour; if the mesh has no colours, the array is
		// empty and the loop does nothing.
		Color[] c = this.myMesh.colors;
		for (int j = 0; j < c.Length; j++) {
			c[j] = this.BaseColor;
		}
		this.myMesh.colors = c;
	}
}
