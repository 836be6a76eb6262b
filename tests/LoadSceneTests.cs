/*
 * Runs the load scene built by LoadScene.Build. Consent must be clicked in the ad-consent window
 * before the trailer plays, after which the saves are revised and the map is loaded. Start steps
 * once, asserts a clean start and the open window, clicks consent, then runs game time.
 */
using System;
using UnityEngine;
using Xunit;

public class LoadSceneTests : GameTest
{
	static void Start(float seconds = 7f)
	{
		LoadScene.Build();
		Engine.Step();
		Assert.Empty(Engine.Exceptions);
		Assert.True(LoadScene.Controller.adAssentWindow.activeSelf);
		LoadScene.Controller.adAssentButton.GetComponent<tk2dUIItem>().SimulateClick();
		Engine.RunSeconds(seconds);
	}

	[Fact]
	public void ConsentPlaysTheTrailerRevisesTheSavesAndAsksForTheMap()
	{
		// Five seconds finish the trailer but leave the map unrequested; two more seconds load it.
		Start(5f);

		Assert.False(LoadScene.Controller.adAssentWindow.activeSelf);
		foreach (GameObject mon in LoadScene.Trailer.droppingMonsters)
		{
			Assert.Equal(new Vector3(0, 0, 0), mon.transform.localPosition);
			Assert.Equal(Color.white, mon.GetComponent<tk2dSprite>().color);
			Assert.Equal(1, mon.transform.GetChild(0).GetComponent<ParticleSystem>().playCount);
		}
		Assert.Equal("", Engine.LoadedScene);
		Engine.RunSeconds(2f);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal("MapScene", Engine.LoadedScene);
		Assert.Equal(1, Monster.GetCaptureCount(1));
		Assert.Equal(22, GameDB.LastAppVersion);
		Assert.Equal(1, GameDB.GameVisitDay);
		Assert.Contains("GameVisit:Day1", GA.Events);
		Assert.Contains("StageOpen:1", GA.Events);
	}

	[Fact]
	public void ASecondStartTheSameDayGivesNoSecondPetAndCountsNoSecondVisit()
	{
		InCulture("th-TH", () => Start()); // the first start on a Thai device, the second after a change of language
		// Raising the capture count to 3 shows that the second start grants no further pet.
		Monster.SetCaptureCount(1, 3);
		GA.Events.Clear();

		Start();

		Assert.Equal(3, Monster.GetCaptureCount(1));
		Assert.Equal(1, GameDB.GameVisitDay);
		Assert.DoesNotContain("GameVisit:Day1", GA.Events);
	}

	[Fact]
	public void MigrationsMoveThePetsEquipmentAndPayCouponsForOtherMonsters()
	{
		// An older saved version makes Start migrate. Monster 1's and monster 0's options become
		// the equipment's own, monster 3's option is not kept, and the coupon count reaches 2.
		GameDB.LastAppVersion = 18;
		CYDAREL.DB.Write("mon_1_equip_2_option_id", 5);
		CYDAREL.DB.Write("mon_3_equip_1_option_id", 7);
		CYDAREL.DB.Write("mon_0_equip_3_option_id", 9);

		Start();

		Assert.Equal(5, GameDB.ReadEquipmentOptionId(2));
		Assert.Equal(9, GameDB.ReadEquipmentOptionId(3));
		Assert.Equal(2, GameDB.ChangeOptionCouponCount);
	}
}
