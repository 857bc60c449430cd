/*
 * Stretches this object to fill the screen in the UI root's fixed-height units.
 */
using UnityEngine;

public class FullScreenSprite : MonoBehaviour {
  public UIRoot uiRoot;

  private void Awake() {
    this.Resize();
  }

  private void Resize() {
    Vector3 scale = this.transform.localScale;
    // Integer math: a 1920x1080 screen with manualHeight 720 gives 1280.
    scale.x = (Screen.width * this.uiRoot.manualHeight) / Screen.height;
    scale.y = this.uiRoot.manualHeight;
    this.transform.localScale = scale;
  }
}
