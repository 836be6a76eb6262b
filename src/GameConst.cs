
/// <summary>
/// Holds fixed game tuning values. Once per run, it also sorts each stage's monster ids into one
/// list per rank plus one combined list. MakeConst is the entry point and must run after
/// Stage.stage_table and MonsterConst.const_table are filled; a static flag makes later calls do
/// nothing. With debug mode on, the resulting lists are logged.
/// </summary>
public class GameConst
{
	public static readonly int REQUIRED_CHANGE_OPTION_COUPON_FOR_CHANGE = 1;
	public static readonly int REQUIRED_ENCHANT_STONE_FOR_ENCHANT = 3;
	public static readonly int ENCHANT_STONE_PER_GEM = 3;
	public static readonly int MAX_LEVEL = 10;
	public static readonly int MAX_EXP = 3;
	public static readonly int FOOD_EXP = 1;
	public static readonly int FEED_COOL_TIME_SECOND = 150;
	public static readonly int MAX_FEED_COUNT = 3;
	public static readonly int EVO_ID_WEIGHT = 1000;
	public static readonly float MISSILE_POWER_WEIGHT = 0.05f;
	public static readonly int EQUIP_PRICE = 50000;

	public static float DEPRECATED_FPS = 0.03f;

	#region Instance
	public static void MakeConst()
	{
		if(! make_const_completed)
		{
			MakeStageConst();
			make_const_completed = true;
		}
	}

	private static bool make_const_completed;

	private static void MakeStageConst()
	{
		// 각 스테이지 몬스터 id 세팅
		
		for (int i = 1; i <= Stage.stage_table.Count; i++)
		{
			Stage s = Stage.stage_table[i];
			s.c_monster_id_list = new System.Collections.Generic.List<int>();
			s.u_monster_id_list = new System.Collections.Generic.List<int>();
			s.r_monster_id_list = new System.Collections.Generic.List<int>();
			s.l_monster_id_list = new System.Collections.Generic.List<int>();
			s.monster_id_list = new System.Collections.Generic.List<int>();
		}
		
		for (int i = 1; i <= MonsterConst.const_table.Count; i++)
		{
			MonsterConst m = MonsterConst.const_table[i];
			// Each monster goes into the stage named by its stage_id. A rank outside the four
			// cases goes into no list.
			Stage s = Stage.stage_table[m.stage_id];
			
			switch (m.rank_id)
			{
			case MonsterRank.RANK_COMMON:
				s.c_monster_id_list.Add(i);
				break;
			case MonsterRank.RANK_UNCOMMON:
				s.u_monster_id_list.Add(i);
				break;
			case MonsterRank.RANK_RARE:
				s.r_monster_id_list.Add(i);
				break;
			case MonsterRank.RANK_LEGEND:
				s.l_monster_id_list.Add(i);
				break;
			default:
				break;
			}
		}
		
		// The combined list is ordered by rank, common first and legend last, and by ascending id
		// within a rank. For example, common monsters 2 and 3 with rare monster 1 give 2, 3, 1.
		for (int i = 1; i <= Stage.stage_table.Count; i++)
		{
			Stage s = Stage.stage_table[i];
			
			foreach (int j in s.c_monster_id_list)
			{
				s.monster_id_list.Add(j);
			}
			foreach (int j in s.u_monster_id_list)
			{
				s.monster_id_list.Add(j);
			}
			foreach (int j in s.r_monster_id_list)
			{
				s.monster_id_list.Add(j);
			}
			foreach (int j in s.l_monster_id_list)
			{
				s.monster_id_list.Add(j);
			}
		}

		if (AppInfo.DEBUG_MODE)
		{
			string message = "* Stage <-> monster const *\n\n";

			// The dump walks the table's own keys rather than 1 through Count.
			foreach (int key in Stage.stage_table.Keys)
			{
				message += "Stage" + Stage.stage_table[key].stage_id + "\n";

				message += "Rank C : ";
				foreach (int i in Stage.stage_table[key].c_monster_id_list)
				{
					message += i + " | ";
				}
				message += "\n";

				message += "Rank U : ";
				foreach (int i in Stage.stage_table[key].u_monster_id_list)
				{
					message += i + " | ";
				}
				message += "\n";

				message += "Rank R : ";
				foreach (int i in Stage.stage_table[key].r_monster_id_list)
				{
					message += i + " | ";
				}
				message += "\n";

				message += "Rank L : ";
				foreach (int i in Stage.stage_table[key].l_monster_id_list)
				{
					message += i + " | ";
				}
				message += "\n";

				message += "* All monsters : ";
				foreach (int i in Stage.stage_table[key].monster_id_list)
				{
					message += i + " | ";
				}
				message += "\n\n";
			}

			KpLog.DEPRECATED_Info(message);
		}
	}
	#endregion
}
