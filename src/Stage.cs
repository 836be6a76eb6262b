/*
 * Defines seven stages in a static table. Each stage has an egg_hit_count, a monster option taken
 * from SpecialOption's templates, and monster id lists by rank. A stage opens once every
 * non-legend monster of the previous stage is captured. Static helpers total the captured monsters
 * and all monsters across stages.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage {

	public static readonly Dictionary<int, Stage> stage_table = new Dictionary<int, Stage>(){
		{1, new Stage(1, 1000, // egg_hit_count
			SpecialOption.OPT_ID_08_MISSILE_POWER_INC_for_mon
		)},
		{2, new Stage(2, 5000, // egg_hit_count
			SpecialOption.OPT_ID_14_FLY_ITEM_MISSILE_CHANCE_INC_for_mon
		)},
		{3, new Stage(3, 10000, // egg_hit_count
			SpecialOption.OPT_ID_15_FLY_ITEM_GOLD_CHANCE_INC_for_mon
		)},
		{4, new Stage(4, 30000, // egg_hit_count
			SpecialOption.OPT_ID_12_GOLD_BOX_REWARD_CHANCE_INC_for_mon
		)},
		{5, new Stage(5, 50000, // egg_hit_count
			SpecialOption.OPT_ID_11_GOLD_GAME_TIME_INC_for_mon
		)},
		{6, new Stage(6, 75000, // egg_hit_count
			SpecialOption.OPT_ID_13_GOLD_GAME_GOLD_CHANCE_INC_for_mon
		)},
		{7, new Stage(7, 100000, // egg_hit_count
            SpecialOption.OPT_ID_16_BONUS_HIT_for_mon
        )},
	};

	public int stage_id;
	public int option_id;
	public int egg_hit_count;

	public SpecialOption option;

	public List<int> c_monster_id_list;
	public List<int> u_monster_id_list;
	public List<int> r_monster_id_list;
	public List<int> l_monster_id_list;

	public List<int> monster_id_list;

	public Stage(int stage_id, int egg_hit_count, int option_id){
		this.stage_id = stage_id;
		this.egg_hit_count = egg_hit_count;
		this.option_id = option_id;
		// Stores the shared template itself, not a copy, and throws if option_id has no template.
		this.option = SpecialOption.const_table[option_id];
	}

	public string stage_name{
		get{ return KpLang.Get("STAGE"+stage_id); }
	}

	/// <summary>
	/// Counts the ids in monster_id_list with a capture count above zero; the list must be set
	/// before this is called.
	/// </summary>
	public int GetCapturedMonsterCount(){
		int count=0;
		for(int i=0; i<monster_id_list.Count; i++){
			if(Monster.GetCaptureCount(monster_id_list[i])>0){
				count++;
			}
		}
		
		return count;
	}

	public bool IsAvailable(){
		bool available = false;
		
		if(stage_id == 1){
			available = true;
		}else{
			var before_stage = stage_table[stage_id-1];
			available = true;
			// Legend monsters are exempt. With ids 5 and 9, where 9 is legend, capturing 5 alone
			// opens the next stage.
			foreach(var m_id in before_stage.monster_id_list){
				bool is_legend = before_stage.l_monster_id_list.Contains(m_id);
				bool is_captured = Monster.GetCaptureCount(m_id) > 0;
				if(is_legend==false && is_captured==false){
					available = false;
					break;
				}
			}
		}
		
		return available;
	}
	
	public static int GetAllStageCapturedMonsterCount(){
		int count = 0;
		// Loops over keys 1 to Count, which relies on stage ids running from 1 without gaps.
		for(int i=1; i<=stage_table.Count; i++){
			count += stage_table[i].GetCapturedMonsterCount();
		}
		
		return count;
	}
	
	public static int GetAllStageAllMonsterCount(){
		int count = 0;
		for(int i=1; i<=stage_table.Count; i++){
			count += stage_table[i].monster_id_list.Count;
		}
		
		return count;
	}
}
