/*
 * Shows the player's summary bar: pet monster, currency counts, attack power and equipped items.
 * Refresh rereads every value from GameDB and GameUser, so the bar stays stale until it is called,
 * as AttendCheck does after a reward. Clicking an equipment rect opens the detail box for that
 * item.
 */
using UnityEngine;

public class UserInformationBar : MonoBehaviour
{
	public MonsterRect monsterRect;
	public tk2dTextMesh attackPowerText;
	public tk2dTextMesh goldText;
	public tk2dTextMesh gemText;
	public tk2dTextMesh enchantStoneText;
	public tk2dTextMesh chageOptionText;
	public EquipmentRect[] equip_rects;
	public EquipDetailBox equipDetailBox;

	void OnEnable ()
	{
		foreach (EquipmentRect rect in equip_rects) {
			rect.OnClick += OnEquipmentClick;
		}
	}

	void OnDisable ()
	{
		foreach (EquipmentRect rect in equip_rects) {
			rect.OnClick -= OnEquipmentClick;
		}
	}

	public void Refresh ()
	{
		monsterRect.Refresh (Monster.PetId);
		goldText.text = KpExtendedInteger.ToCommaString (GameDB.GoldCount);
		gemText.text = KpExtendedInteger.ToCommaString (GameDB.GemCount);
		enchantStoneText.text = KpExtendedInteger.ToCommaString (GameDB.EnchantStoneCount);
		chageOptionText.text = KpExtendedInteger.ToCommaString (GameDB.ChangeOptionCouponCount);
		attackPowerText.text = "ATK " + GameUser.CalcAttackPower ();
		int allStageCapturedMonsterCount = Stage.GetAllStageCapturedMonsterCount ();
		int allStageMonsterCount = Stage.GetAllStageAllMonsterCount ();
		foreach (Equipment eq in GameUser.DEPRECATED_GetEquipmentList()) {
			// Each item goes to the rect at equipment_id - 1, so ids start at 1 and equip_rects
			// needs a slot for every id.
			equip_rects [eq.equipment_id - 1].Refresh (eq);
		}
	}

	void OnEquipmentClick (Equipment eq)
	{
		equipDetailBox.Show (eq);
	}
}
