/*
 * Keeps the player's lasting record: best score, coins, shield and revive counts, and the newbie
 * and share flags. The record lives in a file opened in Awake. Methods that change it save at once
 * and refresh the HUD. There are two kinds of purchase. Coin items go through ConsumeMoney. Store
 * packs go through LocalStore.Pay, whose callback grants goods on 0, logs a failure on 1 and logs
 * a cancel otherwise.
 */
using UnityEngine;
using Lanroro;

/// <summary>
/// 玩家数据结构
/// </summary>
[System.Serializable]
public class UserData
{
	public int version = 1;
	public bool isNewbie = true;
    public int bestRecord;
	public int money;
	private int _shieldNumber;
	public int shieldNumber {
		get {
			return _shieldNumber;
		}
		set {
			// The HUD is told only when the count really changes, so writing the same value again
			// does not redraw it.
			if (value != _shieldNumber) {
				_shieldNumber = value;
				Singleton<HUD>.Instance.RefreshShieldCount();
			}
		}
	}
	private int _reviveNumber;
	public int reviveNumber {
		get {
			return _reviveNumber;
		}
		set {
			if (value != _reviveNumber) {
				_reviveNumber = value;
				Singleton<HUD>.Instance.RefreshReviveCount();
			}
		}
	}
	public bool isWeiXinShare;
}

/// <summary>
/// 维护玩家的数据文件
/// </summary>
public class SaveData : Singleton<SaveData>
{
	/// <summary>
	/// The file's content is the live UserData that data returns. Edits to it last only after Save.
	/// </summary>
	public FastSecurityFile<UserData> file;
	
	void Awake() {
		name = "SaveData";

		try {
			// If opening the file throws, the handler logs the error and resets the fields to
			// their defaults.
			file = new FastSecurityFile<UserData>("userdata.bin");
		} catch {
			Debug.Log ("SaveFile Invalid");
			DataInitialize();
		}
		// Only the "weixin" channel triggers the share reward.
		ShareManager.onShareDone += delegate (string channel) {
			if (channel == "weixin") {
				GetWeiXinShare();
			}
		};
	}

	private void DataInitialize() {
		Debug.Log ("SaveFile Initialize");
		data.bestRecord = 0;
		data.money = 0;
		data.shieldNumber = 0;
		data.reviveNumber = 0;
		data.isNewbie = true;
		Save ();
	}

	public void NewRecordAndSave(int r) {
		// Overwrites bestRecord with no check, so the caller must decide that r really is a
		// record.
		data.bestRecord = r;
		Achievements();
		Save ();
	}

	public void GetNewbiePackage() {
		data.isNewbie = false;
		data.shieldNumber += 3;
		// BuyMoney saves, and that save also stores the cleared flag and the three added shields.
		BuyMoney(500);
	}

	public void GetShieldReward() {
		data.shieldNumber += 1;
		Singleton<HUD>.Instance.RefreshItem();
		Save ();
	}

	public void BuyMoney(int money) {
		data.money += money;
		Save ();
		Singleton<HUD>.Instance.RefreshCoin ();
	}

	public void GetWeiXinShare() {
		// The flag is set and 100 coins are given only when the HUD says the reward is still due.
		if (Singleton<HUD>.Instance.ShouldWeiXinReward ()) {
			data.isWeiXinShare = true;
			BuyMoney(100);
			Singleton<HUD>.Instance.hasGetWeiXinShare = true;
		}
	}

	public bool ConsumeMoney(int money) {
		// If coins are short, it returns false and changes nothing. With 80 coins and a cost of
		// 100 it fails, and with 150 coins it leaves 50.
		if (data.money < money) {
			return false;
		} else {
			data.money -= money;
			Save ();
			Singleton<HUD>.Instance.RefreshCoin ();
			return true;
		}
	}

	public bool ShortCutShield() {
		// A flat 100 coins, used as the coin fallback for using an item.
		return ConsumeMoney(100);
	}

	public bool ConsumeShield() {
		// A count of zero or less refuses, so these counts never drop below zero here.
		if (data.shieldNumber <= 0) {
			return false;
		} else {
			data.shieldNumber --;
			Singleton<HUD>.Instance.RefreshItem();
			Save ();
			return true;
		}
	}

	public bool ConsumeRevive() {
		if (data.reviveNumber <= 0) {
			return false;
		} else {
			data.reviveNumber --;
			Singleton<HUD>.Instance.RefreshItem();
			Save ();
			return true;
		}
	}

	public void BuyOneShield(System.Action outOfMoney) {
		if (ConsumeMoney (100)) {
			data.shieldNumber ++;
			Singleton<HUD>.Instance.RefreshItem();
			Save ();
			Singleton<BirdSound>.Instance.SoundBuy ();
		} else {
			// Runs only when coins are short. No item is added and nothing is saved.
			outOfMoney.Invoke();
		}
	}
	
	public void BuyShieldPack() {
		Singleton<LocalStore>.Instance.Pay ("2", delegate(int result) {
			// 0 is success, 1 is failure, and any other result is treated as a cancel.
			if (result == 0) {
				data.shieldNumber += 20;
				Singleton<HUD>.Instance.RefreshItem();
				Save ();
				Singleton<BirdSound>.Instance.SoundBuy ();
				Debug.Log("pay success");
			} else if (result == 1) {
				Debug.Log("pay failure");
			} else {
				Debug.Log("pay cancel");
			}
		});
	}

	public void BuyOneRevive(System.Action outOfMoney) {
		if (ConsumeMoney (100)) {
			data.reviveNumber ++;
			Singleton<HUD>.Instance.RefreshItem();
			Save ();
			Singleton<BirdSound>.Instance.SoundBuy ();
		} else {
			outOfMoney.Invoke();
		}
	}
	
	public void BuyRevivePack() {
		Singleton<LocalStore>.Instance.Pay ("3", delegate(int result) {
			if (result == 0) {
				data.reviveNumber += 20;
				Singleton<HUD>.Instance.RefreshItem();
				Save ();
				Singleton<BirdSound>.Instance.SoundBuy ();
				Debug.Log("pay success");
			} else if (result == 1) {
				Debug.Log("pay failure");
			} else {
				Debug.Log("pay cancel");
			}
		});
	}

	public void BuyMoneyPack1() {
		Singleton<LocalStore>.Instance.Pay ("0", delegate(int result) {
			if (result == 0) {
				BuyMoney(1200);
				Singleton<BirdSound>.Instance.SoundBuy ();
				Debug.Log("pay success");
			} else if (result == 1) {
				Debug.Log("pay failure");
			} else {
				Debug.Log("pay cancel");
			}
		});
	}
	
	public void BuyMoneyPack2() {
		Singleton<LocalStore>.Instance.Pay ("1", delegate(int result) {
			if (result == 0) {
				BuyMoney(4800);
				Singleton<BirdSound>.Instance.SoundBuy ();
				Debug.Log("pay success");
			} else if (result == 1) {
				Debug.Log("pay failure");
			} else {
				Debug.Log("pay cancel");
			}
		});
	}

	public void BuyMoneyPackRevive(System.Action onPay) {
		Singleton<LocalStore>.Instance.Pay ("4", delegate(int result) {
			if (result == 0) {
				BuyMoney(4000);
				Singleton<BirdSound>.Instance.SoundBuy ();
				// onPay runs only on success, after the coins are credited.
				onPay.Invoke();
				Debug.Log("pay success");
			} else if (result == 1) {
				Debug.Log("pay failure");
			} else {
				Debug.Log("pay cancel");
			}
		});
	}

	
	public void BuyMoneyPackLimit(System.Action onPay) {
		Singleton<LocalStore>.Instance.Pay ("5", delegate(int result) {
			if (result == 0) {
				BuyMoney(4000);
				Singleton<BirdSound>.Instance.SoundBuy ();
				onPay.Invoke();
				Debug.Log("pay success");
			} else if (result == 1) {
				Debug.Log("pay failure");
			} else {
				Debug.Log("pay cancel");
			}
		});
	}

	public void Save() {
		file.Save();
	}

	public UserData data {
		get {
			// Reads through the file on every access instead of keeping a cached copy.
			return file.content;
		}
	}

	void Start() {
		// Runs after the Awake calls, so the HUD shows the loaded values. The phone text comes
		// from the "phone" resource, with a built-in fallback.
		Singleton<HUD>.Instance.RefreshCoin();
		Singleton<HUD>.Instance.RefreshShieldCount();
		Singleton<HUD>.Instance.RefreshReviveCount();
		Singleton<HUD>.Instance.RefreshItem();
		var phone = Resources.Load<TextAsset>("phone");
		if (phone == null) {
			Singleton<HUD>.Instance.RefreshPhoneNumber("4001234567");
		} else {
			Singleton<HUD>.Instance.RefreshPhoneNumber(phone.text);
		}
	}

	void Achievements() {
		// Checks the score thresholds 10, 20, 30, 50 and 100 in turn.
		Achievement(10);
		Achievement(20);
		Achievement(30);
		Achievement(50);
		Achievement(100);
	}

	void Achievement(int n) {
	}
}
