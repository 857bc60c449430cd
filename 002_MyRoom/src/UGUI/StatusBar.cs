/*
 * Draws the HP and SP bars with their numbers, and the level and experience gauge. SetStatus sizes
 * the HP and SP bars at once and stores the target level and experience rate. Update then eases
 * the experience fill toward that target each frame. For a level gain it fills to the end and
 * restarts, unless the caller asked for an immediate change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class StatusBar : MonoBehaviour
    {
        /// <summary>
        /// Lerp factor per second: at 60 fps each frame closes about 5% of the gap, so a fill of
        /// 0.5 heading to 1.0 reaches about 0.525.
        /// </summary>
        private const float ExpAnimationSpeed = 3f;

        [SerializeField]
        private Image _hpImage;

        [SerializeField]
        private Image _spImage;

        [SerializeField]
        private Image _expImage;

        [SerializeField]
        private Text _hpText;

        [SerializeField]
        private Text _maxHpText;

        [SerializeField]
        private Text _spText;

        [SerializeField]
        private Text _maxSpText;

        [SerializeField]
        private Text _lvText;

        private readonly string slash = "/";

        //-----------------------------------------------------------

        private Image hpImage
        {
            get { return _hpImage; } 
        }

        private Image spImage
        {
            get { return _spImage; }
        }

        private Image expImage
        {
            get { return _expImage; }
        }

        private Text hpText
        {
            get { return _hpText; }
        }

        private Text maxHpText
        {
            get { return _maxHpText; }
        }

        private Text spText
        {
            get { return _spText; }
        }

        private Text maxSpText
        {
            get { return _maxSpText; }
        }

        private Text lvText
        {
            get { return _lvText; }
        }

        /// <summary>
        /// reserveLevel and reserveExpRate hold the latest values from SetStatus; currentLevel is
        /// the level the gauge shows, lagging behind during an animation.
        /// </summary>
        private short reserveLevel { get; set; }
        private short currentLevel { get; set; }
        private float reserveExpRate { get; set; }

        private float hpBarWidth { get; set; }

        //-----------------------------------------------------------

        private void Awake()
        {
            // Full HP bar width, read once from the initial layout; the SP bar is scaled from this
            // width too.
            hpBarWidth = hpImage.rectTransform.sizeDelta.x;
        }

        private void Update()
        {
            UpdateExpAnimation();
        }

        private void UpdateExpAnimation()
        {
            if (reserveLevel > currentLevel)
            {
                // A pending level gain first fills the gauge. At 0.99 it shows the new level and
                // restarts from 0, and later frames ease toward the stored rate. A jump of several
                // levels shows as a single fill.
                if (expImage.fillAmount >= 0.99f)
                {
                    currentLevel = reserveLevel;
                    lvText.text = ((int)currentLevel).ToString();
                    expImage.fillAmount = 0.0f;
                }
                else
                {
                    expImage.fillAmount = Mathf.Lerp(expImage.fillAmount, 1.0f, Time.deltaTime * ExpAnimationSpeed);
                }
            }
            else if (reserveExpRate != expImage.fillAmount)
            {
                // Within 0.01 the fill snaps to the target, since the lerp only approaches it.
                if (Mathf.Abs(reserveExpRate - expImage.fillAmount) <= 0.01f)
                {
                    expImage.fillAmount = reserveExpRate;
                }
                else
                {
                    expImage.fillAmount = Mathf.Lerp(expImage.fillAmount, reserveExpRate, Time.deltaTime * ExpAnimationSpeed);
                }
            }
        }

        private void UpdateExpImmediate()
        {
            currentLevel = reserveLevel;
            lvText.text = ((int)reserveLevel).ToString();
            expImage.fillAmount = reserveExpRate;
        }

        public void UpdateStatus(PlayerStatus status, bool isNewSet)
        {
            // The animation handles only level increases, so a fresh set or a level below the
            // stored one is applied at once. reserveLevel starts at 0, so a first call with
            // isNewSet false animates a level-up.
            bool isImmediate = (isNewSet || (status.level < reserveLevel)) ? true : false;
            SetStatus(status, isImmediate);
        }

        public void SetStatus(PlayerStatus status)
        {
            SetStatus(status, true);
        }

        private void SetStatus(PlayerStatus status, bool immediate)
        {
            // Width is the full width times current over max, clamped to 0..1: 150 of 200 HP gives
            // 75% of the width.
            hpImage.rectTransform.SetSizeDeltaX(hpBarWidth * Mathf.Clamp01((float)status.hp / (float)status.maxHp));
            hpText.text = status.hp.ToString();
            maxHpText.text = slash + status.maxHp.ToString();

            spImage.rectTransform.SetSizeDeltaX(hpBarWidth * Mathf.Clamp01((float)status.sp / (float)status.maxSp));
            spText.text = status.sp.ToString();
            maxSpText.text = slash + status.maxSp.ToString();

            reserveLevel = status.level;
            // Fraction of the experience needed for the next level, unclamped: 300 of 1200 gives
            // 0.25.
            reserveExpRate = (float)status.experience / (float)status.needExperience;

            if (immediate)
            {
                UpdateExpImmediate();
            }
        }
    }
}
