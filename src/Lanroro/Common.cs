/*
 * Holds process-wide config state and the encrypted file and config loading that the Config
 * components rely on. CommonConfig is converted to and from dictionaries, and Common is itself a
 * Config singleton whose content supplies the server and identifier for remote URLs. Resources,
 * persisted files and streaming assets are encrypted with AES under a key derived from the bytes
 * of the configs/file resource. Config lookup tries the persisted copy first, then bundled
 * resources with platform and channel suffixes; a remote fetch only refreshes the persisted copy
 * for a later load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using UnityEngine;
using System.IO;

namespace Lanroro {
  [Serializable]
  public class CommonConfig {
    public String server;
    public String identifier;
    public String flurry;
    public int version;
    static public object ToDict(object obj) {
      CommonConfig config = obj as CommonConfig;
      if (config == null) return null;
      Dictionary<string, object> dict = new Dictionary<string, object>();
      dict["server"] = config.server;
      dict["identifier"] = config.identifier;
      dict["flurry"] = config.flurry;
      dict["version"] = config.version;
      return dict;
    }

    /// <summary>
    /// Missing keys leave the strings null and version 0. Version goes through Convert.ToInt32, so
    /// a boxed long 3 or double 3.0 from JSON both become 3, while a non-string server value fails
    /// the cast and throws.
    /// </summary>
    static public object FromDict(object obj) {
      Dictionary<string, object> dict = obj as Dictionary<string, object>;
      if (dict == null) return null;
      CommonConfig config = new CommonConfig {
        server  = (String) dict.ValueOrDefault("server", null),
        identifier = (String) dict.ValueOrDefault("identifier", null),
        flurry = (String) dict.ValueOrDefault("flurry", null),
        version = Convert.ToInt32(dict.ValueOrDefault("version", 0))
      };
      return config;
    }
  }
  
  public class Common : Config<Common, CommonConfig> {
    /// <summary>
    /// Each Config's Initialize raises and lowers this count; the bootstrapper waits for it to
    /// return to zero before moving on.
    /// </summary>
    public static int initializingConfigsCount = 0;
    public static bool configsInitialized = false;
    static private byte[] _secret;
    static private String _channel = null;
    static public String countryCode = null;
    static public Boolean fetchingCountryCode = false;

    private static AndroidJavaObject _activity = null;
    /// <summary>
    /// The player's current activity is cached after the first read, so later calls skip the JNI
    /// lookup.
    /// </summary>
    static public AndroidJavaObject activity {
      get { 
        if (_activity == null) {
          AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
          _activity = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
        }

        return _activity; 
      }
    }

    /// <summary>
    /// Reads the content of the Common singleton, so it stays null until Common has finished
    /// parsing; GetRemoteConfigPath and LoadRemoteConfig depend on it.
    /// </summary>
    static public new CommonConfig config {
      get { return SingletonAuto<Common>.Instance.content; }
    }

    /// <summary>
    /// Loaded lazily from the raw, undecrypted bytes of the configs/file resource. That resource
    /// must exist, or the first read throws NullReferenceException. The setter replaces the key for
    /// every later encrypt and decrypt.
    /// </summary>
    static public byte[] secret {
      get {
        if (_secret == null) {
          _secret = (Resources.Load(GetResourceConfigPath("file"), typeof(TextAsset)) as TextAsset).bytes;
        }
        return _secret;
      }
      set {
        _secret = value;
      }
    }

    static public String channel {
      get {
        return _channel;
      }
      set {
        Debug.Log("Applying Channel: " + value);
        _channel = value;
      }
    }

   

    override protected void Setup() {
    }

    override protected Boolean ParseContent(object obj) {
      if (obj == null) return false;
      try {
        content = obj.DeserializeObject<CommonConfig>(CommonConfig.FromDict);
      } catch (Exception e) {
        Debug.LogError(e);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns null both when the resource is absent and when decryption fails.
    /// </summary>
    static public String GetResourceConfigString(String name) {
      TextAsset res = Resources.Load(GetResourceConfigPath(name), typeof(TextAsset)) as TextAsset;
      if (res == null) return null;
      return Common.Decrypt(res.bytes, Common.secret);
    }

    static public String GetStreamingAssetConfigPath(String name) {
      return Path.Combine(Application.streamingAssetsPath, name + ".bin");
    }

    /// <summary>
    /// Appends a platform suffix: the name ads becomes ads_android on Android and ads_ios on iOS.
    /// The editors use the bare name, so editor runs read the unsuffixed files.
    /// </summary>
    static public String GetPlatformConfigName(String name) {
      switch (Application.platform) {
      case RuntimePlatform.IPhonePlayer:
        return name + "_ios";
      case RuntimePlatform.Android:
        return name + "_android";
      case RuntimePlatform.OSXPlayer:
        return name + "_osx";
      case RuntimePlatform.WP8Player:
        return name + "_wp8";
      case RuntimePlatform.WindowsPlayer:
        return name + "_win";
      case RuntimePlatform.WindowsEditor:
      case RuntimePlatform.OSXEditor:
        return name;
      default:
        return name + "_other";
      }
    }

    /// <summary>
    /// The name may carry subfolders such as configs/, so the parent directory is created before
    /// the write.
    /// </summary>
    static public void SavePersistFile(String name, String text) {
      String path = Path.Combine(Application.persistentDataPath, name);
      if (!Directory.Exists(Path.GetDirectoryName(path))) {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
      }
      SerializeUtils.WriteAllBytes(path, Common.Encrypt(text, Common.secret));
    }
    

    static public void SavePersistFile(String name, byte[] bytes) {
      String path = Path.Combine(Application.persistentDataPath, name);
      if (!Directory.Exists(Path.GetDirectoryName(path))) {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
      }
      SerializeUtils.WriteAllBytes(path, Common.Encrypt(bytes, Common.secret));
    }

    static public void SavePersistConfig(String name, String text) {
      SavePersistFile(GetPersistConfigPath(name), text);
    }

    static public String GetPersistFile(String name) {
      String path = Path.Combine(Application.persistentDataPath, name);
      if (!File.Exists(path)) return null;
      byte[] bytesToDecrypt = SerializeUtils.ReadAllBytes(path);
      return Common.Decrypt(bytesToDecrypt, Common.secret);
    }

    static public byte[] GetPersistFileBytes(String name) {
      String path = Path.Combine(Application.persistentDataPath, name);
      if (!File.Exists(path)) return null;
      byte[] bytesToDecrypt = SerializeUtils.ReadAllBytes(path);
      return DecryptToBytes(bytesToDecrypt, Common.secret);
    }

    /// <summary>
    /// The resource must exist: a missing one makes Resources.Load return null, and reading .bytes
    /// then throws.
    /// </summary>
    static public byte[] GetResourceFileBytes(String path) {
      byte[] bytesToDecrypt = Resources.Load<TextAsset>(path).bytes;
      return DecryptToBytes(bytesToDecrypt, Common.secret);
    }

    static public T GetResourceFile<T>(String path) {
      return (T)EasySerializer.DeserializeObject(GetResourceFileBytes(path));
    }

    static public String GetPersistConfigString(String name) {
      return GetPersistFile(GetPersistConfigPath(name));
    }

    static public String GetResourceConfigPath(String name) {
      return "configs/" + name;
    }

    static public String GetPersistConfigPath(String name) {
      return Path.Combine("configs", name + ".bin");
    }

    static public String GetRemoteConfigPath(String name) {
      return Common.config.server + "/" + Common.config.identifier + "/" + name + ".json";
    }

    static public byte[] Encrypt(String toEncrypt, byte[] key) {
      return Encrypt(System.Text.Encoding.UTF8.GetBytes(toEncrypt), key);
    }

    /// <summary>
    /// The key is hashed with SHA-256, so a key of any length yields a 32-byte AES-256 key. No IV
    /// is used, and PKCS7 pads to whole 16-byte blocks, so 20 input bytes give 32 output bytes and
    /// 16 input bytes also give 32.
    /// </summary>
    static public byte[] Encrypt(byte[] toEncryptArray, byte[] key) {
      SHA256Managed sha = new SHA256Managed();
      byte[] kbytes = sha.ComputeHash(key);
      var keyParam = new KeyParameter(kbytes);
      BufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new AesEngine(), new Pkcs7Padding());
      cipher.Reset();
      cipher.Init(true, keyParam);
      return cipher.DoFinal(toEncryptArray);
    }

    static public byte[] Encrypt(String toEncrypt, String key) {
      return Encrypt(toEncrypt, System.Text.Encoding.UTF8.GetBytes(key));
    }

    /// <summary>
    /// Any failure, including a padding error from a wrong key, is logged and returned as null.
    /// </summary>
    static public byte[] DecryptToBytes(byte[] toDecryptArray, byte[] key) {
      try {
        SHA256Managed sha = new SHA256Managed();
        byte[] kbytes = sha.ComputeHash(key);
        var keyParam = new KeyParameter(kbytes);
        BufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new AesEngine(), new Pkcs7Padding());
        cipher.Reset();
        cipher.Init(false, keyParam);
        return cipher.DoFinal(toDecryptArray);
      } catch (Exception e) {
        print(e.Message);
        return null;
      }
    }

    static public String Decrypt(byte[] toDecryptArray, String key) {
      return Decrypt(toDecryptArray, System.Text.Encoding.UTF8.GetBytes(key));
    }

    static public String Decrypt(byte[] toDecryptArray, byte[] key) {
      try {
        var ret = DecryptToBytes(toDecryptArray, key);
        return ret == null ? null : System.Text.Encoding.UTF8.GetString(ret, 0, ret.Length);
      } catch (Exception e) {
        print(e.Message);
        return null;
      }
    }

    /// <summary>
    /// Tries the persisted copy, then bundled resources, each only if its flag is set. When both
    /// miss, it asks the app to quit and returns null, and the caller keeps running because Quit
    /// does not end the current call.
    /// </summary>
    static public object LoadConfig(String configName, Boolean shouldLoadFromPersist, Boolean shouldLoadFromResource) {
      if (shouldLoadFromPersist) {
        var config = LoadPersistConfig(configName);
        if (config != null) return config;
      }
      if (shouldLoadFromResource) {
        var config = LoadResourceConfig(configName);
        if (config != null) return config;
      }
      Application.Quit();
      return null;
    }

    /// <summary>
    /// Empty or missing text returns null so that the caller falls back to the next source.
    /// </summary>
    static public object LoadPersistConfig(String configName) {
      var text = Common.GetPersistConfigString(configName);
      if (!String.IsNullOrEmpty(text))
        return SerializeUtils.DeserializeObjectFromJson(text);
      return null;
    }

    /// <summary>
    /// Tries the most specific resource first: with name ads and channel c1 on Android, it reads
    /// configs/ads_android_c1, then configs/ads_android, then configs/ads. The channel step is
    /// skipped when no channel is set.
    /// </summary>
    static public object LoadResourceConfig(String configName) {
      if (!String.IsNullOrEmpty(Common.channel)) {
        var text = Common.GetResourceConfigString(GetPlatformConfigName(configName) + "_" + Common.channel);
        if (!String.IsNullOrEmpty(text))
          return SerializeUtils.DeserializeObjectFromJson(text);
      }
      {
        var text = Common.GetResourceConfigString(GetPlatformConfigName(configName));
        if (!String.IsNullOrEmpty(text))
          return SerializeUtils.DeserializeObjectFromJson(text);
      }
      {
        var text = Common.GetResourceConfigString(configName);
        if (!String.IsNullOrEmpty(text))
          return SerializeUtils.DeserializeObjectFromJson(text);
      }
      return null;
    }

    /// <summary>
    /// Waits for any running country lookup, then downloads candidate URLs from most to least
    /// specific. The first answer that is non-empty and has no error is saved as the persisted copy
    /// and is not parsed here. With channel c1, version 3 and country US on Android, seven names
    /// are tried: ads_android_c1_3, ads_android_c1_US, ads_android_c1, ads_android_US, ads_android,
    /// ads_US, ads.
    /// </summary>
    static public IEnumerator LoadRemoteConfig(String configName) {
      while (fetchingCountryCode) yield return null;
      var urls = new List<String>();
      if (!String.IsNullOrEmpty(Common.channel)) {
        urls.Add(GetRemoteConfigPath(GetPlatformConfigName(configName) + "_" + Common.channel + "_" + Common.config.version));
      }
      if (!String.IsNullOrEmpty(Common.countryCode) && !String.IsNullOrEmpty(Common.channel)) {
        urls.Add(GetRemoteConfigPath(GetPlatformConfigName(configName) + "_" + Common.channel + "_" + Common.countryCode));
      }
      if (!String.IsNullOrEmpty(Common.channel)) {
        urls.Add(GetRemoteConfigPath(GetPlatformConfigName(configName) + "_" + Common.channel));
      }
      if (!String.IsNullOrEmpty(Common.countryCode)) {
        urls.Add(GetRemoteConfigPath(GetPlatformConfigName(configName) + "_" + Common.countryCode));
      }
      urls.Add(GetRemoteConfigPath(GetPlatformConfigName(configName)));
      if (!String.IsNullOrEmpty(Common.countryCode)) {
        urls.Add(GetRemoteConfigPath(configName + "_" + Common.countryCode));
      }
      urls.Add(GetRemoteConfigPath(configName));

      foreach (var url in urls) {
        WWW www = new WWW(url);
        yield return www;
        if (String.IsNullOrEmpty(www.error) && !String.IsNullOrEmpty(www.text)) {
          Common.SavePersistConfig(configName, www.text);
          break;
        }
      }      
    }

    /// <summary>
    /// Asks the Java Utils helper for the asset bytes by name, and the whole routine finishes in
    /// one step. onDone gets null for an empty array and the decrypted text otherwise; when Java
    /// returns no array, onDone is not called at all.
    /// </summary>
    static public IEnumerator GetStreamingAssetConfigString(String configName, Action<String> onDone) {
      var filePath = GetStreamingAssetConfigPath(configName);
      AndroidJavaClass myClassInst = new AndroidJavaClass("com.lanroro.libs.Utils");
      var byteArray = myClassInst.CallStatic<AndroidJavaObject>("GetAssetFile", configName, activity);
      if (byteArray != null) {
        if (byteArray.GetRawObject() != IntPtr.Zero) {
          var encrypted = AndroidJNIHelper.ConvertFromJNIArray<byte[]>(byteArray.GetRawObject());
          if (encrypted == null || encrypted.Length == 0) {
            onDone(null);
          } else {
            onDone(Decrypt(encrypted, secret));
          }
        }
      }
      yield break;
    }

    /// <summary>
    /// A second caller only waits for the running lookup to finish and then exits, so one request
    /// is in flight at a time.
    /// </summary>
    static public IEnumerator GetCountryCode() {
      if (fetchingCountryCode) {
        while (fetchingCountryCode) {
          yield return null;
        }
        yield break;
      }

      fetchingCountryCode = true;
      var url = "http://www.geoplugin.net/json.gp";
      WWW www = new WWW(url);
      yield return www;
      // The flag is cleared before parsing, but no yield lies between, so waiting coroutines
      // resume only after countryCode is set.
      fetchingCountryCode = false;
      // Any failure here is swallowed, and countryCode keeps its previous value, which is null if
      // it was never set.
      try {
        if (www.error == null) {
          var dict = SerializeUtils.DeserializeDictionaryFromJson(www.text);
          countryCode = (String)dict["geoplugin_countryCode"];
        }
      } catch {
      }
    }
  }
}
