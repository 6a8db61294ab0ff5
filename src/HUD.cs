/*
 * Shows and hides the game's panels and runs the timed parts as coroutines: the mask fades, the
 * pause before the game-over panel and the revive countdown. Profile numbers are read from
 * SaveData.Instance.data on each use, and purchases are passed to SaveData together with the
 * callback to run, such as opening the coin shop or the bird's paid revive. The revive countdown
 * lives in a field, so that HasteRevive can shorten a ShowReviveSelection that is already running.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// The screens (menu, playfield, revive selection, game over, coin shop), the black and white masks,
/// and the labels that show the profile.
/// </summary>
public class HUD : Singleton<HUD>
{
	public Bird bird;
	public GameObject initialPanel;
	public GameObject playfieldPanel;
	public GameObject readyTip;
	public GameObject itemPanel;
	public GameObject gameOverPanel;
	public tk2dTextMesh overScoreLabel;
	public tk2dTextMesh bestLabel;
	public GameObject revivePanel;
	public tk2dTextMesh revivePriceLabel;
	public tk2dTextMesh reviveTimeLabel;
	public GameObject coinShop;
	public tk2dSlicedSprite blackMask;
	public tk2dSlicedSprite whiteMask;
	public tk2dTextMesh coinLabel;
	public tk2dTextMesh phoneLabel;
	public ItemButton shieldItem;
	public ItemButton reviveItem;
	public tk2dSprite weixinReward;
	public float maskTime = 0.3f;
	public float reviveTime = 3f;
	public bool hasGetWeiXinShare;

	private float reviveCountdown;

	private UserData data
	{
		get{ return SaveData.Instance.data;}
	}

	public IEnumerator ShowInitial()
	{
		initialPanel.SetActive(true);
		playfieldPanel.SetActive(false);
		gameOverPanel.SetActive(false);
		revivePanel.SetActive(false);
		yield break;
	}

	public IEnumerator BlackMaskIn()
	{
		// Starts from the mask's current alpha, so a mask left clear (the scene sets the black one
		// to alpha 0) fades up to opaque over maskTime.
		yield return StartCoroutine(Fade(blackMask, 1f));
	}

	public IEnumerator BlackMaskOut()
	{
		yield return StartCoroutine(Fade(blackMask, 0f));
		blackMask.gameObject.SetActive(false);
	}

	public IEnumerator WhiteMaskShow()
	{
		// Begins fully opaque white, then fades to clear and is hidden, which makes a flash.
		whiteMask.color = Color.white;
		yield return StartCoroutine(Fade(whiteMask, 0f));
		whiteMask.gameObject.SetActive(false);
	}

	IEnumerator Fade(tk2dBaseSprite mask, float alpha)
	{
		mask.gameObject.SetActive(true);
		Color c = mask.color;
		// Only alpha changes, because the target keeps the mask's own red, green and blue; the
		// coroutine waits until the tween has run maskTime seconds.
		yield return StartCoroutine(HOTween.To(mask, maskTime, new TweenParms().Prop("color", new Color(c.r, c.g, c.b, alpha))).WaitForCompletion());
	}

	public void ShowPlayfield()
	{
		initialPanel.SetActive(false);
		gameOverPanel.SetActive(false);
		playfieldPanel.SetActive(true);
		readyTip.SetActive(true);
		itemPanel.SetActive(true);
		shieldItem.ShowBuyButton();
		reviveItem.ShowBuyButton();
	}

	public void PlayingGame()
	{
		readyTip.SetActive(false);
		shieldItem.HideBuyButton();
		reviveItem.HideBuyButton();
	}

	/// <summary>
	/// Only a score above the best is saved as the new best.
	/// </summary>
	public IEnumerator GameOver(int score)
	{
		yield return new WaitForSeconds(0.5f);
		Singleton<BirdSound>.Instance.SoundDie();
		itemPanel.SetActive(false);
		gameOverPanel.SetActive(true);
		overScoreLabel.text = string.Format("{0}", score);
		// A tie with the best does not save; bestLabel reads the record after any save, so it
		// shows the new score when one was set.
		if(score > data.bestRecord)
		{
			SaveData.Instance.NewRecordAndSave(score);
		}
		bestLabel.text = string.Format("{0}", data.bestRecord);
	}

	public void ShowPreDieField()
	{
		itemPanel.SetActive(false);
	}

	/// <summary>
	/// Shows the price of a paid revive until the player has paid or the countdown runs out.
	/// </summary>
	public IEnumerator ShowReviveSelection(int price)
	{
		revivePanel.SetActive(true);
		revivePriceLabel.text = string.Format("{0}", price);
		Singleton<Controller>.Instance.predie = true;
		// Ends when the countdown reaches zero or bird.moneyRevive turns true; HasteRevive cuts a
		// second off this same field while the loop runs.
		for(reviveCountdown = reviveTime; reviveCountdown > 0f && !bird.moneyRevive; reviveCountdown -= Time.smoothDeltaTime)
		{
			// Rounded up, so with reviveTime 3 the label reads 3 for the whole first second, e.g.
			// 2.4 left shows 3.
			reviveTimeLabel.text = string.Format("{0}", Mathf.CeilToInt(reviveCountdown));
			yield return null;
		}
		// predie is cleared on both ways out of the loop, paid or timed out.
		Singleton<Controller>.Instance.predie = false;
		revivePanel.SetActive(false);
	}

	public void HasteRevive()
	{
		reviveCountdown -= 1f;
	}

	public void ShowMoneyRevive()
	{
		itemPanel.SetActive(true);
	}

	public void OpenCoinShop()
	{
		coinShop.SetActive(true);
	}

	public void RefreshCoin()
	{
		coinLabel.text = string.Format("{0}", data.money);
	}

	public void RefreshShieldCount()
	{
		shieldItem.number = data.shieldNumber;
	}

	public void RefreshReviveCount()
	{
		reviveItem.number = data.reviveNumber;
	}

	public void RefreshItem()
	{
		shieldItem.Refresh();
		reviveItem.Refresh();
	}

	public void RefreshPhoneNumber(string phone)
	{
		phoneLabel.text = phone;
	}

	public bool ShouldWeiXinReward()
	{
		return !data.isWeiXinShare && !hasGetWeiXinShare;
	}

	public void BuyOneShield()
	{
		SaveData.Instance.BuyOneShield(OpenCoinShop);
	}

	public void BuyOneRevive()
	{
		SaveData.Instance.BuyOneRevive(OpenCoinShop);
	}

	public void BuyMoneyPackRevive()
	{
		SaveData.Instance.BuyMoneyPackRevive(bird.BuyMoneyAndRevive);
	}

	public void BuyMoneyPackLimit()
	{
		SaveData.Instance.BuyMoneyPackLimit(delegate() { coinShop.SetActive(false); });
	}
}
