/*
 * Turns touches on the egg's touch zone into hits that lower a remaining-hit count, plays hit
 * effects, and updates the progress bar and egg line. LoadGameEnvironment must run before
 * InitForNewGame, which reads attack stats and the saved remaining count for the stored stage.
 * EasyTouch handlers are attached only while enabled, and OnDisable saves the remaining count to
 * GameDB. When the count reaches zero, the OnZeroRamainCount callback fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EggHitHandler : MonoBehaviour 
{
	public enum HitTypes
	{
		DEFAULT = 0,
		CRITICAL,
		MISSILE,
	}

    public delegate void OnZeroRemainCountDelegate();

    public OnZeroRemainCountDelegate OnZeroRamainCount { get; set; }

	[Header("* Touch-relevant fields")]
	public GameObject touchZone;

    [Header("- Smaller value is more sensitive.")]
    public float rubLengthSensibility = 3f;
    [Header("- Smaller value is more sensitive.")]
    public float rubDeltaTimeSensibility = 0.1f;

	public GameObject trailRenderer;

	[Header("* Game-relevant fields")]
	public AudioClip hitSound;
	public AudioClip bonus_hit_sound;
	public tk2dUIProgressBar remainCountBar;
	public tk2dTextMesh remainCountText;
	public tk2dTextMesh criticalFxText;
	public tk2dTextMesh tutorialMsgText;

	[Header("Test")]
	public bool testMode;
	/// <summary>
	/// Percent chance of a bonus hit, used only in test mode.
	/// </summary>
	public int test_addtional_hit_invoke_chance = 10;
	public int test_bonus_hit = 50;
	
	private bool touchEnabled;
    private bool fingerReleased;
	private float lastInputTime;
	private bool rubEnabled;

    private Camera cam;

    private EggAnimationPlayer egg_anim_player;

    List<tk2dTextMesh> currentShowingTouchCountFxList = new List<tk2dTextMesh> ();
	
	private Stage stage;
	private Monster pet;	
	private int goal_count;
	private int default_hit;
	private int bonus_hit;
	private float bonus_hit_invoke;

	private int _remainCount;
	/// <summary>
	/// Negative values clamp to 0, so a hit larger than what remains leaves 0 rather than a
	/// negative count.
	/// </summary>
	private int remain_hit_count {
		get { return _remainCount; }
		set { 
			if (value < 0) value = 0;
			_remainCount = value; 
		}
	}

	/// <summary>
	/// Cleared by the first valid touch, which ends the blink loop in Co_BlinkTutorialMsg.
	/// </summary>
	private bool show_tutorial_msg = true;

    void Awake()
    {
        cam = Camera.main;
    }

	void OnEnable()
	{
		EasyTouch.On_TouchDown += OnTouchDown;
        EasyTouch.On_TouchUp += OnTouchUp;
	}

	void OnDisable()
	{
		EasyTouch.On_TouchDown -= OnTouchDown;
        EasyTouch.On_TouchUp -= OnTouchUp;

		// Saving here lets the next InitForNewGame resume a partly broken egg. It relies on stage
		// having been set by LoadGameEnvironment.
		GameDB.WriteRemainEggHitCount (stage.stage_id, remain_hit_count);

        // Calls NextHitTmesh once per entry in hit_tmesh and hides each mesh it returns, so
        // floating hit numbers still in flight do not stay on screen.
        for (int ii = 0; ii < GameResourceManager.hit_tmesh.Count; ii++)
        {
            tk2dTextMesh mesh = GameResourceManager.NextHitTmesh();
            if (mesh != null)
            {
                mesh.gameObject.SetActive(false);
            }
        }
	}

	public void LoadGameEnvironment(Stage stage, Monster pet, GameObject egg, int goal_count)
	{
		this.stage = stage;
		this.pet = pet;
		this.egg_anim_player = egg.GetComponent<EggAnimationPlayer> ();
		this.goal_count = goal_count;		

        rubEnabled = true;
	}

	public void InitForNewGame()
	{
		default_hit = GameUser.CalcAttackPower ();
		bonus_hit = TamagoSceneUtil.GetBonusHitPower (stage.stage_id, pet);
		bonus_hit_invoke = TamagoSceneUtil.GetBonusHitInvoke (pet);

		// Test values apply only when both the build flag and this component's testMode are set.
		if (AppInfo.IS_TEST_MODE && testMode) {
			bonus_hit = test_bonus_hit;
			bonus_hit_invoke = test_addtional_hit_invoke_chance;
		}

		remain_hit_count = GameDB.ReadRemainEggHitCount (stage.stage_id, goal_count);
		// A zero or negative saved count, such as one written when an egg was finished, restarts
		// the egg at goal_count.
		if (remain_hit_count <= 0) remain_hit_count = goal_count;
		RefreshRemainCountProgressBar ();

		egg_anim_player.InitForNewGame ();
		egg_anim_player.RefreshEggLine (remain_hit_count, goal_count);

        StartCoroutine(Co_BlinkTutorialMsg());

        // Touches are ignored until a caller runs SetTouchEnable(true). fingerReleased starts true
        // so the first tap counts.
        touchEnabled = false;
		fingerReleased = true;
		
		if (AppInfo.DEBUG_MODE) {
            string debug = "* EggHitHandler New game:: default power : "+default_hit + " | bonus hit : "+ bonus_hit + " | bonus hit invoke : " + bonus_hit_invoke + "%\n\n";
			debug += Monster.GetPet().DebugInfo;
			KpLog.DEPRECATED_Info (debug);
		}
	}

    IEnumerator Co_BlinkTutorialMsg()
    {
        show_tutorial_msg = true;

        bool blink = true;
        while(show_tutorial_msg)
        {
            tutorialMsgText.gameObject.SetActive(blink);
            blink = !blink;
            yield return new WaitForSeconds(0.3f);
        }
        tutorialMsgText.gameObject.SetActive(false);
    }

	public void SetTouchEnable(bool enable)
	{
		touchEnabled = enable;
	}

	

	/// <summary>
	/// A hit comes from one of two paths. A rub is movement above rubLengthSensibility on either
	/// axis, at least rubDeltaTimeSensibility seconds after the last rub hit. A tap is the first
	/// touch-down after OnTouchUp. With the defaults, a 5-unit drag 0.2 s after a rub hit counts; a
	/// second one 0.05 s later does not, and while the finger stays down the tap path is closed
	/// too.
	/// </summary>
	void OnTouchDown(Gesture gesture)
	{
		if (GameStatusManager.IsPaused())
			return;

        if (TamagoSceneController.GetGameStatus() == TamagoSceneController.GameStatus.TAMAGO_GAME && touchEnabled && gesture.pickedObject == touchZone)
        {
            show_tutorial_msg = false;

			Vector3 touchPos = cam.ScreenToWorldPoint ((Vector3)gesture.position);

			if (rubEnabled) {
                // z is pushed to -400 so the trail draws in front.
                touchPos.z = -400f;
                trailRenderer.transform.position = touchPos;
            }

            bool canHit = false;
			if (rubEnabled && Time.time - lastInputTime > rubDeltaTimeSensibility) {                
				if (Mathf.Abs (gesture.deltaPosition.x) > rubLengthSensibility || Mathf.Abs (gesture.deltaPosition.y) > rubLengthSensibility) {								
					canHit = true;
					lastInputTime = Time.time;
				}
			}

			if (canHit == false && fingerReleased) {
				canHit = true;
				fingerReleased = false;
			}

			if (canHit)
            {
                // With bonus_hit_invoke at 10, a roll in [0, 100) below 10 adds the bonus on about
                // one hit in ten.
                float randomPercent = Random.Range(0f, 100f);
                bool bonusHitInvoke = (randomPercent < bonus_hit_invoke);

                if (AppInfo.DEBUG_MODE)
                {
                    Debug.Log("bonus hit --> " + bonusHitInvoke + "! (random_p=" + randomPercent + " / target_invoke=" + bonus_hit_invoke + "%)");
                }

				int realBonusHit = bonusHitInvoke ? bonus_hit : 0;
				HitEgg(default_hit, realBonusHit, touchPos, true);
            }
		}
	}

	void OnTouchUp(Gesture gesture)
	{
		fingerReleased = true;
	}

	/// <summary>
	/// The normal and bonus amounts are subtracted together. For example, with 100 remaining, a hit
	/// of 30 plus a bonus of 80 clamps the count to 0 and triggers the zero handling.
	/// </summary>
	public void HitEgg(int hit, int bonus_hit, Vector3 touch_pos, bool show_hit_fx = true)
	{
		remain_hit_count -= (hit + bonus_hit);
        
		if (show_hit_fx) {
			PlayDefaultFx (hit, touch_pos);
			if (bonus_hit > 0) {
				PlayBonusHitFx ();
			}
		}
        
		egg_anim_player.Shake ();

		RefreshRemainCountProgressBar ();
		egg_anim_player.RefreshEggLine (remain_hit_count, goal_count);
        
		// A zero count is written to GameDB before the callback runs, so the egg does not resume
		// from a stale count. This happens only when a callback is assigned.
		if (remain_hit_count <= 0 && OnZeroRamainCount != null) {
			GameDB.WriteRemainEggHitCount (stage.stage_id, 0);
            OnZeroRamainCount();

		}
	}

	void RefreshRemainCountProgressBar()
	{
		// The bar value is the remaining fraction, from 1 down to 0.
		remainCountBar.Value = 1f * remain_hit_count / goal_count;		
		remainCountText.text = KpExtendedInteger.ToCommaString(remain_hit_count);
	}

	public int GetRemainCount()
	{
		return remain_hit_count;
	}

	public void PlayDefaultFx(int hitPower, Vector3 touchPos)
	{
		KpMusicPlayer.Instance.PlaySound(hitSound);

		ParticleSystem pSys = GameResourceManager.NextHitFx ();
		pSys.gameObject.SetActive (true);
        touchPos.z = -500f;
        pSys.gameObject.transform.position = touchPos;
		pSys.Emit (10);

		StartCoroutine (Co_PlayTouchCountFx (touchPos));		
        StartCoroutine(Co_WaitAndReturnNormalFx(pSys));
	}

    /// <summary>
    /// The particle object is deactivated after one start lifetime so the same system can be handed
    /// out again.
    /// </summary>
    IEnumerator Co_WaitAndReturnNormalFx(ParticleSystem pSys)
    {
        yield return new WaitForSeconds(pSys.startLifetime);
        pSys.gameObject.SetActive(false);
        
    }

	IEnumerator Co_PlayTouchCountFx(Vector3 touchPos)
	{
		tk2dTextMesh tMesh = GameResourceManager.NextHitTmesh ();
        tMesh.gameObject.SetActive(true);
		// The floating number shows default_hit.
		tMesh.text = default_hit.ToString();

        touchPos.z = -500f;
        tMesh.gameObject.transform.position = touchPos;
		// The text rises 0.12 per 0.03 s for ten steps, about 1.2 units, then hides.
		for (float t = 0f; t < 0.3f; t += 0.03f) {
			tMesh.gameObject.transform.Translate (Vector3.up * 0.12f);
			yield return new WaitForSeconds (0.03f);
		}
		tMesh.gameObject.SetActive (false);
		currentShowingTouchCountFxList.Remove (tMesh);
	}	

	public void PlayBonusHitFx()
	{
		KpMusicPlayer.Instance.PlaySound (bonus_hit_sound);

		ParticleSystem pSys = GameResourceManager.NextBonusHitFx ();
        pSys.gameObject.SetActive (true);
		
		// The bonus effect appears at a random point with x in [-1.5, 1.5] and y in [1, 1.5]. z is
		// -600 so it sits in front of the normal hit effects at -500.
		float posX = Random.Range(-1.5f, 1.5f);
		float posY = Random.Range(1f, 1.5f);

		Vector3 pos = new Vector3 (posX, posY, -600f);
        pSys.gameObject.transform.position = pos;
		pSys.Play ();

		StartCoroutine (Co_ShowBonusHitFx (pos));
	}

	IEnumerator Co_ShowBonusHitFx(Vector3 pos)
	{
        tk2dTextMesh tMesh = GameResourceManager.NextHitTmesh();
        tMesh.gameObject.SetActive(true);
		// The label grows from 0.1 scale over 1 s while rising 0.05 per 0.03 s step.
		iTween.ScaleFrom (tMesh.gameObject, new Vector3 (0.1f, 0.1f, 1), 1f);
		tMesh.text = "bonus " + bonus_hit.ToString ();
		tMesh.gameObject.transform.position = pos;
		for (float t = 0f; t < 1f; t += 0.03f) {
			tMesh.gameObject.transform.Translate (Vector3.up * 0.05f);
			yield return new WaitForSeconds (0.03f);
		}
		tMesh.gameObject.SetActive (false);
	}
}
