/*
 * Draws the secondary loading bar, which hides its background and skips drawing at zero. It
 * reports true only when a nonzero value was drawn.
 */
using UnityEngine;

namespace UGUI
{
/*---------------------------------------------------------------------------------------*/
public class SubProgressBar : ProgressBar
{
  /*-------------------------------------------------------------------------------------*/
  public override bool SetProgressValue( float value )
  {
    // An inactive bar ignores the value entirely, so its width and text stay as they were.
    if( this.gameObject.activeSelf ) {

      if( float.IsNaN(value) ) value = 0;

      value = Mathf.Clamp( value, 0.0f, 1.0f );

      // Zero hides the background and returns false without redrawing, so the old foreground width
      // and text stay until the next nonzero value.
      bool isBgClear = value == 0f;

      this.BaseObj.SetActive( !isBgClear );
      if( !isBgClear ) {

        // NaN has already been turned into 0 above, so only values in (0, 1] reach the drawing.
        UpdateProgressValue( value );
        return true;
      }
    }
    return false;
  }
}
/*---------------------------------------------------------------------------------------*/
} // namespace UGUI
/*---------------------------------------------------------------------------------------*/
