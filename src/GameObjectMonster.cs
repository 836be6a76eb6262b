/*
 * Monster data and per-monster saved state. MonsterConst maps each base monster id to its stage
 * and rank. Monster strips the GameConst.EVO_ID_WEIGHT offset from evolved ids, then takes the
 * stage's SpecialOption and the rank record. Level, experience, capture counts, feed count and
 * digest start time live in KpDB under keys built from the full monster id, so evolved and base
 * forms keep separate records. The chosen pet id is stored in KpDB as well. Price and hit power
 * are derived from rank, evolution, level and stage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class MonsterConst {
	/// <summary>
	/// Holds base ids 1 to 70. Each of the seven stages has ten monsters: three each of rank ids 1,
	/// 2 and 3, and one of rank id 4.
	/// </summary>
	public readonly static Dictionary<int, MonsterConst> const_table = new Dictionary<int, MonsterConst>()
	{
		{ 1, new MonsterConst(1, 1, 1) },
		{ 2, new MonsterConst(2, 1, 1) },
		{ 57, new MonsterConst(57, 1, 1) },
		{ 58, new MonsterConst(58, 1, 2) },
		{ 59, new MonsterConst(59, 1, 2) },
		{ 54, new MonsterConst(54, 1, 2) },
		{ 60, new MonsterConst(60, 1, 3) },
		{ 62, new MonsterConst(62, 1, 3) },
		{ 61, new MonsterConst(61, 1, 3) },
		{ 52, new MonsterConst(52, 1, 4) },
		{ 7, new MonsterConst(7, 2, 1) },
		{ 5, new MonsterConst(5, 2, 1) },
		{ 3, new MonsterConst(3, 2, 1) },
		{ 4, new MonsterConst(4, 2, 2) },
		{ 55, new MonsterConst(55, 2, 2) },
		{ 56, new MonsterConst(56, 2, 2) },
		{ 66, new MonsterConst(66, 2, 3) },
		{ 67, new MonsterConst(67, 2, 3) },
		{ 68, new MonsterConst(68, 2, 3) },
		{ 65, new MonsterConst(65, 2, 4) },
		{ 11, new MonsterConst(11, 3, 1) },
		{ 15, new MonsterConst(15, 3, 1) },
		{ 13, new MonsterConst(13, 3, 1) },
		{ 8, new MonsterConst(8, 3, 2) },
		{ 12, new MonsterConst(12, 3, 2) },
		{ 9, new MonsterConst(9, 3, 2) },
		{ 63, new MonsterConst(63, 3, 3) },
		{ 53, new MonsterConst(53, 3, 3) },
		{ 64, new MonsterConst(64, 3, 3) },
		{ 51, new MonsterConst(51, 3, 4) },
		{ 6, new MonsterConst(6, 4, 1) },
		{ 24, new MonsterConst(24, 4, 1) },
		{ 25, new MonsterConst(25, 4, 1) },
		{ 10, new MonsterConst(10, 4, 2) },
		{ 14, new MonsterConst(14, 4, 2) },
		{ 16, new MonsterConst(16, 4, 2) },
		{ 18, new MonsterConst(18, 4, 3) },
		{ 19, new MonsterConst(19, 4, 3) },
		{ 20, new MonsterConst(20, 4, 3) },
		{ 17, new MonsterConst(17, 4, 4) },
		{ 21, new MonsterConst(21, 5, 1) },
		{ 23, new MonsterConst(23, 5, 1) },
		{ 28, new MonsterConst(28, 5, 1) },
		{ 31, new MonsterConst(31, 5, 2) },
		{ 32, new MonsterConst(32, 5, 2) },
		{ 22, new MonsterConst(22, 5, 2) },
		{ 36, new MonsterConst(36, 5, 3) },
		{ 70, new MonsterConst(70, 5, 3) },
		{ 33, new MonsterConst(33, 5, 3) },
		{ 35, new MonsterConst(35, 5, 4) },
		{ 26, new MonsterConst(26, 6, 1) },
		{ 27, new MonsterConst(27, 6, 1) },
		{ 29, new MonsterConst(29, 6, 1) },
		{ 69, new MonsterConst(69, 6, 2) },
		{ 30, new MonsterConst(30, 6, 2) },
		{ 34, new MonsterConst(34, 6, 2) },
		{ 37, new MonsterConst(37, 6, 3) },
		{ 38, new MonsterConst(38, 6, 3) },
		{ 40, new MonsterConst(40, 6, 3) },
		{ 39, new MonsterConst(39, 6, 4) },
		{ 41, new MonsterConst(41, 7, 1) },
		{ 49, new MonsterConst(49, 7, 1) },
		{ 50, new MonsterConst(50, 7, 1) },
		{ 47, new MonsterConst(47, 7, 2) },
		{ 44, new MonsterConst(44, 7, 2) },
		{ 45, new MonsterConst(45, 7, 2) },
		{ 42, new MonsterConst(42, 7, 3) },
		{ 46, new MonsterConst(46, 7, 3) },
		{ 43, new MonsterConst(43, 7, 3) },
		{ 48, new MonsterConst(48, 7, 4) }
	};
	
	public int monster_id;
	public int stage_id;
	public int rank_id;
		
	public MonsterConst(int monster_id, int stage_id, int rank_id) {
		this.monster_id = monster_id;
		this.stage_id = stage_id;
		this.rank_id = rank_id;
	}
}

public class Monster {
	public readonly static int DEFAULT_PET_ID = 1;

	public int monster_id;
	public int stage_id;
	private int rank_id;
	public SpecialOption option;
	public MonsterConst monster_const;
	public MonsterRank rank;

	public Monster(int monster_id) {
		this.monster_id = monster_id;	

		// evo id is over GameConst.EVO_ID_WEIGHT. We have to convert it to original id.
		int origin_id = (monster_id > GameConst.EVO_ID_WEIGHT) ? monster_id - GameConst.EVO_ID_WEIGHT : monster_id;
		// A base id that is not in the table throws KeyNotFoundException.
		monster_const = MonsterConst.const_table[origin_id];
		
		stage_id = monster_const.stage_id;
		// The option type comes from the stage, so monsters on one stage share an option type, but
		// each monster gets its own instance.
		option = Stage.stage_table[stage_id].option.NewInstance(this);
		rank = MonsterRank.rank_table[monster_const.rank_id];
	}

	public static int GetCaptureCount(int monsterId) {
		return KpDB.ReadInt("monster_capture_count_" + monsterId, 0);
	}

	public static void SetCaptureCount(int monsterId, int count) {
		KpDB.Write("monster_capture_count_" + monsterId, count);
	}

	public static void AddCaptureCount(int monsterId, int add) {
		int current = GetCaptureCount(monsterId);
		// Read-then-write with no locking, so two interleaved adds can lose one update.
		KpDB.Write("monster_capture_count_" + monsterId, current + add);
	}

	public static int PetId {
		get {
			// Falls back to DEFAULT_PET_ID when no pet has been saved.
			return KpDB.ReadInt("pet_id", DEFAULT_PET_ID);
		}		
		set {
			KpDB.Write("pet_id", value);
		}
	}

	public static int ReadMonsterLevel(int mon_id) {
		// An unsaved monster reads as level 1.
		return KpDB.ReadInt("monster_level_" + mon_id, 1);
	}

	public string monster_name {
		get {
			return KpLang.Get("MON" + monster_id);
		}
	}

	public string Greet {
		get {
			return KpLang.Get("GREET" + monster_id);
		}
	}

	public bool IsEvoMonster {
		get {
			// Only ids strictly greater than the weight count as evolved. EvoId adds the weight
			// unconditionally.
			return monster_id > GameConst.EVO_ID_WEIGHT;
		}
	}

	public int EvoId {
		get {
			return monster_id + GameConst.EVO_ID_WEIGHT;
		}
	}

	public string RankChar {
		get {
			switch (rank.rank_id) {
				case MonsterRank.RANK_COMMON: return "C";
				case MonsterRank.RANK_UNCOMMON: return "U";
				case MonsterRank.RANK_RARE: return "R";
				case MonsterRank.RANK_LEGEND: return "L";
				default: return string.Empty;
			}
		}
	}

	public int Level {
		get {
			return ReadMonsterLevel(monster_id);
		}		
		set {
			// The value is capped only at the top, so zero or negative levels are stored as given.
			if (value > GameConst.MAX_LEVEL) {
				value = GameConst.MAX_LEVEL;
			}
			KpDB.Write("monster_level_" + monster_id, value);
		}
	}
	
	public int Exp {
		get {
			return KpDB.ReadInt("monster_exp_" + monster_id, 0);
		}
		
		set {
			// Reaching MAX_EXP resets the value to 0 and raises Level by one through its capped
			// setter. The excess is discarded, so MAX_EXP + 5 stores 0, not 5.
			if (value >= GameConst.MAX_EXP) {
				value = 0;
				Level++;
			}
			KpDB.Write("monster_exp_"+ monster_id, value);
		}
	}

	public int CaptureCount {
		get {
			return GetCaptureCount(monster_id);
		}		
		set {
			SetCaptureCount(monster_id, value);
		}
	}

	public int EvoCaptureCount {
		get {
			// Keyed by EvoId, so this is the capture count of this monster's evolved form.
			return GetCaptureCount(EvoId);
		}		
		set {
			SetCaptureCount(EvoId, value);
		}
	}

	// about monster's price in purchase and lab.
	public int CalcPrice() {
		int price = rank.base_price;
		if (IsEvoMonster) {
			price *= 2;
		}
		// Each level above 1 adds 10% of the (possibly doubled) base price, truncated. With a base
		// price of 100, an evolved monster at level 3 on stage 2 gives 200 + 40 = 240, then 480.
		int growth_price = (int)((Level-1)*(price*0.1f));
		return (price + growth_price) * stage_id;
	}
		
	public System.DateTime DigestStartedAt {
		get {
			string time = KpDB.ReadString("mon_" + monster_id + "_digest_started_at");
			if (time != null && time.Length > 0) {
				// A value an older version saved in the device's culture is read in that culture.
				System.DateTime saved;
				return System.DateTime.TryParse(time, CultureInfo.InvariantCulture, DateTimeStyles.None, out saved) ? saved : System.DateTime.Parse(time);
			}
			
			// With nothing stored, a fixed fallback moment is returned, parsed with the invariant
			// culture.
			return System.DateTime.Parse("2000/01/01 00:00:00", CultureInfo.InvariantCulture);
		}
		set {
			// The stored text uses the invariant culture's short date and long time formats, and the
			// getter parses it back with the same culture.
			string date = value.ToString("d", CultureInfo.InvariantCulture);
			string time = value.ToString("T", CultureInfo.InvariantCulture);
			string key = "mon_" + monster_id + "_digest_started_at";
			string val = date + " " + time;
			KpDB.Write(key, val);
		}
	}

	public int FeedCount {
		get {
			return KpDB.ReadInt("mon_" + monster_id + "_feed_count", 0);
		}
		set {
			// Clamped to the range 0 to MAX_FEED_COUNT.
			if (value > GameConst.MAX_FEED_COUNT) {
				value = GameConst.MAX_FEED_COUNT;
			} else if (value < 0) {
				value = 0;
			}
			KpDB.Write("mon_" + monster_id + "_feed_count", value);
		}
	}
	
	/// <summary>
	/// Calculate base power of monster
	/// </summary>
	public int CalcHitPower() {
		// Evolved monsters always hit for 2, whatever their level.
		if (IsEvoMonster) {
			return 2;
		} else {
			int Lv = Level;
			// Levels 1 to 4 give 1, 5 to 9 give 2, and 10 and above give 3. A stored level below 1
			// falls through to 0.
			if (1 <= Lv && Lv <= 4) {
				return 1;
			} else if (5 <= Lv && Lv <= 9) {
				return 2;
			} else if ( 10 <= Lv) {
				return 3;
			}
		}
		return 0;
	}

	/// <summary>
	/// Get good looking form of same monster
	/// </summary>
	/// <returns>
	/// The evo monster.
	/// </returns>
	public Monster GetEvoMonster() {	
		// The constructor strips the offset again, so the evolved form shares the base monster's
		// stage, rank and option type.
		return new Monster(EvoId);		
	}

	public string DebugInfo {
		get {
			string txt = string.Empty;
			
			txt += "[Monster information]\n";
			txt += "* ID." + monster_id + " | Name : " + monster_name + "\n";
			txt += "* Lv. " + Level + " (EXP " + Exp + "/" + GameConst.MAX_EXP + ")" + " | ATK : " + CalcHitPower() + "\n";
			txt += "* rank : " + rank.short_name;
			// option is dereferenced directly, and both calculations are asked for level argument
			// 0.
			txt += " | option : " + option.option_name + " " + option.CalcOptionValue(0) + " (invoke : " + option.CalcOptionInvokeChance(0) + "%)\n";
			return txt;
		}
	}
	
	// deprecated functions
	public static Monster DEPRECATED_GetMonster(int monsterId) {
		return new Monster(monsterId);
	}

	public static Monster GetPet() {
		return new Monster(PetId);
	}

	public static Monster DEPRECATED_SpawnMonster(int monsterId) {
		return null;
	}

	
}
