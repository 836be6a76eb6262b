/*
 * Static accessors for saved player data. Each property or method maps one value to a KpDB key and
 * reads or writes it on every access. The default is 0 unless the caller passes one. An increment
 * such as GoldCount += n is a read followed by a write.
 */
using UnityEngine;
using System;
using System.Globalization;

public class GameDB : MonoBehaviour
{
	public static int LastAppVersion 
	{
		get {
			return KpDB.ReadInt("app_version", 0); 
		}
		set {
			KpDB.Write("app_version", value);
		}
	}

	public static int GoldCount
	{
		get { return KpDB.ReadInt("gold", 0); }
		set { KpDB.Write("gold", value); }
	}

	public static int GemCount
	{
		get { return KpDB.ReadInt("gem", 0); }
		set { KpDB.Write("gem", value); }
	}
	
	public static int EnchantStoneCount
	{
		get { return KpDB.ReadInt("enchant_stone_count", 0); }
		set { KpDB.Write("enchant_stone_count", value); }
	}

	public static int ChangeOptionCouponCount
	{
		get { return KpDB.ReadInt("change_option_coupon_count", 0);  }
		set { KpDB.Write("change_option_coupon_count", value);  }
	}

	public static int CriticalDamageGloveCouponForV2User
	{
		get { return KpDB.ReadInt("critical_damage_glove_coupon_for_v2_user", 0);  }
		set { KpDB.Write("critical_damage_glove_coupon_for_v2_user", value);  }
	}
	

	public static int EvoPotionCount 
	{ 
		get { return KpDB.ReadInt("evo_potion_count", 0);  }
		set { KpDB.Write("evo_potion_count", value);  }
	}

	public static int DigestPotionCount 
	{ 
		get { return KpDB.ReadInt("digest_potion_count", 0);  }
		set { KpDB.Write("digest_potion_count", value);  }
	}

	public static int MissileCount 
	{ 
		get { return  KpDB.ReadInt("missile_count", 0);  }
		set { KpDB.Write("missile_count", value);  }
	}

	public static int ReadFoodCount(int foodId)
	{
		// Keys embed the id; for example, food 7 is stored under food_7_count.
		return KpDB.ReadInt("food_" + foodId + "_count", 0);  
	}

	public static void WriteFoodCount(int foodId, int value)
	{
		KpDB.Write("food_" + foodId + "_count", value);  
	}

	public static void AddFoodCount(int foodId, int add)
	{
		// Reads the stored count, adds, and writes back. A negative add lowers the count with no
		// floor.
		int newValue = ReadFoodCount(foodId) + add;
		WriteFoodCount(foodId, newValue);
	}

	public static int ReadRemainEggHitCount(int stageId, int defaultValue)
	{
		// The caller's default is returned for a stage with no saved count.
		return KpDB.ReadInt("stage_" + stageId + "_remain_egg_hit_count", defaultValue);
	}

	public static void WriteRemainEggHitCount(int stageId, int count)
	{
		KpDB.Write("stage_" + stageId + "_remain_egg_hit_count", count);
	}


	public static int ReadEquipmentOptionId(int equip_id)
	{
		// 0 is returned for equipment with no saved option.
		return KpDB.ReadInt("user_equip_" + equip_id + "_opt_id", 0);
	}

	public static void WriteEquipmentOptionId(int equip_id, int opt_id)
	{
		KpDB.Write("user_equip_" + equip_id + "_opt_id", opt_id);

		if (AppInfo.DEBUG_MODE)
		{
			KpLog.DEPRECATED_Info("[DB Write] " + "key:user_equip_" + equip_id + "_opt_id, val:" + opt_id);
		}
	}

	public static int GameVisitDay
	{
		get { return KpDB.ReadInt("game_visit_day", 0); }
		set { KpDB.Write("game_visit_day", value); }
	}
	
	public static DateTime LastGameVisitDateTime
	{
		get
		{
			string dt = KpDB.ReadString("last_game_visit_date_time");
			// An empty or missing value falls back to a fixed old date, so any real visit date
			// compares later.
			if (dt != null && dt.Length > 0)
			{
				// A value an older version saved in the device's culture is read in that culture.
				DateTime saved;
				return DateTime.TryParse(dt, CultureInfo.InvariantCulture, DateTimeStyles.None, out saved) ? saved : DateTime.Parse(dt);
			} 
			else
			{
				return DateTime.Parse("2000/01/01 00:00:00", CultureInfo.InvariantCulture);
			}
		}
		// Saved with the invariant culture as MM/dd/yyyy HH:mm:ss, the same format the attendance
		// date uses, and read back with that culture first.
		set
		{
			string date = value.ToString("d", CultureInfo.InvariantCulture);
			string time = value.ToString("T", CultureInfo.InvariantCulture);
			KpDB.Write("last_game_visit_date_time", date + " " + time);

			KpLog.DEPRECATED_Info("*** Last Game Visite DateTime : " + date + " " + time);
		}
	}
}
