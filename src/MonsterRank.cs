/*
 * Defines the four monster ranks as a static table keyed by rank id. Each entry holds a base
 * price, a base power and a special-option id, and the class adds one-letter and full-word labels
 * for a rank id. Every table entry uses the no-option id.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterRank {
	public const int ID_C = 1;
	public const int ID_U = 2;
	public const int ID_R = 3;
	public const int ID_L = 4;
	/// <summary>
	/// These aliases share the values 1 to 4, so RANK_RARE and ID_R are interchangeable as table
	/// keys.
	/// </summary>
	public const int RANK_COMMON = ID_C, RANK_UNCOMMON = ID_U, RANK_RARE = ID_R, RANK_LEGEND = ID_L;

	public const int POWER_INC_PER_STAGE = 2;
	public static readonly Dictionary<int,MonsterRank> rank_table = new Dictionary<int, MonsterRank>(){
		{ID_C, new MonsterRank(ID_C, 100, 1, SpecialOption.OPT_ID_00_NO_OPT)},
		{ID_U, new MonsterRank(ID_U, 200, 1, SpecialOption.OPT_ID_00_NO_OPT)},
		{ID_R, new MonsterRank(ID_R, 500, 2, SpecialOption.OPT_ID_00_NO_OPT)},
		{ID_L, new MonsterRank(ID_L, 1000, 3, SpecialOption.OPT_ID_00_NO_OPT)},
	};

	public int rank_id ;
	public int base_price;
	public int base_power;
	public int option_id;

	public MonsterRank(int rank_id, int base_price, int base_power, int option_id){
		this.rank_id = rank_id;
		this.base_price = base_price;
		this.base_power = base_power;
		this.option_id = option_id;
	}

	/// <summary>
	/// Copies only the option's id; the option object itself is not kept.
	/// </summary>
	public MonsterRank(int rank_id, int base_price, int base_power, SpecialOption option) {
		this.rank_id = rank_id;
		this.base_price = base_price;
		this.base_power = base_power;
		this.option_id = option.option_id;
	}	

	public string short_name {
		get {
			string tmp = string.Empty;
			// A rank id outside 1 to 4 matches no case and yields an empty string.
			switch (rank_id) {
			case ID_C : tmp = "C"; break; // 일반
			case ID_U : tmp = "U"; break; // 고급
			case ID_R : tmp = "R"; break; // 레어
			case ID_L : tmp = "L"; break; // 레전드
			}

			return tmp;
		}
	}

	public string key_name{
		get {
			string tmp = string.Empty;
			switch (rank_id) {
			case ID_C : tmp = "COMMON"; break; // 일반
			case ID_U : tmp = "UNCOMMON"; break; // 고급
			case ID_R : tmp = "RARE"; break; // 레어
			case ID_L : tmp = "LEGEND"; break; // 레전드
			}

			return tmp;
		}
	}
}
