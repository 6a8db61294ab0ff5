// Stand-ins for the Java side of the APK that the scripts reach through the Android bridge: the player
// activity and its UnitySendMessage, and the wrappers of the ad, pay and share SDKs. The pay SDKs answer
// unpaid unless a test sets paid; ads are cached and closed, shares are done, pages are "opened".
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.unity3d.player {
  public class UnityPlayer {
    public static object currentActivity = new object();
    public static void UnitySendMessage(string obj, string method, string message) { Engine.UnitySendMessage(obj, method, message); }
  }
}

namespace cn.egame.terminal.paysdk {
  public class EgamePay {
    public static void moreGame(object activity) { Console.WriteLine("[EgamePay] more games page"); }
  }
}

namespace com.lanroro.libs {
  using com.unity3d.player;

  public class Utils {
    // The meta-data of the APK's manifest.
    static Dictionary<string, string> meta = new Dictionary<string, string> { { "com.snowfish.channel", "lanroro" } };

    public static byte[] GetAssetFile(string name, object activity) {
      var path = Path.Combine(Application.streamingAssetsPath, name);
      return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }

    public static string getMeta(object activity, string key) {
      string value;
      return meta.TryGetValue(key, out value) ? value : null;
    }
  }

  public class ChartBoost {
    static string target;
    static bool interstitial, moreGames;

    public static void setup(object activity, string target, string appId, string signature) {
      ChartBoost.target = target;
      Console.WriteLine("[ChartBoost] setup " + appId + " for " + target);
    }
    public static void startSession(object activity) { Console.WriteLine("[ChartBoost] session started"); }
    public static bool hasCachedInterstitial() { return interstitial; }
    public static bool hasCachedMoreGames() { return moreGames; }
    public static void cacheInterstitial(object activity) {
      interstitial = true;
      UnityPlayer.UnitySendMessage(target, "OnChartBoostInterstitialCached", "");
    }
    public static void cacheMoreGames(object activity) {
      moreGames = true;
      UnityPlayer.UnitySendMessage(target, "OnChartBoostMoreGamesCached", "");
    }
    public static void showInterstitial(object activity) {
      interstitial = false;
      Console.WriteLine("[ChartBoost] interstitial shown");
      UnityPlayer.UnitySendMessage(target, "OnChartBoostInterstitialClosed", "");
    }
    public static void showMoreGames(object activity) {
      moreGames = false;
      Console.WriteLine("[ChartBoost] more games shown");
      UnityPlayer.UnitySendMessage(target, "OnChartBoostMoreGamesClosed", "");
    }
  }

  public class EGamePay {
    public static bool paid;
    public static void init(object activity) { Console.WriteLine("[EGamePay] init"); }
    public static void pay(object activity, string code) {
      Console.WriteLine("[EGamePay] pay " + code);
      UnityPlayer.UnitySendMessage("EGamePay", paid ? "OnPaid" : "OnPaidFail", paid ? "" : "unpaid");
    }
    public static void exit(object activity) {
      Console.WriteLine("[EGamePay] exit confirmed");
      UnityPlayer.UnitySendMessage("EGamePay", "OnExit", "");
    }
  }

  public class SkyPay {
    public static bool paid;
    public static void init(object activity) { Console.WriteLine("[SkyPay] init"); }
    public static void startRealPay(object activity, string pointNum, string orderDesc, string productName, string payAppId, string merchantPasswd, string merchantId, string channelId, string channelName, string payPrice, string appName, string appVer, string payType, string gameType) {
      Console.WriteLine("[SkyPay] pay point " + pointNum + " (" + productName + ", " + payPrice + ") channel " + channelId);
      UnityPlayer.UnitySendMessage("SkyPay", paid ? "OnPaid" : "OnPaidFail", paid ? "" : "unpaid");
    }
    public static void cancelRealPay(object activity, string pointNum, string orderDesc, string productName, string payAppId, string merchantPasswd, string merchantId, string channelId, string channelName, string payPrice, string appName, string appVer, string payType, string gameType) {
      Console.WriteLine("[SkyPay] cancel point " + pointNum);
    }
    public static void quit(object activity) { Console.WriteLine("[SkyPay] quit"); }
  }

  public class WoPay {
    public static bool paid;
    public static void pay(object activity, string pointNum) {
      Console.WriteLine("[WoPay] pay point " + pointNum);
      UnityPlayer.UnitySendMessage("WoPay", paid ? "OnPaid" : "OnPaidFail", paid ? "" : "unpaid");
    }
    public static void pause(object activity) { }
    public static void resume(object activity) { }
  }

  public class Share {
    public static bool canShareWithWeixin(object activity) { return true; }
    public static void rateApp(object activity) { Console.WriteLine("[Share] store page opened"); }
    public static void showDeveloperPage(object activity) { Console.WriteLine("[Share] developer page opened"); }
    public static void shareImage(object activity, string target, string path, string message) {
      Console.WriteLine("[Share] " + Path.GetFileName(path) + ": " + message);
      UnityPlayer.UnitySendMessage(target, "OnShareDone", "system");
    }
    public static void shareWebpageWithWeixin(object activity, string target, string title, string description) {
      Console.WriteLine("[Share] weixin: " + title + " " + description);
      UnityPlayer.UnitySendMessage(target, "OnShareDone", "weixin");
    }
  }
}
