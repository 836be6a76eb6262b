/*
 * Equipment-level option data. EquipmentOption holds each option's change weight and enchant cap,
 * keyed by option id. Equipment reads its option id from GameDB, builds a SpecialOption instance
 * from that same id, and copies the weight and cap. An equipment counts as paid once it has an
 * option, and option id 0 means none. Enchant level is stored separately in KpDB per equipment.
 * GetRandomOptionId draws an id weighted by the change chances.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentOption {
	public int special_option_id;	
	public float option_change_chance;
	public int max_enchant;
	
	public EquipmentOption(int special_option_id, float option_change_chance, int max_enchant) {
		this.special_option_id = special_option_id;
		this.option_change_chance = option_change_chance;
		this.max_enchant = max_enchant;
	}

	/// <summary>
	/// Keys equal each entry's special_option_id. Equipment looks up the same id in
	/// SpecialOption.const_table as well, so an id has to exist in both tables.
	/// </summary>
	public readonly static Dictionary<int, EquipmentOption> const_table = new Dictionary<int, EquipmentOption>()
	{
		{ 1, new EquipmentOption(1, 5f, 0)  },
		{ 2, new EquipmentOption(2, 10f, 3)  },
		{ 3, new EquipmentOption(3, 15f, 5)  },
		{ 4, new EquipmentOption(4, 15f, 3)  },
		{ 5, new EquipmentOption(5, 20f, 3)  },
		{ 6, new EquipmentOption(6, 20f, 0)  },
		{ 7, new EquipmentOption(7, 15f, 5)  }
	};
	
}

public class Equipment {
	public const int TOTAL_EQ_CNT = 3;

	public int equipment_id;
	public SpecialOption option;	
	/// <summary>
	/// Copied from the option's change chance when an option is loaded, and 0 when there is none.
	/// </summary>
	public float option_chance_chance;
	public int max_enchant;

	public Equipment(int equipmentId) {
		equipment_id = equipmentId;
		int option_id = GameDB.ReadEquipmentOptionId(equipment_id);		
		LoadOptionFields(option_id);
	}

	private void LoadOptionFields(int opt_id) {
		// Id 0 clears all three fields. Any other id missing from either table throws
		// KeyNotFoundException.
		if (opt_id == 0) {
			option = null;
			option_chance_chance = 0;
			max_enchant = 0;
		} else {
			option = SpecialOption.const_table[opt_id].NewInstance(this);

			EquipmentOption op = EquipmentOption.const_table[opt_id];
			option_chance_chance = op.option_change_chance;
			max_enchant = op.max_enchant;
		}
	}

	/// <summary>
	/// Persists first and then reloads, so the in-memory fields match the stored id. Passing 0
	/// removes the option.
	/// </summary>
	public void GiveOption(int option_id) {
		GameDB.WriteEquipmentOptionId(equipment_id, option_id);
		LoadOptionFields(option_id);
	}
	
	public bool paid {
		get {
			return option != null;
		}
	}
	
	public int enchant_level {
		get {
			// Reads as 0 when nothing has been stored for this equipment.
			return KpDB.ReadInt("user_equip_" + equipment_id + "_enchant_level", 0);
		}
		
		set {
			KpDB.Write("user_equip_" + equipment_id + "_enchant_level", value);
		}
	}
	
	public string equipment_name {
		get {
			return KpLang.Get("EQUIP_" + equipment_id + "_NAME");
		}
	}
	
	public string equipment_name_with_enchant_level {
		get {
			string txt = string.Empty;
			// Only enchantable equipment gets the prefix, giving for example "+2 " followed by the
			// name.
			if (max_enchant > 0) {
				txt += "+" + enchant_level + " ";
			}
			txt += equipment_name;
			return txt;
		}
	}
	
	public string debugging_info {
		get {
			string txt = equipment_name_with_enchant_level + "(";
			if (option == null) {
				txt += "NOT PAID)\n";
			} else {
				txt += option.calculated_opt_info + ")\n";
			}
			txt += "* max_enchant :" + max_enchant;
			txt += " | change chance :" + option_chance_chance + "%";
			return txt;
		}
	}
	
	public string enchant_info {
		get {
			string txt = string.Empty;
			// option is dereferenced below. LoadOptionFields sets a positive max_enchant only
			// together with a non-null option.
			if (max_enchant > 0) {
				// enchant info
				txt += KpLang.Get("IF_ENCHANTED") + ": ";
				Debug.Log("option.option_value_inc " + option.option_value_inc);
				if (option.option_value_inc > 0) {
					txt += option.option_name + " " + option.option_value_inc + " " + KpLang.Get("INCREASE");
				}
				
				// The comma appears only when both the value part and the invocation part are
				// present.
				if (option.option_value_inc > 0 && option.option_invoke_inc > 0) {
					txt += ", ";
				}
				
				if (option.option_invoke_inc > 0) {
					txt += KpLang.Get("INVOCATION_CHANCE") + " " + option.option_invoke_inc + "% " + KpLang.Get("INCREASE");
				}
				
				// maxenchant info
				txt += "\n" + KpLang.Get("MAX_ENCHANT_LEVEL") + " +" + max_enchant;
			} else {
				txt += KpLang.Get("ENCHANT_NOT_SUPPORTED");
			}
			
			return txt;
		}
	}
		
	/// <summary>
	/// Weighted pick. The weights sum to 100, so option 1 is chosen 5% of the time and option 5
	/// 20%. Random.value may return exactly 1; that draw falls past every span and takes the last.
	/// </summary>
	public static int GetRandomOptionId() {
		// choose lucky option
		int option_id = -1;
		
		
		float chance_sum = 0f;
		// draw rand number 0 ~ max
		foreach(KeyValuePair<int, EquipmentOption> pair in EquipmentOption.const_table) {
			chance_sum += pair.Value.option_change_chance;
		}
		float point = Random.value * chance_sum;
		
		foreach(KeyValuePair<int, EquipmentOption> pair in EquipmentOption.const_table) {
			option_id = pair.Value.special_option_id;
			// The draw walks the spans in dictionary order, subtracting each weight it passes. For
			// a point of 12, option 1 takes 5 and leaves 7, and 7 < 10 selects option 2.
			if (point < pair.Value.option_change_chance) {
				break;
			} else {
				point -= pair.Value.option_change_chance;
			}
		}	
				
		KpLog.DEPRECATED_Info( "* Random equipment option is : " + SpecialOption.const_table[option_id].option_name );
		
		return option_id;
	}
}
