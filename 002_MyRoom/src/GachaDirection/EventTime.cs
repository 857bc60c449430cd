/*
 * Serializable pairs of a key and a number of seconds, edited on a prefab in the Inspector; the
 * array starts empty rather than null.
 */
using UnityEngine;

namespace GachaDirection {
  /// <summary>
  /// 演出のプレハブに付ける時間設定. 名前ごとの待ち時間(秒)を持つ.
  /// </summary>
  public class EventTime : MonoBehaviour {
    [System.Serializable]
    public class EventElement {
      /// <summary>キー</summary>
      public string name;
      /// <summary>時間(秒)</summary>
      public float time;
    }

    public EventElement[] eventElements = new EventElement[0];
  }
}
