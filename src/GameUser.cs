/*
 * Computes user-wide figures from the per-monster and per-equipment saved records: an attack power
 * summed over captured monsters, the list of paid equipment, and a debug summary.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameUser {
	public static int CalcAttackPower() {
		int power = 0;
		int monCnt = MonsterConst.const_table.Count;
		// Walks ids 1 through the MonsterConst count, which are the base ids, so captures stored
		// under evolved ids are not counted. Each captured monster adds 1, 2 or 3 by level band;
		// three captures at levels 1, 6 and 12 give 6.
		for (int i=1 ; i<=monCnt; ++i) {
			int cnt = Monster.GetCaptureCount(i);
			if (cnt > 0) {
				int Lv = Monster.ReadMonsterLevel(i);
				if (1 <= Lv && Lv <= 4) {
					++power;
				} else if (5 <= Lv && Lv <= 9) {
					power += 2;
				} else if (10 <= Lv) {
					power += 3;
				}
			}
		}
		return power;
	}

	public static List<Equipment> DEPRECATED_GetEquipmentList() {
		List<Equipment> l = new List<Equipment>();
		
		for (int i=1 ; i<= Equipment.TOTAL_EQ_CNT; ++i) {
			Equipment eq = new Equipment(i);
			if (eq.paid ) {
				l.Add(eq);
			}
		}
		return l;

	}

	public static Equipment[] GetPaidEquipments() {
		List<Equipment> list = new List<Equipment>();
		
		// Equipment ids run from 1 to TOTAL_EQ_CNT, and each construction reads its option id from
		// GameDB.
		for (int i=1 ; i<= Equipment.TOTAL_EQ_CNT; ++i) {
			Equipment eq = new Equipment(i);
			if (eq.paid ) {
				list.Add(eq);
			}
		}
		return list.ToArray();		
	}

	public static string DebugEquipmentInfo {
		get {
			List<Equipment> eqs = DEPRECATED_GetEquipmentList();
			
			string txt = string.Empty;
			txt += "[User information]\n";
				
			txt += string.Format("* equipments({0}/{1})\n", eqs.Count, Equipment.TOTAL_EQ_CNT);
			foreach (Equipment eq in eqs) {
				// option is non-null here because the list holds only paid equipment.
				txt += string.Format("\t+{0} {1}({2}) : {3}\n", eq.enchant_level, eq.equipment_name, eq.option.option_name, eq.option.calculated_opt_info);
			}				
			return txt;
		}
	}
}
