using UnityEngine;
using System.Collections;

public class ScaleIn : MonoBehaviour {
	public float duration=0.2f;
	float elaspe;
	
	void OnEnable() {
		transform.localScale=Vector3.zero;
		StartCoroutine(AnimationIn());
	}
	
	IEnumerator AnimationIn() {
		elaspe = Time.smoothDeltaTime;
		while(elaspe<duration) {
			transform.localScale=Vector3.one*elaspe/duration;
			yield return null;
			elaspe+=Time.smoothDeltaTime;
		}
		// The loop stops short of full size, and never runs when duration is zero or less.
		transform.localScale = Vector3.one;
	}
}
