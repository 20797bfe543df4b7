/*
 * Asset table of food entries, each holding a number, id, name, Haramochi and Exp values, paired
 * NamekoId and NamekoKakuritsu arrays, ingredient requirements and taste flags. Both lookups scan
 * the list in order and return the first match, or log and return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoodDataList : ScriptableObject
{
		/// <summary>
		/// AppearNamekoMax sizes both nameko arrays and ShokuzaiKindMax sizes ShokuzaiData in
		/// FoodData's initializers.
		/// </summary>
		public const int AppearNamekoMax = 5;
		public const int ShokuzaiKindMax = 6;
		public const int HaramochiHoshiMax = 5;
		public const int ExpHoshiMax = 5;
		public const int ObikiyoseHoshiMax = 5;
		public List<FoodData> Data = new List<FoodData> ();

		public FoodDataList ()
		{
		}

		public FoodData getData (string id)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].Id.CompareTo (id) == 0)
								return Data [i];
				}

                Debug.Log("shokuzai data not found!! id = " + id);
				return null;
		}

		/// <summary>
		/// Same scan keyed on No; if numbers repeat, the earliest entry wins.
		/// </summary>
		public FoodData getData (int no)
		{
				for (int i = 0; i < Data.Count; i++) {
						if (Data [i].No == no)
								return Data [i];
				}

                Debug.Log("shokuzai data not found!! no = " + no);
				return null;
		}
}

[System.Serializable]
public class FoodData
{
		public int No = -1;
		public string Id = string.Empty;
		public string Name = string.Empty;
		public int Haramochi = -1;
		public int Exp = -1;
		/// <summary>
		/// NamekoId and NamekoKakuritsu are read by the same index; both start with AppearNamekoMax
		/// (5) slots.
		/// </summary>
		public string[] NamekoId = new string[FoodDataList.AppearNamekoMax];
		public int[] NamekoKakuritsu = new int[FoodDataList.AppearNamekoMax];
		/// <summary>
		/// Slots start null; each RecipeShokuzaiData pairs an ingredient id with a count,
		/// defaulting to an empty id and -1.
		/// </summary>
		public RecipeShokuzaiData[] ShokuzaiData = new RecipeShokuzaiData[FoodDataList.ShokuzaiKindMax];
		public string Text = string.Empty;
		public bool Creamy = false; //コクがある
		public bool Fresh = false; //ちゃねらのみ
		public bool Sweet = false; //あぷりのみ
		public bool Spicy = false; //すぐねのみ
		public bool Stamina = false; //ごーやのみ
		public bool Healthy = false; //かっぱのみ
		public bool Soboku = false; //うり坊のみ
		public bool Junk = false; //くいしん坊のみ

		public FoodData ()
		{
		}
}

[System.Serializable]
public class RecipeShokuzaiData
{
		public string id = string.Empty;
		public int num = -1;

		public RecipeShokuzaiData ()
		{
		}
}
