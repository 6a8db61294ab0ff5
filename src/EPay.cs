/*
 * Bridges Unity to a native Android library through P/Invoke, passing the current activity's raw
 * Java object. Replies come back by the GameObject name and method name handed to the native side,
 * such as OnInited, OnPaid and OnQuit. Start must run before any static method, since those use
 * activity and, for Pay and Quit, instance. Pay keeps a single pending callback, so a second Pay
 * before its reply replaces the first callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MiniJSON;

public class EPay : MonoBehaviour
{
	[DllImport("sfunityoffline")]
	private static extern void onInit(System.IntPtr context);
	[DllImport("sfunityoffline")]
	private static extern void onInit_listener(System.IntPtr context, string gameObject, string listener);
	[DllImport("sfunityoffline")]
	private static extern int isMusicEnabled(System.IntPtr context);
	[DllImport("sfunityoffline")]
	private static extern void pay(System.IntPtr context, string id, string gameObject, string runtimeScriptMethod);
	[DllImport("sfunityoffline")]
	private static extern void viewMoreGames(System.IntPtr context);
	[DllImport("sfunityoffline")]
	private static extern void onExitWithUI(System.IntPtr context, string gameObject, string runtimeScriptMethod);
	[DllImport("sfunityoffline")]
	private static extern void extend(System.IntPtr context, string data, string gameObject, string listener);
	
	private static Action<int> onPayAction;
	private static AndroidJavaObject activity;
	/// <summary>
	/// Set in Awake so the static Pay and Quit can pass this object's name for the native reply.
	/// </summary>
	private static EPay instance;
	
	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		activity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		
		onInit_listener(activity.GetRawObject(), name, "OnInited");
	}
	
	private void OnInited()
	{
		Debug.Log("OnInited");
	}
	
	public static bool IsMusicEnable()
	{
		return isMusicEnabled(activity.GetRawObject()) == 1;
	}
	
	public static void Pay(string id, Action<int> onPay)
	{
		onPayAction = onPay;
		pay(activity.GetRawObject(), id, instance.name, "OnPaid");
	}
	
	private void OnPaid(string result)
	{
		Debug.Log("OnPaid: " + result);
		
		// The reply must be a JSON object whose "result" is a string holding an integer. That
		// integer is passed to the stored callback, and a missing key or non-numeric value throws.
		Dictionary<string, object> o = (Dictionary<string, object>)Json.Deserialize(result);
		if(onPayAction != null)
		{
			onPayAction(int.Parse((string)o["result"]));
		}
	}
	
	public static void MoreGames()
	{
		viewMoreGames(activity.GetRawObject());
	}
	
	public static void Quit()
	{
		onExitWithUI(activity.GetRawObject(), instance.name, "OnQuit");
	}
	
	/// <summary>
	/// Quits the app when the native exit UI calls back.
	/// </summary>
	private void OnQuit()
	{
		Application.Quit();
	}
}
