using UnityEngine;
using System.Collections;

/// <summary>
/// Makes a background wave drift left and right by a random amount at a random speed, turning round
/// after each move.
/// </summary>
public class Stage2PadoMove : MonoBehaviour
{
	float move;
	// 이동 전 기존 위치
	int dir;
	int up_dir;
	float speed;

	float max_speed = 0.03f;
	float min_speed = 0.01f;
	float max_scale = 1.2f;
	float min_scale = 0.8f;

	float max_move = 0.7f;
	// 최대 이동량
	float min_move = 0.3f;
	// 최소 이동량
	float max_up = 0.1f;
	// 최대 상하 이동량
	float min_up = 0.05f;

	void Start ()
	{
		// Picks a random starting direction. The loop flips it before the first move.
		dir = Random.Range (0, 2) > 0 ? 1 : -1;
		// 방향 결정 
		up_dir = Random.Range (0, 2) > 0 ? 1 : -1;
		// 방향 결정
		// 최초 방향 설정
		StartCoroutine (_Play ());
	}
	
	IEnumerator _Play ()
	{
		while (true) {
			// Flipping direction each pass keeps the wave swaying around its start point instead
			// of drifting away.
			dir *= -1;
			// 방향만 반대 변경
			speed = Random.Range (min_speed, max_speed);
			// speed 설정
			
			Vector3 vec = (Vector3.right * dir) * speed;
			// 속도 설정
			move = Random.Range (min_move, max_move);
			// 이동량 설정
			// 이동할 x value 설정
			float x = this.gameObject.transform.position.x + (move * dir);
			// 이동할 곳까지 반복
			while ((dir == 1 && this.gameObject.transform.position.x < x) || 
				(dir == -1 && this.gameObject.transform.position.x > x)) {
				// Translate uses local space by default, so a rotated object moves along its own x
				// axis while the stop test reads world x.
				this.gameObject.transform.Translate (vec);
				yield return new WaitForSeconds (0.03f);
			}
		}
	}
	
	/// <summary>
	/// Never started by Start.
	/// </summary>
	IEnumerator _PlayUpDown ()
	{
		while (true) {
			up_dir *= -1;
			// 방향반대만 변경
			float up_speed = Random.Range (min_speed, max_speed);
			// speed 설정
			Vector3 vec = (Vector3.right * dir) * speed;
			// 속도 설정
			float up = Random.Range (min_up, max_up);
			// 상하 이동량이 target
			float y = this.gameObject.transform.position.y + (up * up_dir);
			while ((up_dir == 1 && this.gameObject.transform.position.y < y) || 
				(up_dir == -1 && this.gameObject.transform.position.y > y)) {
				this.gameObject.transform.Translate (vec);
				yield return new WaitForSeconds (0.05f);
			}
			
		}
	}
}
