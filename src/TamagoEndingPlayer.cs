/*
 * Plays the egg-hatching ending sequence and shows its reward. LoadGameEnvironment must first
 * supply the egg's animation player. Co_EndingAnimation then shakes the egg, showing an
 * interstitial ad between two shakes when one is due, flashes white and breaks the egg. It shows
 * either the reward monster rising and bobbing or an item sprite, and types out a result message.
 * InitForNewGame undoes the ending's visual changes, including the flashing background and the
 * moved monster sprite.
 */
using UnityEngine;
using System.Collections;


public class TamagoEndingPlayer : MonoBehaviour {
	public delegate void OnComplete();

	public MonsterSpriteRenderer monsterSpriteRenderer;
	public tk2dSprite resultItemSprite;

	public AudioClip eggEndingShakeSound;
	public AudioClip monsterGetSound;
	public AudioClip itemGetSound;

	public GameObject gameView;
	public GameObject endingView;
	public KpTypeWriter resultMessageTypeWriter;
	public ParticleSystem resultFx;
	public GameObject rareResultFx;
	public tk2dTextMesh rareResultFxText;
	public GameObject razorBackground;
	public tk2dSprite whiteFxImage;
	public NewMonsterCongratuBox monCongratuBox;

	[Header("Test")]
	public bool testAlwaysShowAdmob = false;		// admob을 계속 재생시켜야 할 때 활성화

	private EggAnimationPlayer eggAnimationPlayer;

	private Vector3 monsterSpriteRendererOriginalPosition;

	private bool _razorAnimationPlay = false;

	void Awake()
	{
		// The position is saved before any animation moves the sprite, so InitForNewGame can
		// restore it.
		monsterSpriteRendererOriginalPosition = monsterSpriteRenderer.transform.position;
	}

	public void LoadGameEnvironment(GameObject egg)
	{
		eggAnimationPlayer = egg.GetComponent<EggAnimationPlayer>();
	}
	
	public void InitForNewGame()
	{
		// Clearing the flag stops a running background flash loop within half a second.
		StopRazorBackgroundAnimation();

		// IMPORTANT!!! 이거 없으면 다른 표시기준 위치좌표를 변경함! (건조됨)
		monsterSpriteRenderer.transform.position = monsterSpriteRendererOriginalPosition;
		monsterSpriteRenderer.gameObject.SetActive(false);
		
		resultItemSprite.gameObject.SetActive(false);
		
		gameView.SetActive(true);
		endingView.SetActive(false);
		rareResultFx.SetActive(false);
	}

	public IEnumerator Co_EndingAnimation(TamagoReward tamago_reward, Monster reward_mon)
	{
		bool showAdmob = CYDAREL.SkippableInterstitialAd.SkipCountCheck("TAMAGO");
		
		KpMusicPlayer.Instance.PlayMusic(eggEndingShakeSound, true);
		gameView.SetActive(false);
		
		// Starts a flashing background for up to 30 s. It keeps running after this coroutine ends,
		// until StopRazorBackgroundAnimation is called.
		StartCoroutine(Co_RazorBackgroundAnimation(30f));
		StartCoroutine(eggAnimationPlayer.EggBlinkAnimation(4f));

		// When an ad is due, the 0.7 s and 0.4 s shakes surround the ad call. Otherwise the skip
		// is recorded and a single 2 s shake is played.
		if (showAdmob || (AppInfo.IS_TEST_MODE && testAlwaysShowAdmob))
		{
			yield return StartCoroutine(eggAnimationPlayer.EndingShakeAnimation(0.7f));
			CYDAREL.SkippableInterstitialAd.SkipOrShow("TAMAGO");
			yield return StartCoroutine(eggAnimationPlayer.EndingShakeAnimation(0.4f));
		}
		else
		{
			CYDAREL.SkippableInterstitialAd.Skip();
			yield return StartCoroutine(eggAnimationPlayer.EndingShakeAnimation(2f));
		}

		StartCoroutine(Co_WhiteFxAnimation());

		StartCoroutine(eggAnimationPlayer.EndingBreakAnimation());
		
		switch (tamago_reward.reward_id)
		{
		// Rare and legend rewards show a labelled effect using the monster's rank name, and all
		// others emit 200 particles.
		case TamagoReward.TAMAGO_REWARD_RARE_MON_ID:
		case TamagoReward.TAMAGO_REWARD_LEGEND_MON_ID:
			rareResultFx.SetActive(true);
			rareResultFxText.text = reward_mon.rank.key_name + " monster!";
			break;

		default:
			resultFx.Emit(200);
			break;
		}

		// A null monster means the reward is an item, which is shown by the sprite named "reward"
		// plus its id.
		if (reward_mon != null)
		{
			monsterSpriteRenderer.Show(reward_mon.monster_id);
			
			KpMusicPlayer.Instance.PlayMusic(monsterGetSound, true);
			
			StartCoroutine(Co_GetMonsterAnimation());
		}
		else
		{
			resultItemSprite.SetSprite("reward" + tamago_reward.reward_id);
			
			KpMusicPlayer.Instance.PlayMusic(itemGetSound, false);
			resultItemSprite.gameObject.SetActive(true);
		}

		yield return new WaitForSeconds(0.7f);

		// When the monster's CaptureCount is exactly 1, the congratulation box opens after an
		// extra second and an analytics event tagged with the visit day is sent.
		if (reward_mon != null && reward_mon.CaptureCount == 1)
		{
			// A ja ja!!!
			yield return new WaitForSeconds(1f);
			monCongratuBox.Show(reward_mon.monster_id);
			GA.API.Design.NewEvent("NewMon:Day" + GameDB.GameVisitDay);
		}

		endingView.SetActive(true);

		if (reward_mon != null)
		{
			resultMessageTypeWriter.Play(reward_mon.monster_name + " : " + reward_mon.Greet);
		}
		else
		{
			string rewardStr = string.Empty;
			switch (tamago_reward.reward_id)
			{
			// gold
			case TamagoReward.TAMAGO_REWARD_GOLD1_ID:
			// Gold rewards 1 and 2 show as the count followed by G, and reward 3 shows its name
			// with the count in parentheses.
			case TamagoReward.TAMAGO_REWARD_GOLD2_ID:
				rewardStr += tamago_reward.give_count + "G";
				break;

			// item
			case TamagoReward.TAMAGO_REWARD_GOLD3_ID:
				rewardStr += tamago_reward.reward_name + "(" + tamago_reward.give_count + "G)";
				break;

			// etc
			default:
				// Korean puts the name, the count and a unit word in that order, while other
				// languages put the count before the name.
				rewardStr += (KpLang.IsKorean()
					? (tamago_reward.reward_name + " " + tamago_reward.give_count + KpLang.Get("THING_UNIT_WORD"))
					: (tamago_reward.give_count + " " + tamago_reward.reward_name));
				break;
			}

			// The reward text replaces "_" in the localized message.
			resultMessageTypeWriter.Play(KpLang.Get("GET_RESULT_ITEM_MESSAGE").Replace("_", rewardStr));
		}
	}

	void StopRazorBackgroundAnimation()
	{
		_razorAnimationPlay = false;
		razorBackground.SetActive(false);
	}

	IEnumerator Co_RazorBackgroundAnimation(float animationTime)
	{
		_razorAnimationPlay = true;
		bool show = true;
		// Toggles visibility every 0.5 s, so 30 s gives up to 60 toggles. The flag is checked
		// after each wait, and the background is always hidden on exit.
		for(var t = 0f; t < animationTime; t += 0.5f)
		{
			razorBackground.SetActive(show);
			show = !show;
			yield return new WaitForSeconds(0.5f);

			if (!_razorAnimationPlay)
				break;
		}
		razorBackground.SetActive(false);
	}

	IEnumerator Co_GetMonsterAnimation()
	{
		monsterSpriteRenderer.gameObject.SetActive(true);
		var monMoveTo = 0.9f;
		// The sprite rises 0.03 units every 0.03 s until y reaches 0.9, then hands off to the
		// bobbing loop.
		while(monsterSpriteRenderer.gameObject.transform.position.y < monMoveTo)
		{
			monsterSpriteRenderer.gameObject.transform.Translate(Vector3.up * 0.03f);
			yield return new WaitForSeconds(0.03f);
		}

		StartCoroutine(Co_FlyingMonsterAnimation());
	}

	IEnumerator Co_FlyingMonsterAnimation()
	{
		GameObject mon = monsterSpriteRenderer.gameObject;

		int dir = 1;
		int cnt = 0;
		// Loops until the sprite is deactivated, as InitForNewGame does.
		while (mon.activeSelf)
		{
			// cnt runs from 0 up to 21 and back to 0, so the monster bobs over 21 steps of 0.01
			// units.
			if (cnt > 20)
				dir = -1;
			else if (cnt <= 0)
				dir = 1;

			mon.transform.Translate(Vector3.up * 0.01f * dir);
			cnt += dir;
	
			yield return new WaitForSeconds(0.03f);
		}
	}
	
	IEnumerator Co_WhiteFxAnimation()
	{
		whiteFxImage.gameObject.SetActive(true);
		Color color = Color.white;
		// Alpha drops by 0.03 every 0.03 s from 1, taking 34 steps, which is about one second.
		while(color.a > 0f)
		{
			whiteFxImage.color = color;
			yield return new WaitForSeconds(0.03f);
			color.a -= 0.03f;
		}
		whiteFxImage.gameObject.SetActive(false);
	}
}
