/*
 * Connects LocalStore purchases to an Android pay plugin. Awake starts the plugin and names the
 * GameObject. It also loads a JSON map from store ids to plugin ids, and subscribes to
 * LocalStore._pay and the pre-quit hook. Results come back through OnPaid and OnPaidFail as 0 or 1
 * on LocalStore.onPaid.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class Store_EGamePay : MonoBehaviour
{
	void OnPaid() {
		if (LocalStore.onPaid != null) {
			LocalStore.onPaid.Invoke(0);
		}
	}
	
	void OnPaidFail(string msg) {
		// The failure message is dropped; listeners get only the code 1.
		if (LocalStore.onPaid != null) {
			LocalStore.onPaid.Invoke(1);
		}
	}

	void OnExit() {
		Application.Quit();
	}

	/// <summary>
	/// Maps store ids to plugin ids. It is filled in Awake from the store_egamepay resource.
	/// </summary>
	Dictionary<string, object> converter;
	
	public static void Init() {
		// Each static wrapper gets the current activity from UnityPlayer and passes it to a static
		// method on the plugin class.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.EGamePay");
		pluginClass.CallStatic("init", jo);
	}
	
	public static void Quit() {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.EGamePay");
		pluginClass.CallStatic("exit", jo);
	}

	public static void Pay (string id) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.EGamePay");
		pluginClass.CallStatic("pay", jo, id);
	}

	public static void Moregame() {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// Calls the SDK class directly instead of the com.lanroro wrapper.
		AndroidJavaClass pluginClass = new AndroidJavaClass("cn.egame.terminal.paysdk.EgamePay");
		pluginClass.CallStatic("moreGame", jo);
	}

	void Awake() {
		Debug.Log("Store_EGamePay Started!");
		Init();
		name = "EGamePay";

		// The JSON values are cast to string when used, so the converter must hold string values.
		converter = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>("store_egamepay").text);
		LocalStore._pay += delegate(string id) {
			// An id that is not in converter throws KeyNotFoundException here, and no payment
			// starts.
			Debug.Log("buying: " + id + " " + (string)converter[id]);
			Pay((string)converter[id]);
		};

		// The pre-quit hook tells the plugin to exit before the game quits.
		Mgr_QuitGame.onPreQuit += delegate() {
			Quit();
		};
	}
}
