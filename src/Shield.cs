/*
 * A timed shield. TurnOn sets a 10-second timer and shows the sprite. Playing must be called each
 * frame to count it down. In the last 3 seconds the sprite pulses and then fades, and at zero it
 * turns off. bird.isShieldOn follows the on/off state.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
	public float duration;
	public tk2dSprite sprite;
	const float standardDuration = 10f;
	public Bird bird;

	public bool isOn;
	static Color sColor = new Color(1, 1, 1, .65f);
	
	void Start() {
		sprite.gameObject.SetActive(false);
	}

	public void Playing() {
		if (!isOn)
			return;
		duration -= Time.smoothDeltaTime;
		if (duration <= 0) {
			TurnOff();
		} else if (duration <= 3) {
			Warning();
		}
	}

	void Warning() {
		if (duration > 1) {
			// deltaA is how far the fraction left in the current second is from one half. At
			// duration 2.3: ceil gives 3, leaving 0.7, |0.5 - 0.7| = 0.2, and the alpha is 0.65 ×
			// 0.7.
			float deltaA = Mathf.Abs(.5f - (Mathf.Ceil(duration) - duration));
			sprite.color = new Color(1, 1, 1, sColor.a * (.5f + deltaA));
		} else {
			// In the last second the alpha falls linearly to zero.
			sprite.color = new Color(1, 1, 1, sColor.a * duration);
		}
	}
	
	public void TurnOn() {
		duration = standardDuration;
		sprite.color = sColor;
		isOn = true;
		sprite.gameObject.SetActive(true);
		bird.isShieldOn = true;
	}

	public void TurnOff() {
		duration = 0;
		isOn = false;
		sprite.gameObject.SetActive(false);
		bird.isShieldOn = false;
	}
}
