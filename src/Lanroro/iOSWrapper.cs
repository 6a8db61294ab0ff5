/*
 * Declares native functions that the iOS build links into the app itself, as DllImport of
 * "__Internal" means in Unity, for the ChartBoost ad SDK and App Store purchases.
 * StorePurchaseTransaction and StoreRestoreTransaction pass their GameObject's name as target, and
 * the store's answer comes back to that object as a message.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanroro {
  /// <summary>
  /// The iOS plugin: ChartBoost, and the App Store, which answers the object named target.
  /// </summary>
  public class iOSWrapper {
    [DllImport("__Internal")]
    static public extern void ChartBoost_Setup(String target, String appId, String signature);
    [DllImport("__Internal")]
    static public extern void ChartBoost_CacheInterstitial();
    [DllImport("__Internal")]
    static public extern void ChartBoost_CacheMoreGames();
    [DllImport("__Internal")]
    static public extern Boolean ChartBoost_HasCachedMoreGames();
    [DllImport("__Internal")]
    static public extern Boolean ChartBoost_HasCachedInterstitial();
    [DllImport("__Internal")]
    static public extern void ChartBoost_ShowInterstitial();
    [DllImport("__Internal")]
    static public extern void ChartBoost_ShowMoreGames();
    [DllImport("__Internal")]
    static public extern void ChartBoost_StartSession();
    [DllImport("__Internal")]
    static public extern void Store_Purchase(String target, String productId);
    [DllImport("__Internal")]
    static public extern void Store_Restore(String target);
  }
}
