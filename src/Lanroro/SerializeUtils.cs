using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;

/// <summary>
/// Outside the Lanroro namespace, so that scripts without a using of it (Store_SkyPay) get its
/// extension methods.
/// </summary>
static public class SerializeUtils {
  static public object DeserializeObjectFromJson(String json) {
    return Json.Deserialize(json);
  }

  static public Dictionary<string, object> DeserializeDictionaryFromJson(String json) {
    return Json.Deserialize(json) as Dictionary<string, object>;
  }

  /// <summary>
  /// Every value goes through the converter, which throws on a value it can't take.
  /// </summary>
  static public Dictionary<string, T> DeserializeDictionary<T>(IDictionary dict, Func<object, object> converter) {
    var result = new Dictionary<string, T>();
    foreach (DictionaryEntry entry in dict) {
      result[(String)entry.Key] = (T)converter(entry.Value);
    }
    return result;
  }

  static public object JsonToObject<T>(object obj) {
    return (T)obj;
  }

  static public T DeserializeObject<T>(this object obj, Func<object, object> converter) {
    return (T)converter(obj);
  }

  static public object ValueOrDefault(this Dictionary<string, object> dict, String key, object fallback) {
    object value;
    return dict.TryGetValue(key, out value) ? value : fallback;
  }

  static public void WriteAllBytes(String path, byte[] bytes) {
    File.WriteAllBytes(path, bytes);
  }

  static public byte[] ReadAllBytes(String path) {
    return File.ReadAllBytes(path);
  }
}
