/*
 * Holds scroll state for several list screens so a screen can reopen where it was left. Each
 * nested class stores a start id, a start position and a move amount, and some add a sort type and
 * an isShoujun flag; each Reset puts its fields back to their initial values. The three
 * encyclopedia offsets are plain floats that their own Reset methods set to 0.
 */
using UnityEngine;

public class CScrollParam
{
	public CReizoukoScrollParam	reizoukoScrollParam = new CReizoukoScrollParam();
	public CNamekoScrollParam	namekoScrollParam = new CNamekoScrollParam();

	public CQuestScrollParam	questScrollParam = new CQuestScrollParam();
	public CNamekoZukanScrollParam	namekoZukanScrollParam = new CNamekoZukanScrollParam();
	public CFoodZukanScrollParam foodZukanScrollParam = new CFoodZukanScrollParam();
	public CTutorialScrollParam tutorialScrollParam = new CTutorialScrollParam ();

	public float MoguZukanOffset;
	public float RyouriZukanOffset;
	public float OmoideZukanOffset;

	public void ResetReizouko()
	{
		// The loop runs exactly once; continue skips Reset when reizoukoScrollParam is null, so
		// the method then does nothing.
		for (int jdgCount = 0; jdgCount < 1; ++jdgCount)
		{
			if (this.reizoukoScrollParam == null) { continue; }

			this.reizoukoScrollParam.Reset();
		}
	}

	public void ResetMoguZukan()
	{
		this.MoguZukanOffset = 0;
	}

	public void ResetRyouriZukan()
	{
		this.RyouriZukanOffset = 0;
	}

	public void ResetOmoide()
	{
		this.OmoideZukanOffset = 0;
	}

	public class CReizoukoScrollParam
	{
		public int			sortType = 0;

		public bool			isShoujun = false;

		public int			StartId = 0;

		/// <summary>
		/// StartPos starts at -1, not 0, and Reset restores -1 as well.
		/// </summary>
		public float		StartPos = -1;

		public float		Move = 0;

		public void Reset()
		{
			this.sortType = 0;

			this.isShoujun = false;

			this.StartId = 0;

			this.StartPos = -1;

			this.Move = 0;
		}
	}

	/// <summary>
	/// Same fields and defaults as CReizoukoScrollParam.
	/// </summary>
	public class CNamekoScrollParam
	{
		public int sortType = 0;

		public bool isShoujun = false;

		public int StartId = 0;

		public float StartPos = -1;

		public float Move = 0;

		public void Reset()
		{
			this.sortType = 0;

			this.isShoujun = false;

			this.StartId = 0;

			this.StartPos = -1;

			this.Move = 0;
		}
	}

	/// <summary>
	/// Has no sort fields; Reset restores only StartId, StartPos and Move.
	/// </summary>
	public class CNamekoZukanScrollParam
	{
		public int StartId = 0;

		public float StartPos = -1;

		public float Move = 0;

		public void Reset()
		{
			this.StartId = 0;

			this.StartPos = -1;

			this.Move = 0;
		}
	}

	public class CFoodZukanScrollParam
	{
		public int			sortType = 0;

		public bool			isShoujun = false;

		public int			StartId = 0;

		public float		StartPos = -1;

		public float		Move = 0;

		public void Reset()
		{
			this.sortType = 0;

			this.isShoujun = false;

			this.StartId = 0;

			this.StartPos = -1;

			this.Move = 0;
		}
	}

	public class CQuestScrollParam
	{
		public int StartId = 0;

		public float StartPos = -1;

		public float Move = 0;

		public void Reset()
		{
			this.StartId = 0;

			this.StartPos = -1;

			this.Move = 0;
		}
	}

	public class CTutorialScrollParam
	{
		public int StartId = 0;

		public float StartPos = -1;

		public float Move = 0;

		public void Reset()
		{
			this.StartId = 0;

			this.StartPos = -1;

			this.Move = 0;
		}
	}
}
