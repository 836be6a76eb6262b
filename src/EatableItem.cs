/*
 * Wraps one kind of consumable item and routes its stock count to and from GameDB. Only the
 * evolution and digestion potions have stored counts, so every other type reads as zero and
 * ignores writes. Count, AddEatableItemCount and the read/write pair all key on the enum's integer
 * value. Name and Description look up KpLang with the enum member's name as the key. CalcPrice
 * turns a monster's rank, level and stage into a price.
 */
using UnityEngine;

public class EatableItem {
	public enum EatableItemTypes {
		EVO_POTION = 1,
		DIGEST_POTION = 2,
		FOOD_COMMON = 3,
		FOOD_UNCOMMON = 4,
		FOOD_RARE = 5,
		FOOD_LEGEND = 6,
		SUPER_DIGEST_POTION = 7
	}

	public EatableItem(EatableItemTypes type) {
		EatableItemType = type;
	}
	
	/// <summary>
	/// Any other id, including SUPER_DIGEST_POTION and the four food types, falls through to 0.
	/// </summary>
	public int ReadEatableItemCount(int itemId) {
		if (itemId == (int)EatableItemTypes.EVO_POTION) {
			return GameDB.EvoPotionCount;
		} else if (itemId == (int)EatableItemTypes.DIGEST_POTION) {
			return GameDB.DigestPotionCount;
		}
		return 0;
	}

	/// <summary>
	/// Writes for any id other than the two potions are dropped without effect.
	/// </summary>
	public void WriteEatableItemCount(int itemId, int value) {
		if (itemId == (int)EatableItemTypes.EVO_POTION) {
			GameDB.EvoPotionCount = value;
		} else if (itemId == (int)EatableItemTypes.DIGEST_POTION) {
			GameDB.DigestPotionCount = value;
		}
	}

	/// <summary>
	/// Built on read-then-write, so adding to a type with no stored count changes nothing.
	/// </summary>
	public void AddEatableItemCount(int itemId, int add) {
		int current = ReadEatableItemCount(itemId);
		WriteEatableItemCount(itemId, current + add);
	}
	
	public EatableItemTypes EatableItemType {
		get;
		set;
	}
	
	public int EatableItemId {
		get {
			return (int)EatableItemType;
		}
	}
	
	public int Count {
		get {
			return ReadEatableItemCount(EatableItemId);
		}
		set {
			WriteEatableItemCount(EatableItemId, value);
		}
	}
	
	public string Name {
		get {
			// The key is the enum member name, for example "EVO_POTION".
			return KpLang.Get(EatableItemType.ToString());
		}
	}
		
	public string Description {
		get {
			// Only the two potion types have a description, looked up as for example
			// "DIGEST_POTION_DESC"; every other type gets an empty string.
			if (EatableItemType == EatableItemTypes.EVO_POTION || EatableItemType == EatableItemTypes.DIGEST_POTION) {
				return KpLang.Get(EatableItemType.ToString() + "_DESC");
			}
			
			return string.Empty;
		}
	}

	/// <summary>
	/// Calculate price of eatable item to exchange in laboratory
	/// </summary>
	public int CalcPrice(Monster monster) {
		int price = 0;
		// Every rank starts from the ID_C base price, scaled by 1, 1, 2 and 3. A rank matching no
		// case leaves price at 0, so the whole result is 0.
		switch (monster.rank.rank_id) {
			case MonsterRank.RANK_COMMON			:	price = MonsterRank.rank_table[MonsterRank.ID_C].base_price;break;
			case MonsterRank.RANK_UNCOMMON			:	price = MonsterRank.rank_table[MonsterRank.ID_C].base_price;break;
			case MonsterRank.RANK_RARE				:	price = MonsterRank.rank_table[MonsterRank.ID_C].base_price * 2;break;
			case MonsterRank.RANK_LEGEND			:	price = MonsterRank.rank_table[MonsterRank.ID_C].base_price * 3;break;
		}
		// Each level above 1 adds 10% of the rank price, truncated to an int, and then the sum is
		// multiplied by the stage. With a base price of 100, a rare monster at level 5 on stage 3
		// gives 200 + 4*20 = 280, then 840.
		price = price + (int)((monster.Level-1)*(price*0.1f));
		price *= monster.stage_id;
		return price;
		
	}

}
