/*
 * Loads SkyPay settings from the store_skypay JSON resource into a SkyPaySetting. It holds fields
 * shared by the merchant and one SkyPayItem per store id. It hooks LocalStore._pay and _cancelPay
 * so that each combines item fields with setting fields and calls the Android plugin. Results go
 * back to LocalStore.onPaid as 0 or 1, and the plugin is told to quit when the application quits.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Sky Pay Item类
/// </summary>
public class SkyPayItem
{
	public string id;
	public string pointNum;
	public string orderDesc;
	public string productName;
	public string payPrice;
	public string payType;
}

/// <summary>
/// Sky Pay 设置类
/// </summary>
public class SkyPaySetting
{
	public string payAppId;
	public string merchantPasswd;
	public string merchantId;
	public string channelId;
	public string channelName;
	public string appName;
	public string appVer;
	public string gameType;

	/// <summary>
	/// Keyed by the same ids that LocalStore passes to _pay.
	/// </summary>
	public Dictionary<string, SkyPayItem> payItems;
}

public class Store_SkyPay : MonoBehaviour
{
	SkyPaySetting setting;

	public static void Init() {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.SkyPay");
		pluginClass.CallStatic("init", jo);
	}
	
	public static void Quit() {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.SkyPay");
		pluginClass.CallStatic("quit", jo);
	}

	/// <summary>
	/// The thirteen strings are passed in order to startRealPay, so that order must match the
	/// plugin's parameters.
	/// </summary>
	public static void Pay (string pointNum, string orderDesc, string productName, string payAppId, string merchantPasswd, string merchantId, string channelId, string channelName, string payPrice, string appName, string appVer, string payType, string gameType) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.SkyPay");
		pluginClass.CallStatic("startRealPay", jo, pointNum, orderDesc, productName, payAppId, merchantPasswd, merchantId, channelId, channelName, payPrice, appName, appVer, payType, gameType);
	}

	public static void CancelPay (string pointNum, string orderDesc, string productName, string payAppId, string merchantPasswd, string merchantId, string channelId, string channelName, string payPrice, string appName, string appVer, string payType, string gameType) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.SkyPay");
		pluginClass.CallStatic("cancelRealPay", jo, pointNum, orderDesc, productName, payAppId, merchantPasswd, merchantId, channelId, channelName, payPrice, appName, appVer, payType, gameType);
	}

	public static string GetMeta(string key) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.Utils");
		// Returns the string the plugin's getMeta gives for the key, read through the current
		// activity.
		return pluginClass.CallStatic<string>("getMeta", jo, key);
	}

	void Awake() {
		Debug.Log("Store_SkyPay Started!");
		// The plugin starts before the config is read.
		Init();
		name = "SkyPay";

		//动态从store_skypay.txt配置文件读取信息
		Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>("store_skypay").text);
		setting = new SkyPaySetting() {
			payAppId = (string)dict.ValueOrDefault("payAppId", string.Empty),
			merchantPasswd = (string)dict.ValueOrDefault("merchantPasswd", string.Empty),
			merchantId = (string)dict.ValueOrDefault("merchantId", string.Empty),
			channelId = (string)dict.ValueOrDefault("channelId", string.Empty),
			channelName = (string)dict.ValueOrDefault("channelName", "SDK"),
			appName = (string)dict.ValueOrDefault("appName", string.Empty),
			appVer = (string)dict.ValueOrDefault("appVer", string.Empty),
			gameType = (string)dict.ValueOrDefault("gameType", string.Empty),
			payItems = new Dictionary<string, SkyPayItem>(),
		};
		// The value from GetMeta replaces any channelId from the config file.
		setting.channelId = GetMeta("com.snowfish.channel");
		// Indexed with no default, so a config without payItems throws here and no pay handlers
		// get registered.
		Dictionary<string, object> items = (Dictionary<string, object>) dict["payItems"];
		foreach (string key in items.Keys) {
			Dictionary<string, object> item = (Dictionary<string, object>)items[key];
			var payItem = new SkyPayItem() {
				id = (string)item.ValueOrDefault("id", string.Empty),
				pointNum = (string)item.ValueOrDefault("pointNum", string.Empty),
				orderDesc = (string)item.ValueOrDefault("orderDesc", string.Empty),
				productName = (string)item.ValueOrDefault("productName", string.Empty),
				payPrice = (string)item.ValueOrDefault("payPrice", string.Empty),
				payType = (string)item.ValueOrDefault("payType", string.Empty),
			};
			// Stored under the JSON key, not under the item's own id field.
			setting.payItems[key] = payItem;
		}
		
		LocalStore._pay += delegate(string id) {
			Debug.Log("Store_SkyPay: " + id);
			// An unknown id throws KeyNotFoundException before the plugin is called.
			var item = setting.payItems[id];
			Pay(item.pointNum, item.orderDesc, item.productName,
			    setting.payAppId, setting.merchantPasswd, setting.merchantId, setting.channelId, setting.channelName,
			    item.payPrice,setting.appName, setting.appVer, item.payType,setting.gameType);
		};
		LocalStore._cancelPay += delegate(string id) {
			var item = setting.payItems[id];
			Pay(item.pointNum, item.orderDesc, item.productName,
			    setting.payAppId, setting.merchantPasswd, setting.merchantId, setting.channelId, setting.channelName,
			    item.payPrice,setting.appName, setting.appVer, item.payType,setting.gameType);
		};
	}


	void OnPaid() {
		if (LocalStore.onPaid != null) {
			LocalStore.onPaid.Invoke(0);
		}
	}
	
	/// <summary>
	/// The failure message is dropped; only code 1 is forwarded.
	/// </summary>
	void OnPaidFail(string msg) {
		if (LocalStore.onPaid != null) {
			LocalStore.onPaid.Invoke(1);
		}
	}

	void OnApplicationQuit() {
		// Tells the plugin to quit when the application closes.
		Quit();
	}

	void PayItem (string id) {
		Debug.Log("Store_SkyPay: " + id);
		// Builds the same combined call as the _pay handler registered in Awake.
		var item = setting.payItems[id];
		Pay(item.pointNum, item.orderDesc, item.productName,
		    setting.payAppId, setting.merchantPasswd, setting.merchantId, setting.channelId, setting.channelName,
		    item.payPrice,setting.appName, setting.appVer, item.payType,setting.gameType);
	}

	void CancelPayItem (string id) {
		var item = setting.payItems[id];
		Pay(item.pointNum, item.orderDesc, item.productName,
		    setting.payAppId, setting.merchantPasswd, setting.merchantId, setting.channelId, setting.channelName,
		    item.payPrice,setting.appName, setting.appVer, item.payType,setting.gameType);
	}
}
