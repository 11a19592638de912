// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy,
// AndroidJNIHelper). There is no Java VM here, so calls answer as Unity's bridge does off an Android
// device: nothing is found, a call does nothing, and a value asked for is the type's default (null
// for objects and strings, false, 0).
using System;

namespace UnityEngine {
  public class AndroidJavaObject : IDisposable {
    readonly string className;

    public AndroidJavaObject(string className, params object[] args) { this.className = className; }

    public void Call(string methodName, params object[] args) {}
    public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;
    public void CallStatic(string methodName, params object[] args) {}
    public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => default;
    public FieldType Get<FieldType>(string fieldName) => default;
    public void Set<FieldType>(string fieldName, FieldType val) {}
    public FieldType GetStatic<FieldType>(string fieldName) => default;
    public void SetStatic<FieldType>(string fieldName, FieldType val) {}
    public IntPtr GetRawObject() => IntPtr.Zero;
    public IntPtr GetRawClass() => IntPtr.Zero;
    public void Dispose() {}

    public override string ToString() => $"{GetType().Name}({className})";
  }

  public class AndroidJavaClass : AndroidJavaObject {
    public AndroidJavaClass(string className) : base(className) {}
  }

  /// <summary>
  /// A C# object that Java would call through a Java interface. No Java side calls it here; Invoke
  /// runs a method of the proxy by name, as Unity does for a call from Java.
  /// </summary>
  public class AndroidJavaProxy {
    public readonly AndroidJavaClass javaInterface;

    public AndroidJavaProxy(string javaInterface) : this(new AndroidJavaClass(javaInterface)) {}
    public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }

    public virtual AndroidJavaObject Invoke(string methodName, object[] args) {
      var method = GetType().GetMethod(
        methodName,
        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance
      );
      if (method == null) throw new Exception($"No such proxy method: {GetType().Name}.{methodName}");
      return method.Invoke(this, args) as AndroidJavaObject;
    }

    public virtual AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) =>
      Invoke(methodName, (object[]) javaArgs);
  }

  public static class AndroidJNIHelper {
    public static bool debug { get; set; }
  }
}
