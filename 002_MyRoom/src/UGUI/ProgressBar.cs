/*
 * Draws a horizontal progress bar. A value from 0 to 1 scales the foreground's width against the
 * full bar width and is shown as a whole percentage. A grade mark slides across the filled part
 * and wraps back to the start. Subclasses override SetProgressValue to validate the input, then
 * call UpdateProgressValue to draw.
 */
using UnityEngine;
using UnityEngine.UI;

/*---------------------------------------------------------------------------------------*/
namespace UGUI
{
/*---------------------------------------------------------------------------------------*/
public class ProgressBar : MonoBehaviour
{
  #region = Field ==========================================================================

  [SerializeField] private GameObject     baseObj;//プログレスバーの背後の表示
  [SerializeField] private RectTransform  progressBarTrans;
  [SerializeField] private RectTransform  barForeGroundTrans;
  [SerializeField] private RectTransform  gradeImageTrans;
  [SerializeField] private Text           progressNumText;
  [SerializeField] private float          gradeSpeed;

  /// <summary>
  /// Full bar width, cached on first use by BarSizeX.
  /// </summary>
  private float? barSizeX = null;
  #endregion

  /*-------------------------------------------------------------------------------------*/
  public GameObject BaseObj { get { return baseObj; } }

  /*-------------------------------------------------------------------------------------*/
  private float BarSizeX
  {
    get
    {
      if( !barSizeX.HasValue ) {
        ProgressBar self = this;
        // The width is read once from the bar's sizeDelta, so later size changes to the bar are
        // not reflected.
        self.barSizeX = this.progressBarTrans.sizeDelta.x;
      }
      return barSizeX.Value;
    }
  }

  /*-------------------------------------------------------------------------------------*/
  private float BarForeGroundSizeX
  {
    get { return this.barForeGroundTrans.sizeDelta.x; }
    set {
      var size = this.barForeGroundTrans.sizeDelta;
      size.x = value;
      this.barForeGroundTrans.sizeDelta = size;
    }
  }

  /*-------------------------------------------------------------------------------------*/
  public virtual bool SetProgressValue( float value )
  {
    // The base version does no clamping and always reports a change.
    UpdateProgressValue( value );
    return true;
  }

  /*-------------------------------------------------------------------------------------*/
  protected void UpdateProgressValue( float value )
  {
    // The foreground width is the full width times value. For example, a 400-wide bar at 0.25 gets
    // a 100-wide foreground.
    BarForeGroundSizeX = BarSizeX * value;
    // The percentage is floored, so 0.257 shows 25, and 0.999 shows 99 until the value reaches
    // exactly 1.
    this.progressNumText.text = Mathf.Floor( value * 100 ) + GlobalDefine.PERCENT_SIGN;
  }

  /*-------------------------------------------------------------------------------------*
   * バーの進行具合からグレードマークのx座標を決定する
   *-------------------------------------------------------------------------------------*/
  public void UpdateGradeImagePosition()
  {
    float gradeMark_X = 0.0f;
    var posision = this.gradeImageTrans.localPosition;
    // The mark advances gradeSpeed units per second, independent of frame rate.
    gradeMark_X = posision.x + this.gradeSpeed * Time.deltaTime;
    // Reaching the filled width sends the mark back to 0. For example, width 200, x 195, speed 300
    // and a 0.02 s frame give 201, which resets to 0.
    if( this.BarForeGroundSizeX <= gradeMark_X ) {
      this.gradeImageTrans.SetLocalPosX( 0.0f );
    }
    else {
      this.gradeImageTrans.SetLocalPosX( gradeMark_X );
    }
  }
}
/*---------------------------------------------------------------------------------------*/
} // namespace UGUI
/*---------------------------------------------------------------------------------------*/
