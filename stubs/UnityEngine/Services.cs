// Stands in for the bridge to Java on Android (no Java runs: each object keeps its class, its arguments
// and the calls made on it) and for the sign-in and achievements service (no server is asked).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class AndroidJavaObject
{
  static readonly AndroidJavaObject activity = new("android.app.Activity");
  readonly string className;
  readonly object[] args;
  public readonly List<string> calls = new();

  public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }
  public void Call(string method, params object[] args) => calls.Add($"{method}({string.Join(", ", args)})");

  public T Call<T>(string method, params object[] args)
  {
    Call(method, args);
    return (T)(method == "getPackageName" ? Application.identifier : (object)this);
  }

  // A constant such as ACTION_SEND answers Android's value, android.intent.action.SEND.
  public T GetStatic<T>(string field)
  {
    int cut = field.IndexOf('_');
    return (T)(field == "currentActivity" ? activity : (object)$"android.intent.{field[..cut].ToLower()}.{field[(cut + 1)..]}");
  }

  public T CallStatic<T>(string method, params object[] args) => (T)(object)new AndroidJavaObject(className + "." + method, args);
  public override string ToString() => $"{className}({string.Join(", ", args)})" + (this == activity ? "" : string.Concat(calls.Select(c => "." + c)));
}

public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

// Signs in the machine's user; achievements reported are kept for the host to show.
public static class Social
{
  public static readonly LocalUser localUser = new();
  public static readonly List<string> reports = new();

  public static void ReportProgress(string id, double progress, Action<bool> callback)
  {
    reports.Add($"{id} {progress}");
    callback(true);
  }

  public class LocalUser
  {
    public bool authenticated { get; private set; }
    public string userName => Environment.UserName;
    public void Authenticate(Action<bool> callback) => callback(authenticated = true);
  }
}
