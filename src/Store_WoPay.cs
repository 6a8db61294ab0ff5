/*
 * Maps store ids to WoPay point numbers from the store_wopay JSON resource. When LocalStore._pay
 * fires, it starts a payment through the Android plugin. The plugin results reach OnPaid and
 * OnPaidFail, which pass them on to LocalStore.onPaid as 0 or 1. Pause and Resume are static
 * wrappers around the plugin's matching calls.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class Store_WoPay : MonoBehaviour
{
	public static void Pay (string pointNum) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.WoPay");
		pluginClass.CallStatic("pay", jo, pointNum);
	}
	
	public static void Pause() {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.WoPay");
		pluginClass.CallStatic("pause", jo);
	}
	
	public static void Resume() {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.WoPay");
		pluginClass.CallStatic("resume", jo);
	}

	void Awake() {
		Debug.Log("Store_WoPay Started!");
		name = "WoPay";
		
		//动态从store_wopay.txt配置文件读取信息
		Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>("store_wopay").text);

		LocalStore._pay += delegate(string id) {
			Debug.Log("Store_SkyPay: " + id);
			// The closure keeps the loaded dict. An unknown id throws, and a value that is not a
			// string fails the cast.
			string pointNum = (string)dict[id];
			Pay(pointNum);
		};
	}
	
	
	void OnPaid() {
		if (LocalStore.onPaid != null) {
			LocalStore.onPaid.Invoke(0);
		}
	}
	
	void OnPaidFail(string msg) {
		// Only the code 1 is passed on; the message is dropped.
		if (LocalStore.onPaid != null) {
			LocalStore.onPaid.Invoke(1);
		}
	}

	void OnApplicationPause(bool pause) {
	}
}
