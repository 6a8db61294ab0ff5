// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNIHelper). A Java
// class is the C# class of the same full name in Java.cs; a raw object is a handle into a table, past
// 32 bits as a reference is on a 64-bit device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class AndroidJavaObject {
    static List<object> handles = new List<object>();
    const long firstHandle = 0x100000000L;
    internal object target;

    internal AndroidJavaObject(object target) { this.target = target; }

    public IntPtr GetRawObject() {
      if (target == null) return IntPtr.Zero;
      if (!handles.Contains(target)) handles.Add(target);
      return new IntPtr(firstHandle + handles.IndexOf(target));
    }

    internal static object FromRaw(IntPtr raw) { return handles[(int)(raw.ToInt64() - firstHandle)]; }

    internal static T Wrap<T>(object value) {
      if (typeof(T) == typeof(AndroidJavaObject)) return value == null ? default(T) : (T)(object)new AndroidJavaObject(value);
      return (T)value;
    }
  }

  public class AndroidJavaClass : AndroidJavaObject {
    Type type;

    public AndroidJavaClass(string className) : base(null) {
      type = typeof(AndroidJavaClass).Assembly.GetType(className);
      // This stub throws a plain Exception, where Unity throws AndroidJavaException.
      if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
    }

    public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
    public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args)); }
    public T GetStatic<T>(string fieldName) { return Wrap<T>(type.GetField(fieldName).GetValue(null)); }

    object Invoke(string methodName, object[] args) {
      // Picks the first static method with this name and argument count, whatever the argument
      // types, while Unity matches the Java signature it builds from the arguments' types.
      var method = type.GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
      if (method == null) throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
      return method.Invoke(null, args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a).target : a).ToArray());
    }
  }

  public static class AndroidJNIHelper {
    public static T ConvertFromJNIArray<T>(IntPtr array) { return (T)AndroidJavaObject.FromRaw(array); }
  }
}
