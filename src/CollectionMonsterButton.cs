/*
 * Shows one monster in the collection grid and reports clicks on it. Refresh stores the monster
 * and picks a look: a captured monster is drawn normally with its level, count and attack, and any
 * other monster is a black silhouette with a question mark. A click on the KpButton is passed
 * through OnClick with the stored monster.
 */
using UnityEngine;

public class CollectionMonsterButton : MonoBehaviour
{
	public delegate void OnClickDelegate (Monster monster);
	
	public tk2dSprite monsterImage;
	public tk2dSprite questionImage;
	public GameObject evoLabel;
	public tk2dTextMesh lvText;
	public tk2dTextMesh countText;
	public tk2dTextMesh atkText;
	public KpButton button;

	Monster monster;

	public OnClickDelegate OnClick {
		get;
		set; 
	}

	void OnEnable ()
	{
		button.OnButtonClick += OnButtonClick;
	}

	void OnDisable ()
	{
		button.OnButtonClick -= OnButtonClick;
	}

	public void Refresh (Monster monster)
	{
		this.monster = monster;
		// 몬스터 이미지
		monsterImage.SetSprite ("mon" + monster.monster_id);
		if (monster.CaptureCount > 0) { // 캡쳐한 몬스터일 경우 일반 몬스터로 표시
			monsterImage.color = Color.white;
			questionImage.gameObject.SetActive (false);
			// Levels at or above GameConst.MAX_LEVEL show as LvMAX.
			lvText.text = monster.Level < GameConst.MAX_LEVEL ? "Lv" + monster.Level : "LvMAX";
			// A single capture shows no count; three captures show x3.
			countText.text = monster.CaptureCount > 1 ? "x" + monster.CaptureCount : string.Empty;
			if (atkText != null) {
				atkText.text = "ATK " + monster.CalcHitPower ();
			}
		} else { // 미캡쳐 몬스터일 경우 그림자 몬스터로 표시
			monsterImage.color = Color.black;
			questionImage.gameObject.SetActive (true);
			lvText.text = string.Empty;
			countText.text = string.Empty;
			if (atkText != null) {
				atkText.text = "ATK ?";
			}
		}
		
		if (evoLabel != null) {
			evoLabel.SetActive (monster.IsEvoMonster);
		}
	}

	void OnButtonClick (KpButton button)
	{
		if (OnClick != null) {
			OnClick (monster);
		}
	}
}
