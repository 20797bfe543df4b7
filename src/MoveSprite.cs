/*
 * Once startMove is called, moves the mover object along its own x axis by velocityX on each
 * Update until stopMove. startMove places mover at the appear position and records the direction:
 * right when the appear x is at or left of the disappear x. The disappear x is only stored; this
 * class does not stop there.
 */
using UnityEngine;

public class MoveSprite : LocalMono
{
	// movable spriteオブジェクト
	protected GameObject mover = null;
	private bool m_bMove;
	protected float m_velocityX;
	private Vector3 m_appearPos;
	private float m_disappearPosX;
	//Right dir:true; Left dir:false
	protected bool m_bDirRight;

	protected override void onAwake()
	{
		base.onAwake();
		
		// 出現位置
		Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
		this.m_appearPos = pos;
		
		// 消失位置X座標
		this.m_disappearPosX = 0.0f;
		
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		
		if (!this.m_bMove)
			return;
		
		if (this.mover == null)
			return;
		
		// Velocity is applied per frame, not per second, so speed depends on frame rate; a
		// negative value moves left.
		mover.transform.Translate (m_velocityX, 0, 0);

	}

	/**
	 * プロパティ
	 * */
	public bool bMove {
		get {
			return this.m_bMove;
		}
	}

	public float velocityX {
		get {
			return this.m_velocityX;
		}
		set {
			this.m_velocityX = value;
		}
	}

	public Vector3 appearPos {
		get {
			return this.m_appearPos;
		}
	}

	public float disappearPosX {
		get {
			return this.m_disappearPosX;
		}
	}
	
	protected override void onLateUpdate()
	{
		base.onLateUpdate();
	}

	/**
	 * 移動開始
	 * */
	protected void startMove(Vector3 i_appVec, float i_disAppX, float i_vX)
	{
		// 移動開始
		this.m_bMove = true;
		this.m_appearPos = i_appVec;
		this.m_disappearPosX = i_disAppX;
		this.m_velocityX = i_vX;
		
		// 出現位置に移動
		mover.transform.localPosition = this.m_appearPos;

		//Check directhion
		if(m_appearPos.x <= m_disappearPosX)
		{
			m_bDirRight = true;
		}else
		{
			m_bDirRight = false;
		}

	}

	/**
	 * 移動停止
	 * */
	public void stopMove()
	{
		this.m_bMove = false;
	}
}
