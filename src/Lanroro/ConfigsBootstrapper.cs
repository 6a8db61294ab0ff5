/*
 * Runs the boot scene: any scene can call LoadConfigs to jump here and have its own index
 * remembered. Start then loads configs in stages before returning to that scene or moving on to
 * nextLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

namespace Lanroro {
  public class ConfigsBootstrapper : MonoBehaviour {
    static public int preLevel = -1;
    static public void LoadConfigs(int level) {
      if (Common.configsInitialized) return;
      Debug.Log("loading default scene");
      preLevel = Application.loadedLevel;
      Application.LoadLevel(level);
    }

    public GameObject configs;
    public GameObject common;
    public GameObject autoStarts;

    public int nextLevel = 1;

    IEnumerator Start() {
      String channel = null;

      yield return StartCoroutine(Common.GetStreamingAssetConfigString("_channel.bin", (obj) => channel = obj));

      // Set before any config object is activated, so resource and remote lookups see the channel
      // suffix.
      Common.channel = channel;

      StartCoroutine(Common.GetCountryCode());

      // Common's Awake runs inside SetActive and raises the counter, so the wait below cannot pass
      // early. The other configs start only after Common is ready, because remote paths read
      // Common.config.
      common.SetActive(true);

      while (Common.initializingConfigsCount != 0) yield return null;

      configs.SetActive(true);

      while (Common.initializingConfigsCount != 0) yield return null;

      Common.configsInitialized = true;

      autoStarts.SetActive(true);

      Debug.Log("time:" + Time.timeSinceLevelLoad);
      if (preLevel == -1) {
        Application.LoadLevel(nextLevel);
      } else {
        Application.LoadLevel(preLevel);
      }

      Debug.Log("time:" + Time.timeSinceLevelLoad);
        
      HOTween.Init(true, true, true);
      HOTween.EnableOverwriteManager(false);
    }
  }
}
