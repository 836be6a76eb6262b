using UnityEngine;
using System.Collections.Generic;

public class TamagoRewardManager : MonoBehaviour {
	public bool do_test = false;
	public int console_test_count;
	public int test_pet_id = 0;
	public bool verbose = false;

	// Use this for initialization
	void Start() {
		// Console simulation only: runs just when the build is in test mode and do_test is set,
		// drawing console_test_count rewards for test_pet_id.
		if (!AppInfo.IS_TEST_MODE) return;
		if (!do_test) return;

		Monster pet = new Monster(test_pet_id);

		Dictionary<string, int> final_result = new Dictionary<string, int>();
		for (int i = 0; i < console_test_count; i++) {
			TamagoReward reward = GetRandomReward(1, pet, verbose);

			string name = reward.debugging_name;
			if (final_result.ContainsKey(name)) {
				final_result[name]++;
			}
			else {
				final_result.Add(name, 1);
			}
		}

		// Sorting
		List<KeyValuePair<string, int>> sorted_result = new List<KeyValuePair<string, int>>();
		foreach (KeyValuePair<string, int> pair in final_result) {
			int index = 0;
			// Insertion sort by count, highest first. A pair goes before the first strictly
			// smaller count, so ties keep enumeration order.
			for (; index < sorted_result.Count; index++) {
				if (pair.Value > sorted_result[index].Value) {
					break;
				}
			}
			sorted_result.Insert(index, pair);
		}
		// Display final result
		string console_log = "********* Random tamago reward Console test ******\n\n";
		console_log += "Applied user's equipments are : \n";
		foreach (Equipment eq in GameUser.DEPRECATED_GetEquipmentList()) {
			console_log += eq.equipment_name + "(" + eq.option.option_name + ")\n";
		}
		console_log += "\nResult is : \n";
		foreach (KeyValuePair<string, int> pair in sorted_result) {
			// Share of draws as a percent. For example, 25 of 200 draws gives 12.5%.
			console_log += pair.Key + " : " + pair.Value + " (" + ((pair.Value / ((float)console_test_count)) * 100f) + "%)\n";
		}
		KpLog.DEPRECATED_Info(console_log);
	}

	// 리워드 테이블을 수정하기 위해, 오리지널 테이블을 복사함.
	static Dictionary<int, TamagoReward> DeepCopyRewardTable() {
		// Rebuilt on every draw because ApplyEquipmentOptions changes chance on the entries it is
		// handed.
		Dictionary<int, TamagoReward> new_table = new Dictionary<int, TamagoReward>();
		foreach (KeyValuePair<int, TamagoReward> pair in TamagoReward.tamago_reward_table) {
			new_table.Add(pair.Key, pair.Value.Copy());
		}
		return new_table;
	}

	public static TamagoReward GetRandomReward(int stage_id, Monster pet, bool debug = true) {
		Dictionary<int, TamagoReward> fixed_table = DeepCopyRewardTable();

		ApplyEquipmentOptions(ref fixed_table, pet, debug);
		// 테이블의 확률(chance) 총합을 구함. 이 합은 반드시 100%보다 작아야 한다.
		float total_chance = 0;
		// The draw below scales by this sum, so the chances act as relative weights.
		foreach (KeyValuePair<int, TamagoReward> pair in fixed_table) {
			total_chance += pair.Value.chance;
		}

		// 0 ~ totla_chance 사이의 숫자를 뽑는다.
		float rand = Random.value * total_chance;

		// 리워드를 정함
		TamagoReward reward = null;
		// Walks the same dictionary as the sum and takes the entry whose span holds rand. With
		// chances 50, 30, 20 and rand 65, 65 is not below 50, then 15 is below 30, so the second
		// entry wins. A rand at or past the end (a Random.value of 1, or rounding) takes the last
		// entry.
		foreach (KeyValuePair<int, TamagoReward> pair in fixed_table) {
			reward = pair.Value;
			if (rand < pair.Value.chance) {
				break;
			}
			rand -= pair.Value.chance;
		}

		if (debug) KpLog.DEPRECATED_Info("* Tamago reward is : " + reward.debugging_name);

		// The returned entry comes from this call's table, so its give count is set per draw.
		reward.RefreshGiveCount(stage_id);
		return reward;
	}

	// 보상을 결정하는 과정에서 수정에서 already_paid == YES인 장비 옵션들을 적용 시킴.
	private static void ApplyEquipmentOptions(ref Dictionary<int, TamagoReward> table, Monster monster, bool debug = true) {
		// Paid options stack in list order on the same table, and each one sees the chances left
		// by those before it.
		foreach (var eq in GameUser.DEPRECATED_GetEquipmentList()) {
			if (eq == null) continue;
			if (!eq.paid) continue;

			// 알의 보상을 조작하는 옵션이 걸려있지 않으면 스킵
			bool is_reward_adjustable = true;
			List<int> deacrese_reward_ids = new List<int>();
			int increase_reward_id = -1;
			switch (eq.option.option_id) {
			case SpecialOption.OPT_ID_02_RARE_REWARD_CHANCE_INC:
				deacrese_reward_ids.Add(TamagoReward.TAMAGO_REWARD_NORMAL_MON_ID);
				deacrese_reward_ids.Add(TamagoReward.TAMAGO_REWARD_UNCOMMON_MON_ID);
				increase_reward_id = TamagoReward.TAMAGO_REWARD_RARE_MON_ID;
				break;
			case SpecialOption.OPT_ID_01_LEGEND_REWARD_CHANCE_INC:
				deacrese_reward_ids.Add(TamagoReward.TAMAGO_REWARD_NORMAL_MON_ID);
				deacrese_reward_ids.Add(TamagoReward.TAMAGO_REWARD_UNCOMMON_MON_ID);
				increase_reward_id = TamagoReward.TAMAGO_REWARD_LEGEND_MON_ID;
				break;
			case SpecialOption.OPT_ID_03_GOLD_BOX_REWARD_CHANCE_INC_for_eq:
				deacrese_reward_ids.Add(TamagoReward.TAMAGO_REWARD_GOLD1_ID);
				deacrese_reward_ids.Add(TamagoReward.TAMAGO_REWARD_GOLD2_ID);
				increase_reward_id = TamagoReward.TAMAGO_REWARD_GOLD3_ID;
				break;
			default:
				is_reward_adjustable = false;
				break;
			}
			if (!is_reward_adjustable) continue;

			// 보상이 줄어들 확률(%)과 늘어날 확률을 정함.  총 yields_chance 만큼 보상을 늘리고, 줄어든 총 chance 를 다른 보상에게 분배함.
			float yields_chance = eq.option.CalcOptionValue(0);
			float remain_chance = yields_chance;

			string debug_info = "Apply equipment for tamago reward... (more)\n";
			// 보상의 chance를 줄임
			foreach (int reward_id in deacrese_reward_ids) {
				// Every id used here must be in the table, or the Dictionary indexer throws
				// KeyNotFoundException.
				if (remain_chance <= table[reward_id].chance) {
					table[reward_id].chance -= remain_chance;
					if (debug) debug_info += eq.equipment_name + "(" + eq.option.option_name + ") applied : " + table[reward_id].debugging_name + " => " + table[reward_id].chance + "%\n";
					break;
				}
				else {
					remain_chance -= table[reward_id].chance;
					table[reward_id].chance = 0;
					if (debug) debug_info += eq.equipment_name  + "(" + eq.option.option_name + ") applied : " + table[reward_id].debugging_name + " => " + table[reward_id].chance + "%\n";
				}
			}
			// 보상의 chance를 늘림
			table[increase_reward_id].chance += yields_chance;
			if (debug) {
				debug_info += eq.equipment_name + "(" + eq.option.option_name + ") applied : " + table[increase_reward_id].debugging_name + " => " + table[increase_reward_id].chance + "%\n\n";
				debug_info += monster.DebugInfo;
				KpLog.DEPRECATED_Info(debug_info);
			}
		}
	}
}
