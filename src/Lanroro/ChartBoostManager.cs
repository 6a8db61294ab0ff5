/*
 * Drives an ad plugin through static delegate slots that a platform plugin class fills, and relays
 * the plugin's callbacks to static events. Setup reads the plugin type name from the parsed
 * config, registers that plugin, hands it this object's name and the config, then starts a
 * session. Every public call after that invokes the matching slot, so none of them may run before
 * Setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lanroro {
  public class ChartBoostManager : Config<ChartBoostManager, Dictionary<string, string>> {
    static public new String prefabName = "ChartBoostManager";

    /// <summary>
    /// Each slot stays null until a plugin's Register adds to it, and invoking a slot that was
    /// never filled throws NullReferenceException.
    /// </summary>
    static public Action<String, Dictionary<string, string>> _SetupChartBoost;
    static public Action _ChartBoostCacheMoreGames;
    static public Action _ChartBoostCacheInterstitial;
    static public Func<Boolean> _ChartBoostHasCachedInterstitial;
    static public Action _ChartBoostShowInterstitial;
    static public Action _ChartBoostShowMoreGames;
    static public Func<Boolean> _ChartBoostHasCachedMoreGames;
    static public Action _ChartBoostStartSession;

    static public event Action onInterstitialDimissed;
    static public event Action onInterstitialClosed;
    static public event Action onMoreGamesDimissed;
    static public event Action onMoreGamesClosed;
    static public event Action onInterstitialCached;
    static public event Action onMoreGamesCached;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, so this only seeds the
    /// default config name.
    /// </summary>
    void Reset() {
      configName = "fad_1.0";
    }

    /// <summary>
    /// Returning false on null input or a failed parse lets the base loader fall through to its
    /// next config source; every value is converted to a string.
    /// </summary>
    override protected Boolean ParseContent(object obj) {
      if (obj == null) return false;
      try {
        content = SerializeUtils.DeserializeDictionary<string>(obj as IDictionary, SerializeUtils.JsonToObject<string>);
      } catch (Exception e) {
        Debug.LogError(e);
        return false;
      }
      return true;
    }

    static public ChartBoostManager Create() {
      return GameObject.Instantiate(Resources.Load(ChartBoostManager.prefabName, typeof(ChartBoostManager))) as ChartBoostManager;
    }

    override protected void Setup() {
      RegisterPlugin(content["plugin"]);

      // The target is the object's name, which the base class sets to the type name.
      _SetupChartBoost(name, content);

      StartSession();
    }

    public Boolean HasCachedInterstitial() {
      return _ChartBoostHasCachedInterstitial();
    }

    public void ShowInterstitial() {
      _ChartBoostShowInterstitial();
    }

    public void StartSession() {
      _ChartBoostStartSession();
    }

    public void CacheInterstitial() {
      _ChartBoostCacheInterstitial();
    }
    
    /// <summary>
    /// Shows the ad at once and returns true when one is ready; otherwise it asks for one to be
    /// cached for a later call and returns false.
    /// </summary>
    public Boolean ShowInterstitialImmediate() {
      if (HasCachedInterstitial()) {
        ShowInterstitial();
        return true;
      }

      CacheInterstitial();
      return false;
    }

    public Boolean HasCachedMoreGames() {
      return _ChartBoostHasCachedMoreGames();
    }
    
    public void ShowMoreGames() {
      _ChartBoostShowMoreGames();
    }
    
    public void CacheMoreGames() {
      _ChartBoostCacheMoreGames();
    }

    /// <summary>
    /// Each handler raises its event only when something has subscribed, because invoking a null
    /// event throws.
    /// </summary>
    void OnChartBoostInterstitialDimissed() {
      if (onInterstitialDimissed != null) {
        onInterstitialDimissed();
      }
    }

    void OnChartBoostInterstitialClosed() {
      if (onInterstitialClosed != null) {
        onInterstitialClosed();
      }
    }

    void OnChartBoostMoreGamesDimissed() {
      if (onMoreGamesDimissed != null) {
        onMoreGamesDimissed();
      }
    }

    void OnChartBoostMoreGamesClosed() {
      if (onMoreGamesClosed != null) {
        onMoreGamesClosed();
      }
    }
    void OnChartBoostInterstitialCached() {
      Debug.Log("OnChartBoostInterstitialCached");

      if (onInterstitialCached != null) {
        onInterstitialCached();
      }
    }
    void OnChartBoostMoreGamesCached() {
      if (onMoreGamesCached != null) {
        onMoreGamesCached();
      }
    }
    /// <summary>
    /// Unity passes false when the app resumes, so a new session starts each time the app comes
    /// back.
    /// </summary>
    void OnApplicationPause(bool pause) {
      if (!pause) {
        StartSession();
      }
    }
  }
}
