/*
 * Fixed table of the daily rewards, built once in the static constructor in day order so that
 * GetByDay can index it with day - 1; e.g. day 4 returns the evo potion entry. TotalRewardCount is
 * the table size, which sets the length of the attendance cycle.
 */
using System.Collections.Generic;

public class DailyRewardConst
{
	static readonly List<DailyRewardConst> constList;
	
	static DailyRewardConst ()
	{
		List<DailyRewardConst> list = new List<DailyRewardConst> ();
		list.Add (new DailyRewardConst () { day = 1, rewardType = DailyRewardType.GOLD, giveCount = 1000 });
		list.Add (new DailyRewardConst () { day = 2, rewardType = DailyRewardType.MISSILE, giveCount = 3 });
		list.Add (new DailyRewardConst () { day = 3, rewardType = DailyRewardType.DIGEST_POTION, giveCount = 1 });
		list.Add (new DailyRewardConst () { day = 4, rewardType = DailyRewardType.EVO_POTION, giveCount = 1 });
		list.Add (new DailyRewardConst () { day = 5, rewardType = DailyRewardType.ENCHANT_STONE, giveCount = 3 });
		list.Add (new DailyRewardConst () { day = 6, rewardType = DailyRewardType.GEM, giveCount = 1 });
		constList = list;
	}

	public int day {
		get;
		set;
	}

	public DailyRewardType rewardType {
		get;
		set;
	}

	public int giveCount {
		get;
		set;
	}

	public static DailyRewardConst GetByDay (int day)
	{
		// Days outside 1..TotalRewardCount throw from the list indexer.
		return constList [day - 1];
	}

	public string RewardName {
		get {
			// The reward type's name doubles as its localization key.
			return KpLang.Get (rewardType.ToString ());
		}
	}

	public static int TotalRewardCount {
		get {
			return constList.Count;
		}
	}
}
