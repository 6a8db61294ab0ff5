/*
 * Binds every manager delegate slot to a JNI call into the Android-side plugin class. Register
 * must run before the manager uses the slots. Each bridge method then looks up the current Unity
 * activity and the plugin class afresh and calls one static Java method, passing the activity
 * where that Java method takes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanroro {
  public class ChartBoostPluginAndroid {
    /// <summary>
    /// Uses += so the slots are multicast: if another plugin's Register also ran, the void slots
    /// call both plugins and the Func slots return only the last subscriber's result.
    /// </summary>
    static public void Register() {
      ChartBoostManager._SetupChartBoost += SetupChartBoost;
      ChartBoostManager._ChartBoostCacheInterstitial += ChartBoostCacheInterstitial;
      ChartBoostManager._ChartBoostCacheMoreGames += ChartBoostCacheMoreGames;
      ChartBoostManager._ChartBoostHasCachedMoreGames += ChartBoostHasCachedMoreGames;
      ChartBoostManager._ChartBoostHasCachedInterstitial += ChartBoostHasCachedInterstitial;
      ChartBoostManager._ChartBoostShowInterstitial += ChartBoostShowInterstitial;
      ChartBoostManager._ChartBoostShowMoreGames += ChartBoostShowMoreGames;
      ChartBoostManager._ChartBoostStartSession += ChartBoostStartSession;
    }

    /// <summary>
    /// The config dictionary must hold app_id and cb_sign, because a missing key throws
    /// KeyNotFoundException before any Java call is made. The target string is handed to Java
    /// alongside them.
    /// </summary>
    static public void SetupChartBoost(string target, Dictionary<string, string> config) {
      Debug.Log("Setup ChartBoost");
      // currentActivity is the static field in Unity's player class that holds the running
      // activity; it is looked up on every call rather than cached.
      AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.ChartBoost");
      pluginClass.CallStatic("setup", jo, target, config["app_id"], config["cb_sign"]);
    }

    static public void ChartBoostCacheMoreGames() {
      AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.ChartBoost");
      pluginClass.CallStatic("cacheMoreGames", jo);
    }

    static public void ChartBoostCacheInterstitial() {
      AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.ChartBoost");
      pluginClass.CallStatic("cacheInterstitial", jo);
    }

    /// <summary>
    /// Returns the boolean the Java method gives back; this Java call takes no arguments.
    /// </summary>
    static public Boolean ChartBoostHasCachedInterstitial() {
      AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.ChartBoost");
      return pluginClass.CallStatic<Boolean>("hasCachedInterstitial");
    }

    static public void ChartBoostShowInterstitial() {
      AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.ChartBoost");
      pluginClass.CallStatic("showInterstitial", jo);
    }

    static public void ChartBoostShowMoreGames() {
      AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.ChartBoost");
      pluginClass.CallStatic("showMoreGames", jo);
    }

    static public void ChartBoostStartSession() {
      AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaClass pluginClass = new AndroidJavaClass("com.lanroro.libs.ChartBoost");
      pluginClass.CallStatic("startSession", jo);
    }

    /// <summary>
    /// No activity is needed here, so only the plugin class is resolved.
    /// </summary>
    static public Boolean ChartBoostHasCachedMoreGames() {
      AndroidJavaClass jc = new AndroidJavaClass("com.lanroro.libs.ChartBoost");
      return jc.CallStatic<Boolean>("hasCachedMoreGames");
    }

  }
}
