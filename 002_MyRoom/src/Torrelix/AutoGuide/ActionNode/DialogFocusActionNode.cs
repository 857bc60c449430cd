/*
 * Goes through TargetDialogList in order, waiting for each listed UI component type to appear in
 * the scene and passing its TargetParameter to that object's IAutoGuideFocusable. nextTargetIndex
 * counts how many dialogs have been found. When the most recently found one is destroyed, the
 * index steps back and the previous dialog gets its parameter again. The node finishes only after
 * nothing has been found at index zero for longer than findTimeout. All of this pauses while a
 * PagedMessageWindow exists.
 */
using System;
using UGUI;
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class DialogFocusActionNode : IActionNode 
    {
        public enum FindDialogTarget
        {
            TransporterNpcMenu,
            MainTowerTransporterLevelWindow,
            AutoGuideButton,
            AutoGuideButtonInDungeon,
            AutoHuntButton,
            DefaultMenuSelectUI,
            ShopShortcutButtons,
        }

        public struct DialogInfo
        {
            public FindDialogTarget ComponentType;
            public string TargetParameter;
        }

        public DialogInfo[] TargetDialogList;
        private GameObject[] targetGameObjectList;
        private int nextTargetIndex;
        /// <summary>
        /// Seconds, counted down with Time.deltaTime: 3 after OnStart and 1 after the first found
        /// dialog closes.
        /// </summary>
        private float findTimeout = 3f;
        
        public bool IsFinish { get; private set; }
        
        [SerializeField] public IActionNode NextNode { get; set; }

        /// <summary>
        /// DefaultMenuSelectUI and ShopShortcutButtons fall to the default arm and map to null.
        /// </summary>
        private static Type GetFromDialogTarget(FindDialogTarget target) => target switch
        {
            FindDialogTarget.TransporterNpcMenu => typeof(TransporterNpcMenu),
            FindDialogTarget.MainTowerTransporterLevelWindow => typeof(MainTowerTransporterLevelWindow),
            FindDialogTarget.AutoGuideButton => typeof(AutoGuideButton),
            FindDialogTarget.AutoGuideButtonInDungeon => typeof(AutoGuideButtonInDungeon),
            FindDialogTarget.AutoHuntButton => typeof(AutoHuntButton),
            _ => null
        };

        public void OnStart()
        {
            IsFinish = false;
            findTimeout = 3f;
            // All entries start null; a slot is filled only when its dialog is found.
            targetGameObjectList = new GameObject[TargetDialogList.Length];
        }

        private void SendParameter(int index)
        {
            GameObject targetGameObject = targetGameObjectList[index];
            IAutoGuideFocusable focusTarget;
            
            // A missing object or a missing IAutoGuideFocusable component skips the hand-off
            // without error.
            if (targetGameObject == null) return;
            focusTarget = targetGameObject.GetComponent<IAutoGuideFocusable>();
            
            if (focusTarget == null)
            {
                return;
            }

            focusTarget.SetAutoGuideFocus(TargetDialogList[index].TargetParameter);
        }

        public void OnUpdate()
        {
            if (PagedMessageWindow.IsCreated())
            {
                // メッセージウィンドウが開いている間は待機する
                return;
            }

            if (nextTargetIndex < TargetDialogList.Length)
            {
                DialogInfo dialogInfo = TargetDialogList[nextTargetIndex];

                // After stepping back, this slot is null again, so the search for the same dialog
                // resumes.
                if (targetGameObjectList[nextTargetIndex] == null)
                {
                    // 次の対象ダイアログが表示されているか探す
                    Type destType = GetFromDialogTarget(dialogInfo.ComponentType);
                    UnityEngine.Object found = UnityEngine.Object.FindObjectOfType(destType);
                    if (found != null)
                    {
                        targetGameObjectList[nextTargetIndex] = (found as MonoBehaviour).gameObject;

                        // 見つかったダイアログにフォーカス先を引き渡す
                        SendParameter(nextTargetIndex);
                        nextTargetIndex++;
                    }
                }
            }

            // A destroyed GameObject compares equal to null, which detects a closed dialog.
            // Example: with two entries both found the index is 2; closing the second sets it to 1
            // and re-sends the parameter to the first.
            if (nextTargetIndex > 0 && targetGameObjectList[nextTargetIndex - 1] == null)
            {
                // 直前のダイアログが閉じられたので一つ戻る
                nextTargetIndex--;
                if (nextTargetIndex > 0)
                {
                    SendParameter(nextTargetIndex - 1);
                }
                else
                {
                    // The last found dialog has closed, so the node gives up after 1 second if
                    // nothing reappears.
                    findTimeout = 1f;
                }
            }

            // The timeout counts down only while no dialog is held at index zero.
            if (nextTargetIndex == 0 && targetGameObjectList[0] == null)
            {
                if (findTimeout < 0f)
                {
                    // 指定時間内に最初のダイアログが見つからなかったので終了
                    IsFinish = true;
                    return;
                }
                findTimeout -= Time.deltaTime;
            }
        }

        public void OnFinish()
        {
        }

        public void OnFinally()
        {
        }
    }
}
