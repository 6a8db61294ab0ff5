// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNIHelper). A Java
// class is the C# class of the same full name in Java.cs; a raw object is a small handle into a table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class AndroidJavaObject {
    static List<object> handles = new List<object>();
    internal object target;

    internal AndroidJavaObject(object target) { this.target = target; }

    public IntPtr GetRawObject() {
      if (target == null) return IntPtr.Zero;
      if (!handles.Contains(target)) handles.Add(target);
      return new IntPtr(handles.IndexOf(target) + 1);
    }

    internal static object FromRaw(IntPtr raw) { return handles[raw.ToInt32() - 1]; }

    internal static T Wrap<T>(object value) {
      if (typeof(T) == typeof(AndroidJavaObject)) return value == null ? default(T) : (T)(object)new AndroidJavaObject(value);
      return (T)value;
    }
  }

  public class AndroidJavaClass : AndroidJavaObject {
    Type type;

    public AndroidJavaClass(string className) : base(null) {
      type = typeof(AndroidJavaClass).Assembly.GetType(className);
      if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
    }

    public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
    public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args)); }
    public T GetStatic<T>(string fieldName) { return Wrap<T>(type.GetField(fieldName).GetValue(null)); }

    object Invoke(string methodName, object[] args) {
      var method = type.GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
      if (method == null) throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
      return method.Invoke(null, args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a).target : a).ToArray());
    }
  }

  public static class AndroidJNIHelper {
    public static T ConvertFromJNIArray<T>(IntPtr array) { return (T)AndroidJavaObject.FromRaw(array); }
  }
}
