/*
 * Each physics tick while isShaking is set, steps the vertical and horizontal shake offsets,
 * ending once shakeEndTime passes.
 */
using UnityEngine;

public partial class FieldPlayerController : MonoBehaviour
{
    private void FixedUpdate()
    {
        if (isShaking)
        {
            shakeVerticalVal += shakeVerticalDir;
            if (shakeVerticalVal >= shakeVerticalAmp || shakeVerticalVal <= -shakeVerticalAmp)
            {
                // On reaching either bound, the direction flips and the value restarts at zero:
                // with dir 1 and amp 3 it runs 1,2,3, then 0,-1,-2,-3.
                shakeVerticalDir *= -1;
                shakeVerticalVal = 0;
            }

            shakeHorizontalVal += shakeHorizontalDir;
            if (shakeHorizontalVal >= shakeHorizontalAmp || shakeHorizontalVal <= -shakeHorizontalAmp)
            {
                shakeHorizontalDir *= -1;
                shakeHorizontalVal = 0;
            }

            // Only the flag is cleared here, so the offsets keep their last values.
            if(Time.time >= shakeEndTime)
            {
                isShaking = false;
            }
        }
    }
}
