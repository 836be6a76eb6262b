using UnityEngine;

/**
 * 게임 오브젝트의 크기를 구하는 함수 모음. <br />
 * 렌더러가 있으면 렌더러, 없으면 콜라이더, 그것도 없으면 자식 렌더러들을 합친 크기를 쓴다.
 */
public static class KpExtendedMethod {
	public static float GetAnyWidth(GameObject go) {
		return GetAnySize(go).x;
	}

	public static float GetAnyHeight(GameObject go) {
		return GetAnySize(go).y;
	}

	/// <summary>
	/// World size of the object; a text mesh has a renderer, so it is measured like a sprite.
	/// Zero when nothing can be measured.
	/// </summary>
	private static Vector3 GetAnySize(GameObject go) {
		if (go == null) {
			return Vector3.zero;
		}

		Renderer renderer = go.GetComponent<Renderer>();
		if (renderer != null) {
			return renderer.bounds.size;
		}

		Collider collider = go.GetComponent<Collider>();
		if (collider != null) {
			return collider.bounds.size;
		}

		// A holder with no renderer of its own: the box around its children.
		bool found = false;
		Bounds all = new Bounds(go.transform.position, Vector3.zero);
		foreach (Transform child in go.transform) {
			Renderer childRenderer = child.GetComponent<Renderer>();
			if (childRenderer == null) {
				continue;
			}
			if (found) {
				all.Encapsulate(childRenderer.bounds);
			}
			else {
				all = childRenderer.bounds;
				found = true;
			}
		}
		return found ? all.size : Vector3.zero;
	}
}
