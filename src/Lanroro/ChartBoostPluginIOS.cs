/*
 * Binds the manager's slots directly to iOSWrapper methods. Only setup needs an adapter, which
 * pulls app_id and cb_sign out of the config dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lanroro {
  public class ChartBoostPluginIOS {
    static public void Register() {
      ChartBoostManager._SetupChartBoost += SetupChartBoost;
      ChartBoostManager._ChartBoostCacheInterstitial       += iOSWrapper.ChartBoost_CacheInterstitial;
      ChartBoostManager._ChartBoostCacheMoreGames          += iOSWrapper.ChartBoost_CacheMoreGames;

      ChartBoostManager._ChartBoostHasCachedMoreGames      += iOSWrapper.ChartBoost_HasCachedMoreGames;
      ChartBoostManager._ChartBoostHasCachedInterstitial   += iOSWrapper.ChartBoost_HasCachedInterstitial;

      ChartBoostManager._ChartBoostShowInterstitial        += iOSWrapper.ChartBoost_ShowInterstitial;
      ChartBoostManager._ChartBoostShowMoreGames           += iOSWrapper.ChartBoost_ShowMoreGames;
      ChartBoostManager._ChartBoostStartSession            += iOSWrapper.ChartBoost_StartSession;
    }

    /// <summary>
    /// A config missing either key throws KeyNotFoundException before the wrapper is reached. The
    /// target is passed through unchanged.
    /// </summary>
    static public void SetupChartBoost(string target, Dictionary<string, string> config) {
      iOSWrapper.ChartBoost_Setup(target, config["app_id"], config["cb_sign"]);
    }
  }
}
