/*
 * Fills one monster slot. Refresh stores the monster and draws its image through a sprite renderer
 * or a tk2d sprite. It also picks rank-specific background and ribbon sprites, and shows level,
 * count and attack only once the monster has been captured. The click handler is wired in OnEnable
 * and unwired in OnDisable, and a click passes the stored monster to whatever was set as OnClick.
 */
using UnityEngine;

public class MonsterRect : MonoBehaviour {
	/// <summary>
	/// 몬스터 담기
	/// </summary>
	/// 
	/// Init List
	/// 몬스터SpriteRenderer
	/// 몬스터tk2dSprite
	/// 몬스터 등급에따른 background 이미지
	/// 몬스터 등급에 따른 상단 리본이모티콘(R, S, U 등등)
	/// 레벨표시
	/// ATK(공격력)tk2dSprite
	/// $(한마리당 몸값)tk2dSprite
	/// 
	/// button(Button) - 버튼때문에 몬스터 정보도 같이 넘어가야함!
	
	public MonsterSpriteRenderer monsterSpriteRenderer;
	public tk2dSprite monsterImage; // renderer못받는 애들
	
	public tk2dSprite questionImage;
	
	public tk2dSprite rankLabelImage;
	public tk2dSprite rectBackImage; // rank에 따른 image
	
	public GameObject evoLabel; // 진화 표시 라벨
	
	public tk2dTextMesh lvText;
	public tk2dTextMesh countText;
	public tk2dTextMesh atkText;

	public KpButton button;
	
	// Monster instance
	private Monster monster;

	public delegate void OnClickDelegate(Monster monster);
	public OnClickDelegate OnClick {get; set;}
	
	private void OnEnable(){
		if (button != null) {
			button.OnButtonClick += OnButtonClick;
		}
	}
	
	private void OnDisable(){
		if (button != null) {
			button.OnButtonClick -= OnButtonClick;
		}
	}
	
	/// <summary>
	/// Builds a fresh Monster from the id and takes the full refresh path, including the background
	/// and ribbon swap.
	/// </summary>
	public void Refresh(int monsterId){
		Refresh(new Monster(monsterId));
	}
	
	public void Refresh(Monster monster, bool changeRectBackImage = true){
		this.monster = monster;
		
		if (monsterSpriteRenderer != null) {
			monsterSpriteRenderer.Show(monster.monster_id);
		}

		if (monsterImage != null) {
			monsterImage.SetSprite("mon"+monster.monster_id);
		}
		
		// 배경, 리본
		if (changeRectBackImage) {
			// rectBackImage and rankLabelImage have no null check here, so both must be assigned
			// unless callers pass false; lvText is likewise written in both branches below without
			// a check.
			var rectSpriteName = "mon_rect_"+monster.RankChar;
			var ribbonSpriteName = "mon_rect_ribbon_"+monster.RankChar;
			rectBackImage.SetSprite (rectSpriteName);
			rankLabelImage.SetSprite (ribbonSpriteName);
		}
		
		if (monster.CaptureCount > 0) {
			if (monsterImage != null) {
				monsterImage.color = Color.white;
			}
			
			if(questionImage != null){
				questionImage.gameObject.SetActive(false);
			}
			
			if(monster.IsEvoMonster){
				lvText.text = "Lv.Max";
			}else{
				// A monster that is not evolved shows, for example, "Lv5" below
				// GameConst.MAX_LEVEL and "Lv.Max" at or above it.
				lvText.text = monster.Level < GameConst.MAX_LEVEL ? "Lv"+ monster.Level : "Lv.Max";
			}

			if (countText != null) {
				// A single capture shows nothing; three captures show "x3".
				countText.text = (monster.CaptureCount > 1) ? "x"+monster.CaptureCount : string.Empty;
			}
			
			if (atkText != null) {
				atkText.text = "ATK " + monster.CalcHitPower().ToString();
			}	

		}else {
			// An uncaptured monster appears as a black silhouette with the question mark, an empty
			// level and "ATK ?".
			if (monsterImage != null) {
				monsterImage.color = Color.black;
			}
			
			if(questionImage != null){
				questionImage.gameObject.SetActive(true);
			}
			
			lvText.text = string.Empty;
			
			if (countText != null) {
				countText.text = string.Empty;
			}
			
			if (atkText != null) {
				atkText.text = "ATK ?";
			}
		}

		if (evoLabel != null) {
			evoLabel.SetActive (monster.IsEvoMonster);
		}
	}
	
	private void OnButtonClick(KpButton button){
		if (OnClick != null) {
			OnClick(monster);
		}
	}
}
