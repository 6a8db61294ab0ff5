/*
 * Base for singleton config components. Awake starts Initialize, which counts itself in
 * Common.initializingConfigsCount, waits for ReadConfig, calls the subclass Setup and then sets
 * ready. ReadConfig prefers the persisted copy, then streaming assets, then bundled resources, and
 * subclasses override ParseContent to turn the loaded object into Y.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Random = UnityEngine.Random; 

namespace Lanroro {

  public abstract class Config<T, Y> : SingletonAuto<T> where T :MonoBehaviour where Y : class {
    public String configName;
    public Boolean readFromStreaming;
    public Boolean readFormPersist;
    public Boolean readFromRemote;
    [NonSerialized]
    public Boolean ready;
    [NonSerialized]
    public Y content;

    abstract protected void Setup();

    void Awake() {
      // The object takes its type name, for example ChartBoostManager, which ChartBoostManager
      // then passes to its plugin as the target.
      name = GetType().Name;
      StartCoroutine(Initialize());
    }
    IEnumerator Initialize() {
      Common.initializingConfigsCount++;
      name = GetType().Name;
      ready = false;
      yield return StartCoroutine(ReadConfig());
      Setup();
      ready = true;
      Common.initializingConfigsCount--;
      yield break;
    }
    /// <summary>
    /// The default is a direct cast, which throws InvalidCastException when the loaded object is
    /// not a Y.
    /// </summary>
    virtual protected Boolean ParseContent(object obj) {
      content = (Y)obj;
      return true;
    }

    IEnumerator ReadConfig() {
      ready = false;
      if (readFormPersist) {
        var obj = Common.LoadPersistConfig(configName);
        if (obj != null) {
          // A parsed persisted copy ends the read here, so the streaming, resource and remote
          // steps are all skipped.
          if (ParseContent(obj)) yield break;
        }
      }
      if (readFromStreaming) {
        yield return StartCoroutine(Common.GetStreamingAssetConfigString(configName, (obj) => {
          if (obj != null) {
            if (ParseContent(obj)) return;
          }
          // The fallback to resources runs inside the callback, so it happens only if the
          // streaming helper calls back.
          ReadResourceConfig();
        }));
      } else {
        ReadResourceConfig();
      }
    }

    void ReadResourceConfig() {
      var configObj = Common.LoadResourceConfig(configName);
      if (configObj != null) {
        ParseContent(configObj);
      }
      // Without content from this or an earlier load the app quits.
      if (content == null) {
        Debug.LogError("Can not read config: " + configName);
        Application.Quit();
      }
      // The download only refreshes the persisted copy; the content loaded here is kept for the
      // rest of this run.
      if (readFromRemote) {
        StartCoroutine(Common.LoadRemoteConfig(configName));
      }
    }

    protected void RegisterPlugin(String pluginName) {
      // Needs the namespace-qualified name, for example Lanroro.ChartBoostPluginAndroid, and calls
      // that type's public static Register with no arguments. Lookup failures are logged and the
      // call returns.
      var pluginType = Type.GetType(pluginName);
      if (pluginType == null) {
        Debug.LogError("Can not find plugin: " + pluginName);
        return;
      }
      var m = pluginType.GetMethod("Register");
      if (m == null) {
        Debug.LogError("Can not register plugin: " + pluginName);
        return;
      }

      m.Invoke(null, null);
    }

  }
}
