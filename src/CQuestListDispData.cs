/*
 * One row of the quest list: shown name, quest number, kind.
 */
using UnityEngine;

public class CQuestListDispData
{
	public string name		= string.Empty;
	
	public int No			= -1;

	public string QuestKind = string.Empty;
}
