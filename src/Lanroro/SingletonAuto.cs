using UnityEngine;

namespace Lanroro {
  /// <summary>
  /// A Singleton that makes a GameObject holding T when the scene has none.
  /// </summary>
  public class SingletonAuto<T> : Singleton<T> where T : MonoBehaviour {
    static public new T Instance {
      get {
        if (Singleton<T>.Instance == null) {
          new GameObject(typeof(T).Name).AddComponent<T>();
        }
        return Singleton<T>.Instance;
      }
    }
  }
}
