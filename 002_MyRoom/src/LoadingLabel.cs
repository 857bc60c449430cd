/*
 * Shows a blinking loading label at the bottom left of the screen once the game system exists.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LoadingLabel : MonoBehaviour {
  private UILabel label;

  public static LoadingLabel Create() {
    // The prefab is instantiated without a parent and the label stays hidden until Start has moved
    // it under the UI anchor.
    var inst = NGUITools.AddChild(null, Resources.Load("ScreenCover/Prefab/LoadingLabel")
      as GameObject);
    var label = inst.GetComponent<UILabel>();
    label.enabled = false;
    inst.transform.localPosition = new Vector3(25f, 25f, 0f);
    var ll = label.gameObject.AddComponent<LoadingLabel>();
    ll.Init(label);
    inst.transform.localScale = new Vector3(30f, 30f, 1f);
    return ll;
  }

  public void Init(UILabel in_label) {
    label = in_label;
    label.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_LOBBY);
    label.pivot = UIWidget.Pivot.BottomLeft;
    label.effectStyle = UILabel.Effect.Shadow;
    label.effectColor = Color.black;
  }

  private IEnumerator Start() {
    yield return new WaitWhile(() => { return !GameSystem.inst; });
    // Passing false keeps the local position and scale set in Create, relative to the anchor.
    transform.SetParent(UIManager.AnchorBottomLeft.transform, false);
    label.enabled = true;
  }

  private void Update() {
    // PingPong with length 1 fades alpha from 0 to 1 and back every two seconds.
    label.alpha = Mathf.PingPong(Time.time, 1.0f);
  }
}
