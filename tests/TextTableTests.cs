/*
 * Checks that every text the game builds exists in both Korean and English. It first collects the
 * literal Lang.Get keys from the source, then sets up a minimal loading-ad scene. For each
 * language it re-initialises the table and gathers names and messages from monsters, stages,
 * equipment options, rewards, items, gifts and ad games. No text may come back as NOT_FOUND, and
 * the `_` or backtick placeholders the code replaces must be where it expects them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using KpLang = CYDAREL.Lang;

public class TextTableTests : GameTest
{
	/// <summary>
	/// CallerFilePath is filled in at compile time with this test file's path, so src is found as a
	/// sibling of the tests folder.
	/// </summary>
	static string SrcDir([CallerFilePath] string here = "") { return Path.Combine(Path.GetDirectoryName(here), "..", "src"); }

	[Fact]
	public void EveryKeyTheGameBuildsHasATextInKoreanAndEnglishWithThePlaceholdersTheCodeReplaces()
	{
		// The literal keys, as the built files (not the tutorials kept out of the build) pass them.
		var literal = Directory.GetFiles(SrcDir(), "*.cs", SearchOption.AllDirectories).Where(f => !f.Contains("Tutorial"))
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), @"Lang\s*\.\s*Get\s*\(\s*""(\w+)""\s*\)").Select(m => m.Groups[1].Value))
			.Distinct().ToList();
		// Without this floor, a regex that matched nothing would let the NOT_FOUND check pass on
		// an empty list.
		Assert.True(literal.Count > 70, "literal keys found: " + literal.Count);
		GameConst.MakeConst();
		// Show writes into these child objects, so they must exist before Activate.
		var loadingAd = Add<RalriTraLoadingAd>(Scene, "LoadingAd");
		loadingAd.window = Go(Scene, "LoadingAd/Window");
		loadingAd.gameIcon = Add<tk2dSprite>(loadingAd.window, "Icon");
		loadingAd.gameName = Text(loadingAd.window, "Name");
		Activate(Scene);

		foreach (SystemLanguage language in new[] { SystemLanguage.Korean, SystemLanguage.English })
		{
			Engine.SystemLanguage = language;
			CYDAREL.Lang.Init();
			// Confirms that Init read the language set on Engine just above.
			Assert.Equal(language == SystemLanguage.Korean, KpLang.IsKorean());
			// The gift names are looked up once, when the type is first used: run that again in this language.
			var rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, typeof(FlyItemGiftConst).Module, true);
			ILGenerator il = rerun.GetILGenerator();
			// The runtime runs a static constructor only once, so the constructor is called
			// directly here. The true passed to DynamicMethod skips visibility checks so the
			// emitted call is allowed.
			il.Emit(OpCodes.Call, typeof(FlyItemGiftConst).TypeInitializer);
			il.Emit(OpCodes.Ret);
			rerun.Invoke(null, null);
			var texts = literal.Select(KpLang.Get).ToList();

			foreach (int id in MonsterConst.const_table.Keys)
			{
				// Each monster and the monster its EvoId names are both checked.
				foreach (var mon in new[] { new Monster(id), new Monster(new Monster(id).EvoId) })
				{
					texts.Add(mon.monster_name);
					texts.Add(mon.Greet);
					Assert.Contains("_", mon.option.option_name);
				}
			}
			texts.AddRange(Stage.stage_table.Values.Select(s => s.stage_name));
			for (int eq = 1; eq <= Equipment.TOTAL_EQ_CNT; eq++)
			{
				var equipment = new Equipment(eq);
				texts.Add(equipment.equipment_name);
				foreach (int opt in EquipmentOption.const_table.Keys)
				{
					equipment.GiveOption(opt);
					// Option 4 puts its value in at `_`; the others get the value appended.
					Assert.Equal(opt == SpecialOption.OPT_ID_04_BONUS_HIT_for_eq, equipment.option.option_name.Contains("_"));
					Assert.DoesNotContain("_", equipment.option.calculated_opt_info);
					texts.Add(equipment.option.calculated_opt_info);
					texts.Add(equipment.enchant_info);
				}
			}
			// Rewards with ids up to ID_MON_L are left out, and so are the two gold rewards.
			texts.AddRange(TamagoReward.tamago_reward_table.Values
				.Where(r => r.reward_id > TamagoReward.ID_MON_L && r.reward_id != TamagoReward.ID_GOLD_S && r.reward_id != TamagoReward.ID_GOLD_M)
				.Select(r => r.reward_name));
			foreach (EatableItem.EatableItemTypes type in Enum.GetValues(typeof(EatableItem.EatableItemTypes)))
			{
				texts.Add(new EatableItem(type).Name);
				texts.Add(new EatableItem(type).Description);
			}
			texts.AddRange(FlyItemGiftConst.giftList.Select(g => g.GiftName));
			for (int day = 1; day <= DailyRewardConst.TotalRewardCount; day++)
			{
				texts.Add(DailyRewardConst.GetByDay(day).RewardName);
				texts.Add(CYDAREL.Lang.Get(DailyRewardConst.GetByDay(day).rewardType.ToString()));
			}
			foreach (AttendanceController.AttendanceRewardTypes type in Enum.GetValues(typeof(AttendanceController.AttendanceRewardTypes)))
				texts.Add(KpLang.Get(type.ToString()));
			var games = new HashSet<string>();
			for (int i = 0; i < 6; i++)
			{
				RalriTraLoadingAd.Show();
				games.Add(loadingAd.gameName.text);
			}
			// Six calls must give six distinct game names, so each ad game's name is covered.
			Assert.Equal(6, games.Count);
			texts.AddRange(games);

			// A key missing from the table comes back as NOT_FOUND(…), which is what this searches
			// for.
			Assert.DoesNotContain(texts, t => t.Contains("NOT_FOUND("));
			// These messages must keep the `_` the code replaces with a value. NOTICE_MSG uses a
			// backtick instead.
			foreach (string key in new[] { "GET_RESULT_ITEM_MESSAGE", "MINUTE_AFTER_CAN_WATCH_AD", "WATCH_MOVIE_AND_REWARD_MSG", "NEW_MON_HIT_TOGETHER_MSG" })
				Assert.Contains("_", KpLang.Get(key));
			Assert.Contains("`", KpLang.Get("NOTICE_MSG"));
		}
		// Anything the engine caught during the run fails the test.
		Assert.Empty(Engine.Exceptions);
	}
}
