using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanroro {
  /// <summary>
  /// Texts in the device's language from the "localization" resource: for each language, a map of
  /// texts to their translations.
  /// </summary>
  public class LocalizationManager {
    static private Dictionary<string, object> table;

    static public String Localize(String text) {
      if (table == null) {
        table = SerializeUtils.DeserializeDictionaryFromJson(Resources.Load<TextAsset>("localization").text);
      }
      var language = table.ValueOrDefault(Application.systemLanguage.ToString(), null) as Dictionary<string, object>;
      return language == null ? text : (String)language.ValueOrDefault(text, text);
    }
  }
}
