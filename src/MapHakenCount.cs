using UnityEngine;

public class MapHakenCount
{
	/// <summary>
	/// The table is one map row by ten destinations. The getter returns -1 outside it, and the
	/// setter does nothing.
	/// </summary>
	private int[,] mapHakenCount = new int [UserData.MapNum, UserData.MokutekichiNumMax];

	public int GetMapHakenCountSaveData(int i, int j)
	{
		if (i >= UserData.MapNum || i < 0) { return -1; }

		if (j >= UserData.MokutekichiNumMax || j < 0) { return -1; }

		return mapHakenCount[i, j];
	}

	public void SetMapHakenCountSaveData(int i, int j, int count)
	{
		if (i >= UserData.MapNum || i < 0) { return; }

		if (j >= UserData.MokutekichiNumMax || j < 0) { return; }

		mapHakenCount[i, j] = count;
	}

	public void AddMapHakenCount(MapScene.MapId mapId, int mokutekichiId )
	{
		int i = (int)mapId;
		int j = mokutekichiId;

		// Only the upper bounds are checked here.
		if (i >= UserData.MapNum) { return; }

		if (j >= UserData.MokutekichiNumMax) { return; }

		// The count stops at Int32.MaxValue instead of wrapping.
		if (this.mapHakenCount[i, j] < System.Int32.MaxValue)
		{
			this.mapHakenCount[i, j]++;
		}
	}

	public bool GetIsMapTouha(MapScene.MapId mapId, HakensakiDataList tmdl)
	{
		// The row used here is mapId, as in AddMapHakenCount. The result is true only
		// when every destination listed in tmdl has at least one dispatch, and also when the list
		// is empty.
		int i = (int)mapId;
		if (i >= UserData.MapNum) { return false; }

		bool bTouha = true;
		for (int j = 0; j < tmdl.Data.Count; j++)
		{
			if (this.mapHakenCount[i, j] <= 0)
			{
				bTouha = false;
				break;
			}
		}

		return bTouha;
	}

}
