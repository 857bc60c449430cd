/*
 * Clamps the main loading bar's value and redraws the bar only when the clamped value changes,
 * reporting that change to the caller so LoadingWindow can reset the sub bar.
 */
using UnityEngine;

namespace UGUI
{
/*---------------------------------------------------------------------------------------*/
public class MainProgressBar : ProgressBar
{
  private float prevValue;

  /*-------------------------------------------------------------------------------------*/
  public override bool SetProgressValue( float value )
  {
    // A NaN value is treated as the minimum rather than passed on to the bar width.
    if( float.IsNaN(value) )
    {
      value = 0.01f;
    }
    else
    {
      // The floor is 0.01, so the bar never draws empty. For example, 0 becomes 0.01 and 1.5
      // becomes 1.0.
      value = Mathf.Clamp( value, 0.01f, 1.0f );
    }
    

    // prevValue starts at 0, which the clamp can never produce, so the first call always redraws
    // and returns true.
    bool isReset = ( this.prevValue != value );
    if( isReset ) {
      this.prevValue = value;
      base.UpdateProgressValue( value );
    }
    return isReset;
  }
}
/*---------------------------------------------------------------------------------------*/
} // namespace UGUI
/*---------------------------------------------------------------------------------------*/
