using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace Lanroro {
  /// <summary>
  /// An object as JSON bytes with its type and every instance field, private ones included, so that it
  /// comes back without running its property setters.
  /// </summary>
  public class EasySerializer {
    const BindingFlags fieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static public byte[] SerializeObject(object obj) {
      var fields = new Dictionary<String, object>();
      foreach (var field in obj.GetType().GetFields(fieldFlags)) {
        fields[field.Name] = field.GetValue(obj);
      }
      return JsonSerializer.SerializeToUtf8Bytes(new Dictionary<String, object> { { "type", obj.GetType().AssemblyQualifiedName }, { "fields", fields } });
    }

    static public object DeserializeObject(byte[] bytes) {
      var root = JsonDocument.Parse(bytes).RootElement;
      var type = Type.GetType(root.GetProperty("type").GetString(), true);
      var obj = Activator.CreateInstance(type);
      foreach (var value in root.GetProperty("fields").EnumerateObject()) {
        var field = type.GetField(value.Name, fieldFlags);
        if (field != null) field.SetValue(obj, value.Value.Deserialize(field.FieldType));
      }
      return obj;
    }
  }
}
