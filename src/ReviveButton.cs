/*
 * Revives the bird. A stored revive is spent first, and coins are the fallback. When stock runs
 * out, the count text gives way to a price label.
 */
using UnityEngine;
using System.Collections;

public class ReviveButton : ItemButton
{
	public GameObject ShortCutPrice;

	public tk2dAnimatedSprite callService;

	public Bird bird {
		get {
			return Singleton<Bird>.Instance; 
		}
	}
	
	/// <summary>
	/// There is no startUse gate, unlike ShieldButton. The coin path reuses ShortCutShield, so a
	/// revive also costs 100 coins.
	/// </summary>
	public override void UseItem() {
		if (Singleton<SaveData>.Instance.ConsumeRevive()) {
			bird.Revive();
			// Once the last stored revive is spent, the coin price takes the place of the count.
			if (number == 0) {
				numText.gameObject.SetActive(false);
				ShortCutPrice.SetActive(true);
			}
		} else if (Singleton<SaveData>.Instance.ShortCutShield()) {
			bird.Revive();
		} else {
			Debug.Log ("Money not anough");
		}
	}
	
	public override void Refresh() {
		numText.gameObject.SetActive(number > 0);
		// The price label shows only after HideBuyButton has set startUse.
		ShortCutPrice.SetActive((number == 0 && startUse));
	}
	
	public override void HideBuyButton() {
		if (buyButton.activeSelf) {
			StartCoroutine(Custom.FadeOutSprite(buyButton, 0.5f, false, false));
			StartCoroutine(Custom.FadeOutText(buyButton, 0.5f));
		}
		// startUse is set before Refresh so that Refresh can already show the price label.
		startUse = true;
		Refresh ();
	}
	
	
	/// <summary>
	/// Plays the service animation once, and a coroutine hides it after 0.66 × 6 = 3.96 seconds.
	/// </summary>
	public void CallService() {
		callService.gameObject.SetActive(true);
		callService.Play ("default");
		StartCoroutine (CallServiceTimer());
	}
	
	IEnumerator CallServiceTimer() {
		yield return new WaitForSeconds(0.66f * 6);
		callService.gameObject.SetActive(false);
	}
}
