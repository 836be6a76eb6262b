/*
 * Lists twelve rewards, each with a Korean preview name, a chance weight and a localization key.
 * RefreshGiveCount sets how much of a reward is handed out for a given stage. Copy makes a new
 * instance with the same four table fields, so a count can be set on it without touching the
 * shared table entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class TamagoReward {
	public const int ID_MON_C=1;
	public const int ID_MON_U=2;
	public const int ID_MON_R=3;
	public const int ID_MON_L=4;
	public const int ID_ENCHANT_ST=5;
	public const int ID_EVO_PO=6;
	public const int ID_DIGEST_PO=7;
	public const int ID_MISSILE=8;
	public const int ID_GOLD_S=9;
	public const int ID_GOLD_M=10;
	public const int ID_GOLD_BOX=11;
	public const int ID_CH_OPTION=12;
	/// <summary>
	/// These long-form aliases reuse the ids 1 to 12; the monster rewards 1 to 4 equal the
	/// MonsterRank ids numerically.
	/// </summary>
	public const int TAMAGO_REWARD_NORMAL_MON_ID=ID_MON_C, TAMAGO_REWARD_UNCOMMON_MON_ID=ID_MON_U, TAMAGO_REWARD_RARE_MON_ID=ID_MON_R, TAMAGO_REWARD_LEGEND_MON_ID=ID_MON_L;
	public const int TAMAGO_REWARD_UPGRADE_ID=ID_ENCHANT_ST, TAMAGO_REWARD_EVOLUTION_ID=ID_EVO_PO, TAMAGO_REWARD_CANDY_ID=ID_DIGEST_PO, TAMAGO_REWARD_MISSILE_ID=ID_MISSILE;
	public const int TAMAGO_REWARD_GOLD1_ID=ID_GOLD_S, TAMAGO_REWARD_GOLD2_ID=ID_GOLD_M, TAMAGO_REWARD_GOLD3_ID=ID_GOLD_BOX, TAMAGO_REWARD_SHOP_COUPON_ID=ID_CH_OPTION;
	/// <summary>
	/// Across the twelve entries the chance values sum to 100: 26, 22, 8, 1, 5, 3, 6, 9, 9, 7, 3
	/// and 1.
	/// </summary>
	public static readonly Dictionary<int, TamagoReward> tamago_reward_table = new Dictionary<int, TamagoReward>(){
		{TamagoReward.ID_MON_C, new TamagoReward(
			TamagoReward.ID_MON_C,
			"일반 몬스터", // preview_name
			26, // chance
			"MONSTER_COMMON" // name_key
		)},
		{TamagoReward.ID_MON_U, new TamagoReward(
			TamagoReward.ID_MON_U,
			"고급 몬스터", // preview_name
			22f, // chance
			"MONSTER_UNCOMMON" // name_key
		)},
		{TamagoReward.ID_MON_R, new TamagoReward(
			TamagoReward.ID_MON_R,
			"레어 몬스터", // preview_name
			8, // chance
			"MONSTER_RARE" // name_key
		)},
		{TamagoReward.ID_MON_L, new TamagoReward(
			TamagoReward.ID_MON_L,
			"레전드 몬스터", // preview_name
			1, // chance
			"MONSTER_LEGEND" // name_key
		)},
		{TamagoReward.ID_ENCHANT_ST, new TamagoReward(
			TamagoReward.ID_ENCHANT_ST,
			"강화석", // preview_name
			5, // chance
			"ENCHANT_STONE" // name_key
		)},
		{TamagoReward.ID_EVO_PO, new TamagoReward(
			TamagoReward.ID_EVO_PO,
			"진화 물약", // preview_name
			3, // chance
			"EVO_POTION" // name_key
		)},
		{TamagoReward.ID_DIGEST_PO, new TamagoReward(
			TamagoReward.ID_DIGEST_PO,
			"소화제", // preview_name
			6, // chance
			"DIGEST_POTION" // name_key
		)},
		{TamagoReward.ID_MISSILE, new TamagoReward(
			TamagoReward.ID_MISSILE,
			"미사일", // preview_name
			9, // chance
			"MISSILE" // name_key
		)},
		{TamagoReward.ID_GOLD_S, new TamagoReward(
			TamagoReward.ID_GOLD_S,
			"골드 S", // preview_name
			9, // chance
			"GOLD_SMALL" // name_key
		)},
		{TamagoReward.ID_GOLD_M, new TamagoReward(
			TamagoReward.ID_GOLD_M,
			"골드 M", // preview_name
			7, // chance
			"GOLD_MID" // name_key
		)},
		{TamagoReward.ID_GOLD_BOX, new TamagoReward(
			TamagoReward.ID_GOLD_BOX,
			"골드 상자", // preview_name
			3, // chance
			"GOLD_LARGE" // name_key
		)},
		{TamagoReward.ID_CH_OPTION, new TamagoReward(
			TamagoReward.ID_CH_OPTION,
			"옵션 변경 쿠폰", // preview_name
			1, // chance
			"CHANGE_OPTION_COUPON" // name_key
		)},
	};

	public int reward_id;
	public string preview_name;
	public float chance;
	public string name_key;

	/// <summary>
	/// This is zero until RefreshGiveCount runs, and Copy does not carry it over.
	/// </summary>
	public int give_count;

	/// <summary>
	/// Gold rewards scale with stage_id from MonsterRank base prices. At stage 3, small gold is 100
	/// × 3 = 300, mid gold uses the rare price for 500 × 3 = 1500, and the gold box uses the legend
	/// price for 1000 × 3 = 3000. Every other reward, including unknown ids through default, gives
	/// 1.
	/// </summary>
	public void RefreshGiveCount(int stage_id){
		switch(reward_id){
		case TamagoReward.ID_MON_C : give_count=1; break;
		case TamagoReward.ID_MON_U : give_count=1; break;
		case TamagoReward.ID_MON_R : give_count=1; break;
		case TamagoReward.ID_MON_L : give_count=1; break;
		case TamagoReward.ID_ENCHANT_ST : give_count = 1; break;
		case TamagoReward.ID_EVO_PO : give_count = 1; break;
		case TamagoReward.ID_DIGEST_PO : give_count = 1; break;
		case TamagoReward.ID_MISSILE : give_count = 1; break;
		// The rank table must contain ID_C, ID_R and ID_L, or these lookups throw.
		case TamagoReward.ID_GOLD_S : give_count = MonsterRank.rank_table[MonsterRank.ID_C].base_price * stage_id; break;
		case TamagoReward.ID_GOLD_M : give_count = MonsterRank.rank_table[MonsterRank.ID_R].base_price * stage_id; break;
		case TamagoReward.ID_GOLD_BOX : give_count = MonsterRank.rank_table[MonsterRank.ID_L].base_price * stage_id; break;
		case TamagoReward.ID_CH_OPTION : give_count = 1; break;
		default : give_count = 1; break;
		}
	}

	public TamagoReward(int reward_id, string preview_name, float chance, string name_key){
		this.reward_id = reward_id;
		this.preview_name = preview_name;
		this.chance = chance;
		this.name_key = name_key;
	}

	public TamagoReward Copy(){
		return new TamagoReward (this.reward_id, this.preview_name, this.chance, this.name_key);
	}

	public string debugging_name{
		// Returns the fixed Korean preview name, not a localized one.
		get{ return preview_name; }
	}

	public string reward_name{
		// Looks up name_key in KpLang, so the text follows the current language.
		get{ return KpLang.Get(name_key); }
	}
}
