using UnityEngine;

/// <summary>
/// Shows the current pet. instance always points at the most recently awakened panel and is cleared
/// when that panel is destroyed.
/// </summary>
public class PetInfoBox : MonoBehaviour {
	public static PetInfoBox instance = null;

	// Public Init
	public MonsterSpriteRenderer monSpriteRenderer;
	public KpButton manageButton;
	public tk2dTextMesh levelText;
	public tk2dTextMesh statText;
	
	// Property
	private Monster pet;
	
	// MonoBehaviour Methods
	void Awake(){
		instance = this;
	}
	
	void Start(){
		Refresh();
	}
	
	void OnEnable(){
		if (manageButton != null) {
			manageButton.OnButtonClick += ButtonClick;
		}
	}
	
	void OnDisable(){
		if (manageButton != null) {
			manageButton.OnButtonClick -= ButtonClick;
		}
	}
	
	void OnDestroy(){
		if (instance == this) {
			instance = null;
		}
	}
	
	// Events
	private void ButtonClick(KpButton clickedButton){
		if (clickedButton == manageButton) {
			print ("Setting button clicked.");
		}
	}
	
	
	// Methods
	public void Refresh(){
		pet = Monster.GetPet();
		
		RefreshPetImage ();
		RefreshLevelInfo ();
		RefreshStatInfo ();
	}
	
	private void RefreshPetImage(){
		monSpriteRenderer.Show(pet.monster_id);
	}

	private void RefreshLevelInfo(){
		levelText.text = "Lv " + pet.Level; 
	}
	
	private void RefreshStatInfo(){
		statText.text = "ATK " + pet.CalcHitPower();
	}
}
