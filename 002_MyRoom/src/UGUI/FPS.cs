/*
 * Counts frames in each Update and, once more than half a second of real time has passed since the
 * last check, writes the rounded average frame rate to the serialized Text and restarts the count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class FPS : MonoBehaviour
    {
        [SerializeField] private Text _text;

        private Text text => _text;

        private const float checkInterval = 0.5f;

        private int frameCount = 0;
        private float lastCheckTime = 0f;

        public static void Create(CanvasManager.Layer layer)
        {
            UIUtil.CreateUI("FPS", layer);
        }

        private void Update()
        {
            frameCount++;

            if (Time.realtimeSinceStartup - lastCheckTime > checkInterval)
            {
                // Frames divided by elapsed real time; for example 31 frames over 0.52 s gives
                // about 59.6, shown as "60fps". The first reading averages from startup because
                // lastCheckTime starts at 0.
                var fps = frameCount / (Time.realtimeSinceStartup - lastCheckTime);
                text.text = Mathf.RoundToInt(fps).ToString() + "fps";
                
                lastCheckTime = Time.realtimeSinceStartup;
                frameCount = 0;
            }
        }
    }
}
