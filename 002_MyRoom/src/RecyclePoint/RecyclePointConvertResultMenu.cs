/*
 * Shows the result dialog after a recycle-point conversion. Create instantiates the prefab under
 * the UI root, writes the point count and the message, and returns the new GameObject. Awake sets
 * the fixed captions from the string table and gives focus to the OK button. Pressing OK or the
 * back key destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RecyclePoint
{
    public class RecyclePointConvertResultMenu : UiPanelControl
    {
        [SerializeField]
        private UILabel titleTextLabel = null;
        [SerializeField]
        private UILabel convertTextLabel = null;
        [SerializeField]
        private UILabel possessionPointTextLabel = null;
        [SerializeField]
        private UILabel possessionPointNumLabel = null;
        [SerializeField]
        private UILabel possessionPointUnitTextLabel = null;
        [SerializeField]
        private UILabel okButtonLabel = null;
        [SerializeField]
        private GameObject okButton = null;

        private UIFocusableComponent focus;

        /// <summary>
        /// The point count goes through SetPossessionPoint. The message is written straight into
        /// the convert label.
        /// </summary>
        public static GameObject Create(int possessionPoint, string message)
        {
            RecyclePointConvertResultMenu recyclePointConvertResultMenu;
            var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RecyclePoint/RecyclePointConvertResultMenu");
            recyclePointConvertResultMenu = obj.GetComponent<RecyclePointConvertResultMenu>();
            recyclePointConvertResultMenu.SetPossessionPoint(possessionPoint);
            recyclePointConvertResultMenu.convertTextLabel.text = message;
            return obj;
        }

        protected override void Awake()
        {
            base.Awake();

            SetText();
            SetFocus();
        }

        private void SetText()
        {
            // Only fixed captions are set here; the point number and the conversion message are
            // filled in by Create.
            titleTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CmnTitleResult);
            possessionPointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RecyclePointPossessionPointText);
            possessionPointUnitTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RecyclePointPossessionPointText2);
            okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CmnButtonConfirm);
        }

        private void SetPossessionPoint(int possessionPoint)
        {
            // The point count is shown with digit grouping; its caption and unit are separate labels.
            possessionPointNumLabel.text = possessionPoint.ToString("N0");
        }

        public override void OnChildClick(GameObject component)
        {
            // The click is matched by the GameObject's name, so renaming the OK button in the
            // prefab would stop this handler from closing the panel.
            if (component.name == "OKButton")
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// The back key closes the panel the same way OK does, with no other effect.
        /// </summary>
        public override void OnBackKey()
        {
            Destroy(this.gameObject);
        }

        private void SetFocus()
        {
            // The list holds only the OK button, so focus navigation has a single target; this
            // panel is passed in as the focus owner.
            focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }

        /// <summary>
        /// フォーカスを取るオブジェクトを取得する
        /// </summary>
        private List<GameObject> GetFocusObjList()
        {
            List<GameObject> returnObj = new List<GameObject>();
            
            returnObj.Add(okButton);
            
            return returnObj;
        }
    }
}
