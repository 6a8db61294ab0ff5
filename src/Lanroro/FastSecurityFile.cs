using System;
using UnityEngine;

namespace Lanroro {
  /// <summary>
  /// An object kept in a file under Application.persistentDataPath, encrypted with Common.secret. A
  /// missing or unreadable file gives a new T.
  /// </summary>
  public class FastSecurityFile<T> where T : class, new() {
    public String fileName;
    public T content;

    public FastSecurityFile(String fileName) {
      this.fileName = fileName;
      content = Load() ?? new T();
    }

    T Load() {
      try {
        var bytes = Common.GetPersistFileBytes(fileName);
        return bytes == null ? null : EasySerializer.DeserializeObject(bytes) as T;
      } catch (Exception e) {
        Debug.LogWarning("Can not read " + fileName + ": " + e.Message);
        return null;
      }
    }

    public void Save() {
      Common.SavePersistFile(fileName, EasySerializer.SerializeObject(content));
    }
  }
}
