using UnityEngine;
using System.Collections;

/**
 * 이름으로 찾아서 재생하는 간단한 액션. <br />
 * "move_from" : from 위치에서 지금 서 있는 자리로 time 동안 이동한다. <br />
 * "color_to" : 스프라이트 색을 time 동안 color로 바꾼다. <br />
 * 끝나면 OnActionComplete 콜백에 자기 자신을 넘긴다.
 */
public class KpAction : MonoBehaviour {
	public const string MOVE_FROM = "move_from";
	public const string COLOR_TO = "color_to";

	public delegate void OnActionComplete(KpAction action);

	public string actionName = MOVE_FROM;
	public float time = 1f;
	/// <summary>
	/// move_from: the local position the object starts from.
	/// </summary>
	public Vector3 from;
	/// <summary>
	/// color_to: the color the sprite ends with.
	/// </summary>
	public Color color = Color.white;

	/// <summary>
	/// The action with that name on the object itself, or null.
	/// </summary>
	public static KpAction GetAnimation(GameObject go, string actionName) {
		if (go == null) {
			return null;
		}
		foreach (KpAction action in go.GetComponents<KpAction>()) {
			if (action.actionName == actionName) {
				return action;
			}
		}
		return null;
	}

	/// <summary>
	/// Plays over time seconds of game time, then calls back with this action (the callback may
	/// be null). A play started again restarts from the beginning.
	/// </summary>
	public void Play(OnActionComplete onComplete) {
		StopAllCoroutines();
		if (actionName == MOVE_FROM) {
			StartCoroutine(Co_MoveFrom(onComplete));
		}
		else if (actionName == COLOR_TO) {
			StartCoroutine(Co_ColorTo(onComplete));
		}
		else {
			KpLog.DEPRECATED_Error("[KpAction] Unknown action : " + actionName);
			if (onComplete != null) {
				onComplete(this);
			}
		}
	}

	IEnumerator Co_MoveFrom(OnActionComplete onComplete) {
		Vector3 to = transform.localPosition;
		transform.localPosition = from;
		float elapsed = 0f;
		while (elapsed < time) {
			yield return null;
			elapsed += Time.deltaTime;
			transform.localPosition = Vector3.Lerp(from, to, Mathf.Clamp01(elapsed / time));
		}
		transform.localPosition = to;
		if (onComplete != null) {
			onComplete(this);
		}
	}

	IEnumerator Co_ColorTo(OnActionComplete onComplete) {
		Color start = GetColor();
		float elapsed = 0f;
		while (elapsed < time) {
			yield return null;
			elapsed += Time.deltaTime;
			SetColor(Color.Lerp(start, color, Mathf.Clamp01(elapsed / time)));
		}
		SetColor(color);
		if (onComplete != null) {
			onComplete(this);
		}
	}

	private Color GetColor() {
		tk2dBaseSprite sprite = GetComponentInChildren<tk2dBaseSprite>();
		if (sprite != null) {
			return sprite.color;
		}
		SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		if (spriteRenderer != null) {
			return spriteRenderer.color;
		}
		return Color.white;
	}

	private void SetColor(Color c) {
		tk2dBaseSprite sprite = GetComponentInChildren<tk2dBaseSprite>();
		if (sprite != null) {
			sprite.color = c;
			return;
		}
		SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		if (spriteRenderer != null) {
			spriteRenderer.color = c;
		}
	}
}
