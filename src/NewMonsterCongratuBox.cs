/*
 * Opens a window showing a newly caught monster and a localized message with the monster's name
 * put in place of "_". It shows the attack power as the current value and one below it, and
 * registers the window with KpWindowOpenListener.
 */
using UnityEngine;

public class NewMonsterCongratuBox : MonoBehaviour {
	public GameObject window;
	public tk2dTextMesh msgText;
	public tk2dTextMesh atkText1;
	public tk2dTextMesh atkText2;
	public MonsterSpriteRenderer monRender;

	public void Show(int monId)
	{
		monRender.Show(monId);

		int atk = GameUser.CalcAttackPower();
		msgText.text = KpLang.Get("NEW_MON_HIT_TOGETHER_MSG").Replace("_", KpLang.Get("MON" + monId));
		atkText1.text = "ATK " + (atk - 1);
		atkText2.text = "ATK " + atk;

		window.SetActive(true);
		KpWindowOpenListener.AddWindow(window);
	}
}
