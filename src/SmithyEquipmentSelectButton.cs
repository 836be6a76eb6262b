/*
 * Tab-like equipment picker in which one button at a time is selected. Enabled buttons register in
 * a static list and share a static selected button. A click makes this button the selected one,
 * refreshes every registered arrow, then passes its Equipment to OnSelect. The selected button
 * shows a bobbing arrow, driven by a coroutine that runs until another button is chosen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SmithyEquipmentSelectButton : MonoBehaviour
{
	private static List<SmithyEquipmentSelectButton> buttonList = new List<SmithyEquipmentSelectButton>();
	private static SmithyEquipmentSelectButton selectedButton;
	
	public EquipmentRect equipmentRect;
	public KpButton button;
	public tk2dSprite arrowIcon;
	
	private Equipment equipment;
	
	private bool arrow_animation_running = false;

	public delegate void OnSelectDelegate(Equipment equipment);
	public OnSelectDelegate OnSelect { get; set; }

	void OnEnable()
	{
		buttonList.Add(this);
		
		button.OnButtonClick += OnButtonClick;
	}

	void OnDisable()
	{
		buttonList.Remove(this);
		
		button.OnButtonClick -= OnButtonClick;
	}
	
	/// <summary>
	/// Sets the selection without a click or an arrow refresh, so a later Refresh call draws the
	/// arrow on that button.
	/// </summary>
	public static void SetDefaultSelectedButton(SmithyEquipmentSelectButton button)
	{
		selectedButton = button;
	}
	
	public void Refresh(Monster pet, int equipmentId)
	{
		this.equipment = new Equipment(equipmentId);
		
		equipmentRect.Refresh(equipment);
		
		RefreshArrow();
	}
	
	public void RefreshArrow()
	{
		if (selectedButton == this)
		{
			arrowIcon.gameObject.SetActive(true);
			
			// The running flag keeps repeated refreshes from starting a second bobbing coroutine.
			if (!arrow_animation_running)
			{
				StartCoroutine(Co_ArrowIconAnimation());
			}
		}
		else
		{
			arrow_animation_running = false;
			
			arrowIcon.gameObject.SetActive(false);
		}
	}
	
	private void OnButtonClick(KpButton b)
	{
		selectedButton = this;
		
		for (int i = 0; i < buttonList.Count; i++)
		{
			buttonList[i].RefreshArrow();
		}
		
		if (OnSelect != null)
		{
			OnSelect.Invoke(equipment);
		}
	}
	
	private IEnumerator Co_ArrowIconAnimation()
	{
		arrow_animation_running = true;
		
		var prev_pos = arrowIcon.transform.position;
		
		while (selectedButton == this)
		{
			// Each pass moves the arrow 0.15 units down and back, taking 0.5 seconds each way, so
			// one bob lasts 1 second.
			iTween.MoveTo(arrowIcon.gameObject, iTween.Hash(
				"position", new Vector3(prev_pos.x, prev_pos.y - 0.15f, prev_pos.z),
				"time", 0.5f,
				"easetype", "easeOutQuad"
			));
			yield return new WaitForSeconds(0.5f);

			iTween.MoveTo(arrowIcon.gameObject, iTween.Hash(
				"position", new Vector3(prev_pos.x, prev_pos.y, prev_pos.z),
				"time", 0.5f,
				"easetype", "easeOutQuad"
			));
			yield return new WaitForSeconds(0.5f);
		}
		
		// Restores the starting position once the selection has moved to another button.
		arrowIcon.transform.position = prev_pos;

		arrow_animation_running = false;
	}
}
