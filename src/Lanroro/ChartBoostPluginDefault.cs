/*
 * Binds the manager's slots to no-op methods so that calls succeed without a native plugin. Only
 * the more-games path does anything: it opens the developer page through ShareManager.
 */
using System;
using UnityEngine;

namespace Lanroro {
  public class ChartBoostPluginDefault {
    static public void Register() {
      ChartBoostManager._SetupChartBoost += SetupChartBoost;
      ChartBoostManager._ChartBoostCacheInterstitial += ChartBoostCacheInterstitial;
      ChartBoostManager._ChartBoostCacheMoreGames += ChartBoostCacheMoreGames;
      ChartBoostManager._ChartBoostHasCachedMoreGames += ChartBoostHasCachedMoreGames;
      ChartBoostManager._ChartBoostHasCachedInterstitial += ChartBoostHasCachedInterstitial;
      ChartBoostManager._ChartBoostShowInterstitial += ChartBoostShowInterstitial;
      ChartBoostManager._ChartBoostShowMoreGames += ChartBoostShowMoreGames;
      // An empty lambda fills this slot so that it is non-null when the manager invokes it.
      ChartBoostManager._ChartBoostStartSession += () => {};
    }

    /// <summary>
    /// Taking object still binds to the Dictionary-typed slot, because method group conversion
    /// accepts a wider parameter type.
    /// </summary>
    static public void SetupChartBoost(String target, object config) {
    }

    static public void ChartBoostCacheMoreGames() {}

    static public void ChartBoostCacheInterstitial() {}

    /// <summary>
    /// Always false, so ShowInterstitialImmediate only ever caches and returns false on this
    /// binding.
    /// </summary>
    static public Boolean ChartBoostHasCachedInterstitial() {
      return false;
    }

    static public void ChartBoostShowInterstitial() {
    }

    static public void ChartBoostShowMoreGames() {
      ShareManager.Instance.ShowDeveloperPage();
    }

    static public Boolean ChartBoostHasCachedMoreGames() {
      return true;
    }

  }
}
