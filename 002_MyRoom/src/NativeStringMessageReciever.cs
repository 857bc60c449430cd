/*
 * Creates uniquely named receiver objects that store a string message and forward it to an
 * optional callback.
 */
using System;
using UnityEngine;

public class NativeStringMessageReciever : MonoBehaviour {
  public string message;
  public bool recieved;
  public Action<string> action;

  /// <summary>
  /// Both Create overloads share this counter, so each name ends in a new number, e.g. a second
  /// call gives "NativeStringMessageReciever2".
  /// </summary>
  private static int IncrementalValue = 0;
  public static NativeStringMessageReciever Create() {
    return new GameObject(string.Format("NativeStringMessageReciever{0}", ++IncrementalValue))
      .AddComponent<NativeStringMessageReciever>();
  }

  public static NativeStringMessageReciever Create(string name) {
    return new GameObject(string.Format("{0}{1}", name, ++IncrementalValue))
      .AddComponent<NativeStringMessageReciever>();
  }

  /// <summary>
  /// Returns the name of the receiving method, so it can be passed along with the object name.
  /// </summary>
  public string methodName {
    get {
      return "recieveNativeMessage";
    }
  }

  public void recieveNativeMessage(string message) {
    this.message = message;
    // The flag is not cleared here and stays true after the first message.
    recieved = true;
    if (action != null) {
      action(message);
    }
  }
}
