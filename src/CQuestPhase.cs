/// <summary>
/// Holds one quest phase's progress: State moves from Close to Doing to End, and IsOpened counts
/// Doing or End. SetPreOpen only flags a pending unlock, and SetPreOpenToOpen later turns it into
/// Doing and clears the flag. Writes happen under the shared GameDataInstance.instanceForLock.
/// </summary>
public class CQuestPhase
{
	public enum OpenState
	{
		None,
		Close,
		Doing,
		End,
	}

	public bool IsChecked;
	public bool IsDispedInfo;
	public bool IsPreOpen;
	public OpenState State = OpenState.Close;

	public int Value = -1;

	public bool IsClear()
	{
		return (this.State == OpenState.End);
	}

	public bool IsOpened()
	{
		if (this.State == OpenState.Doing || this.State == OpenState.End)
		{
			return true;
		}
		return false;
	}

	// 新しくアンロックされるタイミングに用いる
	public void SetPreOpen()
	{
		lock (GameDataInstance.instanceForLock)
		{
			this.IsPreOpen = true;
		}
	}

	// PreOpenをOpenに変更する
	public void SetPreOpenToOpen()
	{
		if (this.IsPreOpen)
		{
			lock (GameDataInstance.instanceForLock)
			{
				this.State = OpenState.Doing;
				this.IsPreOpen = false;
			}
		}
	}

	public void SetClear()
	{
		lock (GameDataInstance.instanceForLock)
		{
			this.State = OpenState.End;
		}
	}
}
