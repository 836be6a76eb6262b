/*
 * Describes bonus options for equipment and monsters. A static table holds one template per option
 * id, NewInstance copies a template and binds it to a monster or a piece of equipment, and the
 * Calc methods derive the effect value and the invoke chance. Only copies bound to equipment grow
 * with enchant level; templates and monster-bound copies return the base numbers. The info strings
 * combine a localized name with those numbers.
 */
using System.Collections.Generic;
using System;

public class SpecialOption{
    /// <summary>
    /// Ids 1 to 16 each have a template in const_table; the no-option id 0 has none, so indexing
    /// the table with it throws.
    /// </summary>
    public const int OPT_ID_00_NO_OPT = 0;
    public const int OPT_ID_01_LEGEND_REWARD_CHANCE_INC = 1; // 장비
    public const int OPT_ID_02_RARE_REWARD_CHANCE_INC = 2; // 장비
    public const int OPT_ID_03_GOLD_BOX_REWARD_CHANCE_INC_for_eq = 3;  // 장비
    public const int OPT_ID_04_BONUS_HIT_for_eq = 4;  // 장비
    public const int OPT_ID_05_GOLD_GAME_TIME_INC_for_eq = 5; // 장비
    public const int OPT_ID_06_MISSILE_POWER_INC_for_eq = 6; // 장비
    public const int OPT_ID_07_GOLD_GAME_GOLD_CHANCE_INC_for_eq = 7;  // 장비
    public const int OPT_ID_08_MISSILE_POWER_INC_for_mon = 8; // 몬스터
    public const int OPT_ID_09_FLY_ITEM_MISSILE_CHANCE_INC_for_eq = 9;  // 장비
    public const int OPT_ID_10_FLY_ITEM_GOLD_CHANCE_INC_for_eq = 10; // 장비
    public const int OPT_ID_11_GOLD_GAME_TIME_INC_for_mon = 11; // 몬스터
    public const int OPT_ID_12_GOLD_BOX_REWARD_CHANCE_INC_for_mon = 12; // 몬스터
    public const int OPT_ID_13_GOLD_GAME_GOLD_CHANCE_INC_for_mon = 13; // 몬스터
    public const int OPT_ID_14_FLY_ITEM_MISSILE_CHANCE_INC_for_mon = 14; // 몬스터
    public const int OPT_ID_15_FLY_ITEM_GOLD_CHANCE_INC_for_mon = 15; // 몬스터
    public const int OPT_ID_16_BONUS_HIT_for_mon = 16; // 몬스터

	/// <summary>
	/// Arguments are the id, value base, value increment per level, invoke chance base and invoke
	/// chance increment per level. Invoke chances of 100 or more add no chance suffix to the info
	/// text.
	/// </summary>
	public static readonly Dictionary<int, SpecialOption> const_table = new Dictionary<int, SpecialOption>(){
		{OPT_ID_01_LEGEND_REWARD_CHANCE_INC, new SpecialOption(OPT_ID_01_LEGEND_REWARD_CHANCE_INC, 1, 0, 100, 0)} // 장비
		, {OPT_ID_02_RARE_REWARD_CHANCE_INC, new SpecialOption(OPT_ID_02_RARE_REWARD_CHANCE_INC, 0.5f, 0.5f, 100, 0)} // 장비
		, {OPT_ID_04_BONUS_HIT_for_eq, new SpecialOption(OPT_ID_04_BONUS_HIT_for_eq, 1, 0, 0.5f, 0.5f)}
		, {OPT_ID_16_BONUS_HIT_for_mon, new SpecialOption(OPT_ID_16_BONUS_HIT_for_mon, 1, 0, 1, 0)}
		, {OPT_ID_03_GOLD_BOX_REWARD_CHANCE_INC_for_eq, new SpecialOption(OPT_ID_03_GOLD_BOX_REWARD_CHANCE_INC_for_eq, 0.5f, 0.5f, 100, 0)} // 장비
		, {OPT_ID_12_GOLD_BOX_REWARD_CHANCE_INC_for_mon, new SpecialOption(OPT_ID_12_GOLD_BOX_REWARD_CHANCE_INC_for_mon, 5, 0, 100, 0)} // 몬스터
		, {OPT_ID_05_GOLD_GAME_TIME_INC_for_eq, new SpecialOption(OPT_ID_05_GOLD_GAME_TIME_INC_for_eq, 0.3f, 0.3f, 100, 0)} // 장비
		, {OPT_ID_11_GOLD_GAME_TIME_INC_for_mon, new SpecialOption(OPT_ID_11_GOLD_GAME_TIME_INC_for_mon, 1, 0, 100, 0)} // 몬스터
		, {OPT_ID_06_MISSILE_POWER_INC_for_eq, new SpecialOption(OPT_ID_06_MISSILE_POWER_INC_for_eq, 1.2f, 0, 100, 0)}
		, {OPT_ID_08_MISSILE_POWER_INC_for_mon, new SpecialOption(OPT_ID_08_MISSILE_POWER_INC_for_mon, 1.5f, 0, 100, 0)} // 몬스터
		, {OPT_ID_07_GOLD_GAME_GOLD_CHANCE_INC_for_eq, new SpecialOption(OPT_ID_07_GOLD_GAME_GOLD_CHANCE_INC_for_eq, 0.5f, 0.5f, 100, 0)} // 장비
		, {OPT_ID_13_GOLD_GAME_GOLD_CHANCE_INC_for_mon, new SpecialOption(OPT_ID_13_GOLD_GAME_GOLD_CHANCE_INC_for_mon, 5, 0, 100, 0)} // 몬스터
		, {OPT_ID_09_FLY_ITEM_MISSILE_CHANCE_INC_for_eq, new SpecialOption(OPT_ID_09_FLY_ITEM_MISSILE_CHANCE_INC_for_eq, 0.5f, 0.5f, 100, 0)}
		, {OPT_ID_14_FLY_ITEM_MISSILE_CHANCE_INC_for_mon, new SpecialOption(OPT_ID_14_FLY_ITEM_MISSILE_CHANCE_INC_for_mon, 12, 0, 100, 0)} // 몬스터
		, {OPT_ID_10_FLY_ITEM_GOLD_CHANCE_INC_for_eq, new SpecialOption(OPT_ID_10_FLY_ITEM_GOLD_CHANCE_INC_for_eq, 0.5f, 0.5f, 100, 0)}
		, {OPT_ID_15_FLY_ITEM_GOLD_CHANCE_INC_for_mon, new SpecialOption(OPT_ID_15_FLY_ITEM_GOLD_CHANCE_INC_for_mon, 12, 0, 100, 0)} // 몬스터
	};

	public int option_id;

	public float option_value_base;
	public float option_value_inc = 0;

	public float option_invoke_base;
	public float option_invoke_inc = 0;

	/// <summary>
	/// NewInstance sets one of these, but CalcOptionValue and CalcOptionInvokeChance read only
	/// equipment.
	/// </summary>
	public Monster monster = null;
	public Equipment equipment = null;

	public bool is_legend_option{
		get{ 
			return option_id == SpecialOption.OPT_ID_01_LEGEND_REWARD_CHANCE_INC; 
		}
	}

	public bool is_rare_option {
		get{ 
			return option_id == SpecialOption.OPT_ID_02_RARE_REWARD_CHANCE_INC; 
		}
	}

	/// <summary>
	/// Each of these checks pairs the equipment id with its monster counterpart, so callers can
	/// test for an effect without caring which kind of owner it has.
	/// </summary>
	public bool is_gold_box_option {
		get{
			return option_id == SpecialOption.OPT_ID_03_GOLD_BOX_REWARD_CHANCE_INC_for_eq
				|| option_id == SpecialOption.OPT_ID_12_GOLD_BOX_REWARD_CHANCE_INC_for_mon;
		}
	}

	public bool is_bonus_hit_option{
		get{
			return option_id == SpecialOption.OPT_ID_04_BONUS_HIT_for_eq
				|| option_id == SpecialOption.OPT_ID_16_BONUS_HIT_for_mon;
		}
	}

	public bool is_gold_time_option{
		get{
			return option_id == SpecialOption.OPT_ID_05_GOLD_GAME_TIME_INC_for_eq
				|| option_id == SpecialOption.OPT_ID_11_GOLD_GAME_TIME_INC_for_mon;
		}
	}

	public bool is_missile_power_option{
		get{ 
			return option_id == SpecialOption.OPT_ID_06_MISSILE_POWER_INC_for_eq
				|| option_id == SpecialOption.OPT_ID_08_MISSILE_POWER_INC_for_mon;
		}
	}

	public bool is_gold_game_gold_option{
		get{
			return option_id == SpecialOption.OPT_ID_07_GOLD_GAME_GOLD_CHANCE_INC_for_eq
				|| option_id == SpecialOption.OPT_ID_13_GOLD_GAME_GOLD_CHANCE_INC_for_mon;
		}
	}

	public bool is_fly_item_missile_option{
		get{
			return option_id == SpecialOption.OPT_ID_09_FLY_ITEM_MISSILE_CHANCE_INC_for_eq
				|| option_id == SpecialOption.OPT_ID_14_FLY_ITEM_MISSILE_CHANCE_INC_for_mon;
		}
	}

	public bool is_fly_item_gold_option{
		get{
			return option_id == SpecialOption.OPT_ID_10_FLY_ITEM_GOLD_CHANCE_INC_for_eq
				|| option_id == SpecialOption.OPT_ID_15_FLY_ITEM_GOLD_CHANCE_INC_for_mon;
		}
	}
	
	/// <summary>
	/// The invoke defaults of 100 and 0 give a fixed chance that never grows with level.
	/// </summary>
	public SpecialOption(int option_id, float option_value_base, float option_value_inc
	                     , float option_invoke_base = 100, float option_invoke_inc = 0)
	{
		this.option_id = option_id;
		this.option_value_base = option_value_base;
		this.option_value_inc = option_value_inc;
		this.option_invoke_base = option_invoke_base;
		this.option_invoke_inc = option_invoke_inc;
	}
	
	/// <summary>
	/// Copies the five numbers but not the owner. The table entries are shared statics, so binding
	/// an owner to one directly would change it for every user of that template.
	/// </summary>
	private SpecialOption NewInstance(){
		return new SpecialOption (this.option_id, this.option_value_base, this.option_value_inc
		                          , this.option_invoke_base, this.option_invoke_inc);
	}
	
	public SpecialOption NewInstance(Monster monster){
		var option = NewInstance();
		option.monster = monster;
		return option;
	}
	
	public SpecialOption NewInstance(Equipment equipment){
		var option = NewInstance();
		option.equipment = equipment;
		return option;
	}
	
	/// <summary>
	/// Adds (enchant level + inc_level) times option_value_inc to the base, and only when equipment
	/// is set; inc_level lets callers preview higher levels. Example for id 2 at enchant 3 with
	/// inc_level 1: 0.5 + 4 × 0.5 = 2.5.
	/// </summary>
	public float CalcOptionValue(int inc_level = 0){
		var opt_val = option_value_base;
		
		if (equipment != null) {
			opt_val += ( (equipment.enchant_level + inc_level) * option_value_inc);
		}
		
		return opt_val;
	}
	
	/// <summary>
	/// Uses the same formula on the invoke fields; for id 4 at enchant 2 it gives 0.5 + 2 × 0.5 =
	/// 1.5.
	/// </summary>
	public float CalcOptionInvokeChance(int inc_level = 0){
		var opt_chance = option_invoke_base;

		if (equipment != null) {
			opt_chance += ( (equipment.enchant_level + inc_level) * option_invoke_inc);
		}

		return opt_chance;
	}

	public string option_name{
		// Ids are not zero-padded, so id 6 reads the key "EQUIP_OPT_6_DESC".
		get{ return KpLang.Get("EQUIP_OPT_" + option_id + "_DESC"); }
	}

	/// <summary>
	/// calculated_opt_info includes enchant growth, while base_opt_info below uses the raw base
	/// numbers whatever the owner.
	/// </summary>
	public string calculated_opt_info{
		get{ return MakeOptionInfoMsg( CalcOptionValue(), CalcOptionInvokeChance()); }
	}

	public string base_opt_info{
		get{ return MakeOptionInfoMsg(option_value_base, option_invoke_base); }
	}

	/// <summary>
	/// Only ids 1 to 7 get a body. Other ids leave it empty, but the invoke-chance suffix is still
	/// appended when the chance is below 100.
	/// </summary>
	private string MakeOptionInfoMsg(float opt_val, float opt_invoke) {
		var msg = string.Empty;
		switch (option_id) {
			
		case OPT_ID_01_LEGEND_REWARD_CHANCE_INC :
			msg += option_name + " "+ opt_val + "% " + KpLang.Get("INCREASE"); break;
			
		case OPT_ID_02_RARE_REWARD_CHANCE_INC :
			msg += option_name + " "+ opt_val + "% " + KpLang.Get("INCREASE"); break;
			
		case OPT_ID_03_GOLD_BOX_REWARD_CHANCE_INC_for_eq :
			msg += option_name + " "+ opt_val + "% " + KpLang.Get("INCREASE"); break;
			
		case OPT_ID_04_BONUS_HIT_for_eq :
			// The localized name for this id carries an underscore that is replaced by the value.
			msg += option_name.Replace("_", opt_val.ToString()); break;

		case OPT_ID_05_GOLD_GAME_TIME_INC_for_eq :
			msg += option_name + " "+ opt_val + KpLang.Get("SECOND") + " " + KpLang.Get("INCREASE"); break;
			
		case OPT_ID_06_MISSILE_POWER_INC_for_eq :
			// Korean appends the localized MULTIPLE word after the value; other languages give,
			// for example, "<name> x 1.2".
			if(KpLang.IsKorean()){
				msg += option_name + " "+ opt_val + KpLang.Get("MULTIPLE"); 
			}else{
				msg += option_name + " x "+ opt_val; 
			}
			break;
			
		case OPT_ID_07_GOLD_GAME_GOLD_CHANCE_INC_for_eq :
			msg += option_name + " "+ opt_val + "% " + KpLang.Get("INCREASE"); break;
		}
		
		// For id 4's base numbers this appends ", " plus the INVOCATION_CHANCE text and " 0.5%".
		if (opt_invoke < 100) {
			msg += ", " + KpLang.Get("INVOCATION_CHANCE") + " " + opt_invoke + "%";
		}

		return msg;
	}
}
