/*
 * Mirrors the drawer's button image horizontally after each animation finishes: x scale -1 once
 * opened and 1 once closed, set after the base handling runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class ProgressDrawerControl : DrawerControl
    {
        [SerializeField] private Image _buttonImage;

        private Image buttonImage
        {
            get { return _buttonImage; }
        }

        protected override void OnCloseFinish()
        {
            base.OnCloseFinish();
            buttonImage.transform.SetLocalScaleX(1.0f);
        }

        protected override void OnOpenFinish()
        {
            base.OnOpenFinish();
            buttonImage.transform.SetLocalScaleX(-1.0f);
        }
    }
}
