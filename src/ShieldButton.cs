/*
 * The shield item button does nothing until startUse is set. Then it spends a stored shield, or
 * 100 coins as a fallback. Its price label shows when the stock is empty and use is enabled.
 */
using UnityEngine;

public class ShieldButton : ItemButton
{
	public GameObject ShortCutPrice;
	
	public Bird bird {
		get {
			return Singleton<Bird>.Instance;
		}
	}

	public override void UseItem() {
		// Taps are ignored until HideBuyButton has enabled use.
		if (!startUse)
			return;
		if (Singleton<SaveData>.Instance.ConsumeShield()) {
			bird.UseShield();
			if (number == 0) {
				ShortCutPrice.SetActive(true);
			}
		} else if (Singleton<SaveData>.Instance.ShortCutShield()) {
			bird.UseShield();
		}
	}

	public override void Refresh() {
		numText.gameObject.SetActive(number > 0);
		ShortCutPrice.SetActive((number == 0 && startUse));
	}

	public override void ShowBuyButton () {
		base.ShowBuyButton();

		// The price label stays hidden while the buy button shows. HideBuyButton and Refresh bring
		// it back.
		ShortCutPrice.SetActive(false);
	}

	public override void HideBuyButton() {
		if (buyButton.activeSelf) {
			StartCoroutine(Custom.FadeOutSprite(buyButton, 0.5f, false, false));
			StartCoroutine(Custom.FadeOutText(buyButton, 0.5f));
		}
		startUse = true;
		Refresh ();
	}
}
