/*
 * Derives egg-hit modifiers from the pet's option and the paid equipment options. Bonus hit power
 * and invoke chance are sums, while missile power is a product of coefficients.
 */
using UnityEngine;

public class TamagoSceneUtil {
	/// <summary>
	/// Each matching option adds a percentage of the stage's egg_hit_count. For example, with 200
	/// hits and an option value of 10, the bonus is 200 * 0.1 = 20. Convert.ToInt32 rounds to the
	/// nearest integer, with halves going to the even value.
	/// </summary>
	public static int GetBonusHitPower(int stage_id, Monster pet) {
		int total_egg_hit_count = Stage.stage_table[stage_id].egg_hit_count;
		
		int option_by_pet = 0;
		if (pet.option.is_bonus_hit_option) {
			option_by_pet = System.Convert.ToInt32(total_egg_hit_count * (pet.option.CalcOptionValue(0) * 0.01f));
		}
		
		int option_by_equipment = 0;
		var eqs = GameUser.GetPaidEquipments();
		for (int i = 0; i < eqs.Length; i++) {
			if (eqs[i].option.is_bonus_hit_option) {
				option_by_equipment += System.Convert.ToInt32(total_egg_hit_count * (eqs[i].option.CalcOptionValue(0) * 0.01f));
			}
		}
		
		int total = option_by_pet + option_by_equipment;
		if (KpWinLog.Enabled) KpWinLog.AddLine(string.Format("GetBonusHitPower>> Option applied. BonusPower={0} (pet={1} + eq={2})", total, option_by_pet, option_by_equipment));
		return total;
	}
	
	/// <summary>
	/// Invoke chances are summed as percentages, so a pet value of 5 and an equipment value of 3
	/// give 8.
	/// </summary>
	public static float GetBonusHitInvoke(Monster pet) {
		float option_by_pet = 0;
		if (pet.option.is_bonus_hit_option) {
			option_by_pet = pet.option.CalcOptionInvokeChance(0);
		}
		
		float option_by_equipment = 0;
		Equipment[] eqs = GameUser.GetPaidEquipments();
		for (int i = 0; i < eqs.Length; i++) {
			if (eqs[i].option.is_bonus_hit_option) {
				option_by_equipment += eqs[i].option.CalcOptionInvokeChance(0);
			}
		}
		
		var total = option_by_pet + option_by_equipment;
		if (KpWinLog.Enabled) KpWinLog.AddLine(string.Format("GetBonusHitInvoke(%)>> Option applied. Invoke={0}% (pet={1}% + eq={2}%)", total, option_by_pet, option_by_equipment));
		return total;
	}
	
	// missile의 power를 구함. missile 오리지널 파워 * 펫 option * 장비 options
	public static int GetMissilePower(int goal_count, Monster pet) {
		// missile의 기본 위력
		int origin_power = System.Convert.ToInt32(goal_count * GameConst.MISSILE_POWER_WEIGHT);
	
		// 보유하고 있는 장비의 option을 곱해준다.
		float missile_power_coff_from_equipment = 1;
		// Matching equipment coefficients multiply: options of 1.2 and 1.5 give 1.8, and with no
		// matching option the coefficient stays 1.
		foreach (Equipment eq in GameUser.DEPRECATED_GetEquipmentList()) {
			if (eq.paid) {
				if (eq.option.is_missile_power_option) {
					missile_power_coff_from_equipment *= eq.option.CalcOptionValue(0);
				}
			}
		}
		
		// 펫의 option을 곱해준다.
		float missile_power_coff_from_pet = 1;
		if (pet.option.is_missile_power_option) {
			missile_power_coff_from_pet = pet.option.CalcOptionValue(0);
		}
		
		// 산출물
		int total = System.Convert.ToInt32(origin_power * missile_power_coff_from_pet * missile_power_coff_from_equipment);

		// debug output
		string debug_info = "* Calurated missile power (basic: " + origin_power + ") x (pet:" + missile_power_coff_from_pet + ") x (eq:" + missile_power_coff_from_equipment + ") = " + total + "\n\n";
		debug_info += pet.DebugInfo;
		KpLog.DEPRECATED_Info(debug_info);
		
		// For a base power of 50, a pet coefficient of 1.2 and an equipment coefficient of 1.5,
		// the result is 50 * 1.2 * 1.5 = 90, rounded by Convert.ToInt32.
		return total;
	}
}
