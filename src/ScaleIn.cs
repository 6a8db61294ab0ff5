/*
 * Each time the object is enabled, a per-frame coroutine grows its scale linearly from zero to one
 * over duration seconds.
 */
using UnityEngine;
using System.Collections;

public class ScaleIn : MonoBehaviour {
	public float duration=0.2f;
	float elapsed;
	
	void OnEnable() {
		transform.localScale=Vector3.zero;
		StartCoroutine(AnimationIn());
	}
	
	IEnumerator AnimationIn() {
		elapsed = Time.smoothDeltaTime;
		while(elapsed<duration) {
			transform.localScale=Vector3.one*elapsed/duration;
			yield return null;
			elapsed+=Time.smoothDeltaTime;
		}
		// Set exactly to one because the loop exits before elapsed reaches duration.
		transform.localScale = Vector3.one;
	}
}
