/*
 * Scrolls material texture offsets over time. Each frame the component updates every TweenUVData
 * entry. An entry advances its own timer, evaluates its curve at that time, and sets the
 * material's main texture offset to from plus (to − from) times the curve value, so a value of 0
 * gives from and 1 gives to.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class TweenUV : MonoBehaviour
{
    [Serializable()]
    public class TweenUVData
    {
        public enum Style
        {
            Once,
            Loop,
        }

        public Material targetMat;
        public bool enabled = true;
        public Style style = Style.Loop;

        public Vector2 from;
        public Vector2 to;
        public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
        private float deltaTime;

        internal void Update()
        {
            if (!enabled)
                return;

            deltaTime += Time.deltaTime;

            if (targetMat != null)
            {
                float f = animationCurve.Evaluate(deltaTime);
                // The offset runs from the from vector toward the to vector.
                Vector2 offset = from + (to - from) * f;
                targetMat.mainTextureOffset = offset;
            }

            // The end is the last key's time. Past it, Loop restarts at the first key's time and
            // drops the overshoot: with the last key at 1, a timer of 1.02 becomes 0. Once
            // disables the entry instead, which leaves the last offset in place and freezes the
            // timer.
            var e = animationCurve[animationCurve.length - 1];
            if (e.time < deltaTime)
            {
                if (style == Style.Loop)
                {
                    deltaTime = animationCurve[0].time;
                }
                else
                {
                    enabled = false;
                }
            }
        }
    }


    [SerializeField()]
    private List<TweenUVData> m_DataList = new List<TweenUVData>();

    public List<TweenUVData> TweenUVDataList { get { return m_DataList; } }


    void Update()
    {
        foreach (TweenUVData data in m_DataList)
        {
            data.Update();
        }
    }
}
