/*
 * Builds a floating text message from the "Prefabs/FloatingMessage" resource under a parent, sets
 * its text and Z depth, and hands the still time to every color fade-out receiver in its children.
 * SetAlign places the object at a corner, edge or center of the UI root, keeping a 20-unit margin.
 * It sizes the box from the "Root" child's scale multiplied by this object's scale. SetScale
 * multiplies the scale captured in Awake and then reapplies the stored alignment, so a rescaled
 * message stays pinned to the same spot.
 */
using UnityEngine;

public class FloatingMessageLabel : MonoBehaviour {
  private Vector3 orgScale;
  private GameConstants.Align align;
  private float margin;

  public static FloatingMessageLabel ShowFloatingMessageLabel(string in_text, GameObject parent, float posZ, float stillTime) {
    GameObject prefab = (GameObject)Resources.Load("Prefabs/FloatingMessage");
    GameObject go = NGUITools.AddChild(parent.gameObject, prefab);
    FloatingMessageLabel floatMsg = go.GetComponent<FloatingMessageLabel>();
    UILabel tmpUILabel = floatMsg.transform.Find("Text").GetComponent<UILabel>();
    tmpUILabel.text = in_text;
    GameObject LabelObj = floatMsg.transform.Find("Label").gameObject;

    float axis_x = LabelObj.transform.localPosition.x;
    float axis_y = LabelObj.transform.localPosition.y;

    // SetAlign below replaces x and y, keeping only this z, so posZ is what survives.
    floatMsg.transform.localPosition = new Vector3(axis_x, axis_y, posZ);

    floatMsg.SetAlign(GameConstants.Align.MIDDLE_CENTER);

    TweenColorOutReceiver[] colorOut = floatMsg.GetComponentsInChildren<TweenColorOutReceiver>();
    for (int num = 0; num < colorOut.Length; num++)
    {
      TweenColorOutReceiver oneOut = colorOut[num];
      oneOut.stillTime = stillTime;
    }
    return floatMsg;
  }

  private void Awake() {
    this.orgScale = this.transform.localScale;
    this.align = GameConstants.Align.MIDDLE_CENTER;
    this.margin = 20f;
  }

  public void SetScale(float scale) {
    this.transform.localScale = this.orgScale * scale;
    this.SetAlign(this.align);
  }

  public void SetAlign(GameConstants.Align align) {
    this.align = align;
    GameObject uiRootGameObject = this.transform.Find("Root").gameObject;
    Vector3 uiRootGameObjectLocalScale = uiRootGameObject.transform.localScale;

    Vector3 scale = this.transform.localScale;
    // Example: a Root scale of 400x100 and an own scale of 0.5 give w=200, h=50. Middle-center
    // then yields (-100, 25), which centers the box on the origin.
    float w = uiRootGameObjectLocalScale.x * scale.x;
    float h = uiRootGameObjectLocalScale.y * scale.y;
    float centerX = w / 2;
    float centerY = h / 2;
    float x = -centerX;
    float y = centerY;

    if (align == GameConstants.Align.TOP_LEFT ||
        align == GameConstants.Align.MIDDLE_LEFT ||
        align == GameConstants.Align.BOTTOM_LEFT) {
      float left = GameSystemBase.UIRootWidth / 2f;
      // With a UIRootWidth of 1280 this gives x = -640 + 20 = -620.
      x = -left + margin;
    }
    else if (align == GameConstants.Align.TOP_RIGHT ||
        align == GameConstants.Align.MIDDLE_RIGHT ||
        align == GameConstants.Align.BOTTOM_RIGHT) {
      float right = GameSystemBase.UIRootWidth / 2f;
      x = right - w - margin;
    }

    if (align == GameConstants.Align.TOP_RIGHT ||
        align == GameConstants.Align.TOP_CENTER ||
        align == GameConstants.Align.TOP_LEFT) {
      float top = GameSystemBase.UIRootHeight / 2f;
      y = top - margin;
    }
    else if (align == GameConstants.Align.BOTTOM_LEFT ||
        align == GameConstants.Align.BOTTOM_CENTER ||
        align == GameConstants.Align.BOTTOM_RIGHT) {
      float bottom = GameSystemBase.UIRootHeight / 2f;
      // Adding h is needed because y is the box's top edge, so the bottom edge lands at the
      // margin.
      y = -bottom + h + margin;
    }

    Vector3 localPosition = this.transform.localPosition;
    float z = localPosition.z;

    this.transform.localPosition = new Vector3(x, y, z);
  }
}
