/// <summary>
/// Tracks one quest's clear and epilogue flags and up to 20 phases, and derives quest state from
/// them. IsOpened and IsClearOnePhase return true as soon as any phase is open or cleared.
/// GetIsClear and GetIsAllClear walk the phases in order, skip null ones and stop at the number of
/// entries in qdl, returning true unless a checked phase is uncleared.
/// </summary>
public class CQuest
{
	public bool IsClear;
	public bool IsDispedEpilogue;

	public CQuestPhase[] Phase = new CQuestPhase[20];

	public bool IsOpened()
	{
		for (int i = 0; i < this.Phase.Length; i++)
		{
			if (this.Phase[i].IsOpened())
			{
				return true;
			}
		}
		return false;
	}

	public bool IsClearOnePhase()
	{
		for (int i = 0; i < this.Phase.Length; i++)
		{
			if (this.Phase[i].IsClear())
			{
				return true;
			}
		}
		return false;
	}

	public void SetAllPhaseOpen()
	{
		for (int i = 0; i < this.Phase.Length; i++)
		{
			if (!this.Phase[i].IsOpened())
			{
				this.Phase[i].SetPreOpen();
			}
		}
	}

	public bool GetIsClear(QuestDataList qdl)
	{
		bool bRet = true;
		for (int i = 0; i < this.Phase.Length; ++i)
		{
			if (this.Phase[i] == null)
			{
				continue;
			}

			if (qdl.Data.Count <= i)
			{
				break;
			}

			// Challenge phases don't count toward a normal clear, while GetIsAllClear requires
			// them as well.
			if (qdl.getData(i).IsChallenge) { continue; }

			if (this.Phase[i].IsClear() == false)
			{
				bRet = false;
				break;
			}
		}
		return bRet;
	}

	public bool GetIsAllClear(QuestDataList qdl)
	{
		bool bRet = true;
		for (int i = 0; i < this.Phase.Length; ++i)
		{
			if (this.Phase[i] == null)
			{
				continue;
			}

			if (qdl.Data.Count <= i)
			{
				break;
			}

			if (this.Phase[i].IsClear() == false)
			{
				bRet = false;
				break;
			}
		}
		return bRet;
	}
}
