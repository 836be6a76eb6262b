/*
 * Runs the smithy scene, where the pet's paid equipment gets a new random option or a higher
 * enchant level. Start selects the second tab, builds one tab for each equipment id from 1 upward,
 * and shows equipment 2 in the detail view. Picking a tab updates curr_equip and the detail view.
 * Both actions check the resource count, confirm in the dialog, pay and roll the outcome up front.
 * They then play a timed animation, and only after it apply the result and refresh tabs, details
 * and messages.
 */
using UnityEngine;
using System.Collections;

public class SmithySceneController : MonoBehaviour
{
	public UserInformationBar userInformationBar;
	public tk2dSprite equipmentUIpetImage;
	public SmithyEquipmentSelectButton[] equipmentButtons;
	public SmithyDialogBox smithyDialogBox;
	public SimpleOkDialogBox okDialogBox;
	
	[Header("Detail UI")]
	public EquipmentRect detailEquipRect;
	public tk2dTextMesh detailTitleText;
	public tk2dTextMesh detailEquipNameText;
	public tk2dTextMesh detailDescText;
	public tk2dTextMesh enchantHelpText;
	public tk2dTextMesh changeOptionPriceText;
	public tk2dTextMesh enchantPriceText;
	public KpButton changeOptionButton;
	public KpButton enchantButton;
	
	[Header("Change Option Anim")]
	public tk2dSprite detailEquipImage;
	public ParticleSystem changeOptionFx;
	
	public AudioClip paySound;
	public AudioClip rouletteSound;
	public AudioClip successSound;
	public AudioClip sceneBgm;
	
	[Header("Enchant Anim")]
	public GameObject enchantAnimView;
	public AudioClip enchantSound;
	
	[Header("Test")]
	public bool testMode;
	public int testChangeOptionCoupon;
	public int testEnchantStone;
	
	private Monster pet;
	private Equipment curr_equip;
	
	void OnEnable()
	{
		changeOptionButton.OnButtonClick += OnChangeOptionButtonClick;
		enchantButton.OnButtonClick += OnEnchantButtonClick;
	}
	
	void OnDisable()
	{
		changeOptionButton.OnButtonClick -= OnChangeOptionButtonClick;
		enchantButton.OnButtonClick -= OnEnchantButtonClick;
	}
	
	void Start()
	{
		CYDAREL.SkippableInterstitialAd.SkipOrShow("DEFAULT");
		
		GameConst.MakeConst();
		
		// The test counts overwrite the stored coupon and stone counts only when both the app test
		// flag and this inspector flag are set.
		if (AppInfo.IS_TEST_MODE && testMode)
		{
			GameDB.ChangeOptionCouponCount = testChangeOptionCoupon;
			GameDB.EnchantStoneCount = testEnchantStone;
		}
		
		userInformationBar.Refresh();
		pet = new Monster(Monster.PetId);
		
		equipmentUIpetImage.SetSprite("mon" + pet.monster_id);
		
		// Index 1 is the button given equipment id 2 in the loop, which matches the curr_equip
		// built below, so the arrow and the detail view agree.
		SmithyEquipmentSelectButton.SetDefaultSelectedButton(equipmentButtons[1]);
		for (int i = 0; i < equipmentButtons.Length; i++)
		{
			equipmentButtons[i].OnSelect = RefreshDetailView;
			equipmentButtons[i].Refresh(pet, i + 1);
		}
		
		curr_equip = new Equipment(2);
		RefreshDetailView(curr_equip);
		
		KpMusicPlayer.Instance.PlayMusic(sceneBgm, true);
	}

	private void RefreshDetailView(Equipment equipment)
	{
		curr_equip = equipment;

		detailTitleText.text = KpLang.Get("EQUIP");

		// Without paid set, both action buttons are hidden, so the change option and enchant
		// handlers only run for paid equipment.
		if (equipment.paid)
		{
			detailEquipNameText.text = equipment.equipment_name_with_enchant_level + ": " + equipment.option.calculated_opt_info;
			detailEquipRect.gameObject.SetActive(true);
			detailEquipRect.Refresh(equipment);
			detailDescText.text = equipment.option.base_opt_info;
			enchantHelpText.text = equipment.enchant_info;
			
			changeOptionButton.gameObject.SetActive(true);
			enchantButton.gameObject.SetActive(true);
		}
		else
		{
			detailEquipNameText.text = string.Empty;
			detailEquipRect.gameObject.SetActive(false);
			detailDescText.text = KpLang.Get("NO_EQUIP_MSG");
			enchantHelpText.text = string.Empty;
			
			changeOptionButton.gameObject.SetActive(false);
			enchantButton.gameObject.SetActive(false);
		}
	}

	private void OnChangeOptionButtonClick(KpButton button)
	{
		if (GameDB.ChangeOptionCouponCount >= GameConst.REQUIRED_CHANGE_OPTION_COUPON_FOR_CHANGE)
		{
			smithyDialogBox.SetEquipment(curr_equip, "change_option");
	        smithyDialogBox.Message = KpLang.Get("CHANGE_OPTION_MSG");
	        smithyDialogBox.OnYesClick = PayAndShowChangeOptionAnimation;
	        smithyDialogBox.Show();
		}
		else
		{
	        okDialogBox.Message = KpLang.Get("SORRY") + " " + KpLang.Get("NOT_ENOUGH_CHANGE_OPTION_COUPON_MSG");
	        okDialogBox.Show();
		}
	}
	
	private void PayAndShowChangeOptionAnimation()
	{
		KpMusicPlayer.Instance.PlaySound(paySound);
		
		// The cost is taken and the target option chosen before the animation, so the roulette can
		// end on the same option that is then applied.
		GameDB.ChangeOptionCouponCount -= GameConst.REQUIRED_CHANGE_OPTION_COUPON_FOR_CHANGE;
		userInformationBar.Refresh();
		
		int targetOptId = Equipment.GetRandomOptionId();
		StartCoroutine(Co_ChangeOptionAnimation(curr_equip, targetOptId));
	}
	
	// The paid equipment is passed along, so a tab selected during the animation does not take the
	// result.
	private IEnumerator Co_ChangeOptionAnimation(Equipment equip, int target_opt_id)
	{
		// Random frames pick ids from 1 to the table count, because the int form of Random.Range
		// excludes its upper bound.
		int total_opt_cnt = EquipmentOption.const_table.Count;
		
		float wait = 0.1f;
		
		for (int i = 0; i < 20; i++) {
			KpMusicPlayer.Instance.PlaySound(rouletteSound);
			int rand_id = Random.Range(1, total_opt_cnt + 1);
			detailEquipImage.SetSprite("equip" + equip.equipment_id + "_" + rand_id);
			
			yield return new WaitForSeconds(wait);
			
			// The delay grows by 0.01 seconds per spin, from 0.1 to 0.29 seconds over 20 spins,
			// slowing the roulette down; the spins take about 3.9 seconds in total.
			wait += 0.01f;
			
			if (wait > 1.0f) {
				wait = 1.0f;
			}
		}

		// The final frame shows the preselected option, then 30 particles and a half-second pause
		// come before the change is saved.
		detailEquipImage.SetSprite("equip" + equip.equipment_id + "_" + target_opt_id);
		KpMusicPlayer.Instance.PlaySound(successSound);
		changeOptionFx.Emit(30);
		
		yield return new WaitForSeconds(0.5f);
		
		ChangeOptionTo(equip, target_opt_id);
	}
	
	private void ChangeOptionTo(Equipment equip, int target_opt_id)
	{
		equip.GiveOption(target_opt_id);
		
		// A new option can lower max_enchant, so the level is cut down to it; level 5 with a new
		// maximum of 3 becomes 3.
		if (equip.enchant_level > equip.max_enchant) {
			equip.enchant_level = equip.max_enchant;
		}
		
		for (int i = 0; i < equipmentButtons.Length; i++)
		{
			equipmentButtons[i].Refresh(pet, i + 1);
		}
		// Read again, as the selected tab may hold another copy of the changed equipment.
		RefreshDetailView(new Equipment(curr_equip.equipment_id));
		
        okDialogBox.Message = KpLang.Get("CHANGE_OPTION_SUCCESS_MSG");
        okDialogBox.Show();

		GA.API.Design.NewEvent("Smithy:OptionChange");
	}
	
	private void OnEnchantButtonClick(KpButton button)
	{
		// Checks run in this order: enough stones, then enchanting supported at all (max_enchant
		// above 0), then not already at the maximum level.
		if (GameDB.EnchantStoneCount < GameConst.REQUIRED_ENCHANT_STONE_FOR_ENCHANT)
		{
	        okDialogBox.Message = KpLang.Get("SORRY") + " " + KpLang.Get("NOT_ENOUGH_ENCHANT_STONE_MSG");
	        okDialogBox.Show();
		}
		else if (curr_equip.max_enchant <= 0)
		{
	        okDialogBox.Message = KpLang.Get("ENCHANT_NOT_SUPPORTED");
	        okDialogBox.Show();
		}
		else if (curr_equip.enchant_level >= curr_equip.max_enchant)
		{
			okDialogBox.Message = KpLang.Get("EQUIP_IS_MAX_ENCHANTED_MSG");
			okDialogBox.Show();
		}
		else
		{
			smithyDialogBox.SetEquipment(curr_equip, "enchant");
	        smithyDialogBox.Message = KpLang.Get("DO_YOU_WANT_TO_ENCHANT");
	        smithyDialogBox.OnYesClick = PayAndShowEnchantAnimation;
	        smithyDialogBox.Show();
		}
	}
	
	private void PayAndShowEnchantAnimation()
	{
		KpMusicPlayer.Instance.PlaySound(paySound);
		
		// Stones are paid before the outcome is known, and the failure path does not give them
		// back.
		GameDB.EnchantStoneCount -= GameConst.REQUIRED_ENCHANT_STONE_FOR_ENCHANT;
		userInformationBar.Refresh();
		
		// The roll uses the level being attempted, which is one above the current level.
		bool enchantSuccess = IsEnchantSuccess(curr_equip.enchant_level + 1);
		StartCoroutine(Co_EnchantAnimation(curr_equip, enchantSuccess));
	}
	
	private bool IsEnchantSuccess(int tryEnchantLevel)
	{
		// The chance falls 5 points per level from 25 percent: try level 1 gives 25, level 3 gives
		// 15, level 5 gives 5, and level 6 or more stays at the floor of 5. Random.Range(0, 100)
		// yields 0 to 99, so p of the 100 values succeed.
		int p = 25 - (tryEnchantLevel - 1) * 5;
		if (p < 5) {
			p = 5;
		}
		return Random.Range(0, 100) < p;
	}
	
    private IEnumerator Co_EnchantAnimation(Equipment equip, bool enchantSuccess)
    {
		enchantAnimView.SetActive(true);
		
		// Five sound pulses half a second apart plus a one-second pause keep the view up for about
		// 3.5 seconds.
		for (int i = 0; i < 5; i++) {
			KpMusicPlayer.Instance.PlaySound(enchantSound);
			yield return new WaitForSeconds(0.5f);
		}
		yield return new WaitForSeconds(1.0f);
		
		enchantAnimView.SetActive(false);
		
		if (enchantSuccess) {
			KpMusicPlayer.Instance.PlaySound(successSound);
		}
		EnchantIf(equip, enchantSuccess);
    }
    
    // The paid equipment is passed along, so a tab selected during the animation is not enchanted.
    private void EnchantIf(Equipment equip, bool success)
    {
		// Success raises the level and refreshes tabs, details and the info bar; the event id then
		// reads like Smithy:Enchant:Success:Opt4:+2 for option 4 reaching level 2.
		if (success) {
			equip.enchant_level++;
			for (int i = 0; i < equipmentButtons.Length; i++)
			{
				equipmentButtons[i].Refresh(pet, i + 1);
			}
			RefreshDetailView(curr_equip);
			
	        okDialogBox.Message = KpLang.Get("ENCHANT_SUCCESS_MSG");
	        okDialogBox.Show();
			
			userInformationBar.Refresh();
			GA.API.Design.NewEvent("Smithy:Enchant:Success:Opt" + equip.option.option_id + ":+" + equip.enchant_level);
		} else {
	        okDialogBox.Message = KpLang.Get("ENCHANT_FAIL_MSG");
	        okDialogBox.Show();

			GA.API.Design.NewEvent("Smithy:Enchant:Fail");
		}
    }
}
