/*
 * Holds a finished tween for stillTime seconds, then plays it in reverse and, when that reverse
 * ends, destroys this object or its parent as flagged. End must be called before Update can
 * reverse, because it sets callingTweener and starts the hold.
 */
using UnityEngine;

public class TweenColorOutReceiver : MonoBehaviour
{

    public bool endToDestroy = false;
    public bool endToDestroyParent = false;
    public float stillTime;
    bool isStill;
    bool isOut;
    public float stillStartTime;
    UITweener callingTweener;

    public void End(UITweener tweener)
    {
        callingTweener = tweener;

        if (!isOut)
        {
            if (!isStill)
            {
                isStill = true;
                // RestartStillTime resets this to extend the hold.
                stillStartTime = Time.time;
            }
        }
        else
        {
            if (endToDestroyParent)
                Destroy(transform.parent.gameObject);

            if (endToDestroy)
                Destroy(gameObject);
        }
    }

    public void RestartStillTime()
    {
        if (isStill)
            stillStartTime = Time.time;
    }



    // Update is called once per frame
    void Update()
    {
        if (!isOut)
        {
            // A negative stillTime holds forever.
            if (stillTime >= 0)
            {
                if (isStill)
                {
                    // E.g. start 2, stillTime 3 reverses on the first frame after 5.
                    if (stillStartTime + stillTime < Time.time)
                    {
                        isStill = false;
                        isOut = true;
                        callingTweener.Play(false);
                    }
                }
            }
        }
    }

    public bool IsOut()
    {
        return isOut;
    }


}
