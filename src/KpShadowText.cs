using UnityEngine;

/**
 * 그림자가 진 tk2dTextMesh. <br />
 * 내부 요소로 shadowText를 갖는다.
 */
[RequireComponent(typeof(tk2dTextMesh))]
public class KpShadowText : MonoBehaviour {
	private tk2dTextMesh myText;
	public tk2dTextMesh shadowText;
	
	void Awake() {
		myText = GetComponent<tk2dTextMesh>();
	}
	
	public string text {
		get {
			return myText.text;
		}
		set {
			// Both meshes must always hold the same text, so set it through this property only.
			myText.text = value;
			shadowText.text = value;
		}
	}
}
