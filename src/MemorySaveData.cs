/*
 * State of one memory still, starting at Unkwown rather than None.
 */
using UnityEngine;

	public class MemorySaveData
	{
		// 思い出スチル
		public MemoryState					State = MemoryState.Unkwown;

		public enum MemoryState
		{
			None,
			Unkwown,
			New,
			Open,
		}
	}
