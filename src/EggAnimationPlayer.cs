/*
 * Drives the egg's visuals. A looping coroutine, started in OnEnable, applies queued shake steps
 * every 0.05 seconds. Callers start the blink, ending-shake and break coroutines themselves. Awake
 * records where the body, line and two halves start, so InitForNewGame can put them back and
 * restore the whole-egg look. The clipped line sprite shows how much remains through
 * RefreshEggLine.
 */
using UnityEngine;
using System.Collections;

public class EggAnimationPlayer : MonoBehaviour 
{
	/// <summary>
	/// Sideways step in world units for one shake tick; the whole object moves by this amount left
	/// or right.
	/// </summary>
	private const float SHAKE_WID = 0.15f;
	private const float SHAKE_INTERVAL_SECOND = 0.05f;
	private const float SHAKE_ROTATION = 3f;
	/// <summary>
	/// A shake is two steps: the even step goes right and the odd step goes back left, so a full
	/// shake ends where it began.
	/// </summary>
	private const int INIT_SHAKE_COUNT = 2;

	public GameObject eggBody;
	public GameObject eggLeft;
	public GameObject eggRight;
	public GameObject eggBodyWhite;
	public tk2dClippedSprite eggLine;

	Vector3 eggBodyOriginPos;
	Vector3 eggLineOriginPos;
	Vector3 eggLeftOriginPos;
	Vector3 eggRightOriginPos;

	/// <summary>
	/// Pending shake steps; MyUpdate uses up one per tick.
	/// </summary>
	int shakeCount;
	int shakeDirection = 1;

	/// <summary>
	/// Positions are captured once, before any shake or break moves them, so InitForNewGame has a
	/// fixed baseline.
	/// </summary>
	void Awake()
	{
		eggBodyOriginPos = eggBody.transform.position;
		eggLineOriginPos = eggLine.transform.position;
		eggLeftOriginPos = eggLeft.transform.position;
		eggRightOriginPos = eggRight.transform.position;
	}

	void OnEnable()
	{
		StartCoroutine (MyUpdate ());
	}

	public void InitForNewGame()
	{
		eggBody.transform.position = eggBodyOriginPos;
		eggLine.transform.position = eggLineOriginPos;
		eggLeft.transform.position = eggLeftOriginPos;
		eggRight.transform.position = eggRightOriginPos;

		eggBody.gameObject.SetActive (true);
		eggLine.gameObject.SetActive (true);
		eggLeft.gameObject.SetActive (false);
		eggRight.gameObject.SetActive (false);		
		eggBodyWhite.gameObject.SetActive (false);

		// A 1/1 ratio puts the clip rect's y at 1.
		RefreshEggLine (1, 1);
		eggBody.transform.eulerAngles = new Vector3 (0f, 0f, 0f);
	}

	/// <summary>
	/// Each tick reads shakeCount: an even count moves right, an odd count moves left. Trace from
	/// 2: right, then left at 1, then it idles at 0. The loop stops when the object is deactivated,
	/// and OnEnable starts it again.
	/// </summary>
	IEnumerator MyUpdate ()
	{
		while (this.gameObject.activeSelf) {
			if (shakeCount > 0) {
				shakeDirection = (shakeCount % 2 == 0) ? 1 : -1;
				this.gameObject.transform.Translate (Vector3.right * SHAKE_WID * shakeDirection);
				eggBody.transform.Rotate (Vector3.back * SHAKE_ROTATION * shakeDirection);
				shakeCount--;
			}
			yield return new WaitForSeconds (SHAKE_INTERVAL_SECOND);
		} 
	}

	/// <summary>
	/// Starting from zero or an even count resets to a full pair. An odd count means the right step
	/// already happened, so only the left step is queued and the egg still returns to its origin.
	/// </summary>
	public void Shake()
	{
		if (shakeCount == 0 || shakeCount % 2 == 0) {
			shakeCount = INIT_SHAKE_COUNT;
		} else if (shakeCount % 2 == 1) {
			shakeCount = INIT_SHAKE_COUNT - 1;
		}
	}

	public IEnumerator EggBlinkAnimation(float animationTime)
	{
		eggBodyWhite.gameObject.SetActive (true);
        Renderer white = eggBodyWhite.GetComponent<Renderer>();
		bool show = true;
		// Visibility toggles every 0.3 s. With animationTime 1 the loop runs at t = 0, 0.3, 0.6
		// and 0.9: shown, hidden, shown, hidden.
		for (float t = 0f; t < animationTime; t += 0.3f) {
			white.enabled = show;
			show = !show;
			yield return new WaitForSeconds (0.3f);
		}
		// The renderer is turned back on before the object is deactivated, so the next blink
		// starts visible.
		white.enabled = true;
		eggBodyWhite.gameObject.SetActive (false);
	}

	public IEnumerator EndingShakeAnimation(float animationTime)
	{			
		int dir = 1;
		// dir flips before the first move, so the first step goes left, and steps alternate every
		// 0.05 s until animationTime has passed.
		for (float t = 0f; t < animationTime; t += SHAKE_INTERVAL_SECOND) {
			dir = (dir == 1) ? -1 : 1;
			this.gameObject.transform.Translate (Vector3.right * SHAKE_WID * dir);
			eggBody.transform.Rotate (Vector3.back * SHAKE_ROTATION * dir);
			yield return new WaitForSeconds (SHAKE_INTERVAL_SECOND);
		}
	}

	/// <summary>
	/// The halves keep sliding for 4 seconds, but the caller resumes after 2.
	/// </summary>
	public IEnumerator EndingBreakAnimation()
	{
		eggBody.SetActive (false);

		eggLeft.SetActive (true);
		eggRight.SetActive (true);

		StartCoroutine (MoveEggBreakPiece (eggLeft, -1, 4f));
		StartCoroutine (MoveEggBreakPiece (eggRight, 1, 4f));

		yield return new WaitForSeconds (2f);
	}

	/// <summary>
	/// Speed starts at 0.25 per 0.03 s. It falls by 0.02 while it is above 0.05, then by 0.01, and
	/// then holds at a floor of 0.01, so each piece eases out sideways in the direction dir.
	/// </summary>
	IEnumerator MoveEggBreakPiece(GameObject go, int dir, float time)
	{		
		float move = 0.25f;
		for (float t = 0f; t < time; t += 0.03f) {
			go.transform.Translate (Vector3.right * dir * move);
			if (move > 0.05f) {
				move -= 0.02f;
			}
			else if (move > 0.01f) {
				move -= 0.01f;
			}
			else {
				move = 0.01f;
			}
			yield return new WaitForSeconds (0.03f);
		}
	}

	/// <summary>
	/// The clip's y offset is the remaining fraction. For example, 300 of 1000 gives y = 0.3. The
	/// 1f forces float division.
	/// </summary>
	public void RefreshEggLine(int remainCount, int goalCount)
	{
		eggLine.ClipRect = new Rect (0, 1f * remainCount / goalCount, 1f, 1f);
	}

	public Bounds GetEggBounds()
	{
		return this.eggBody.GetComponent<Renderer> ().bounds;
	}
}
