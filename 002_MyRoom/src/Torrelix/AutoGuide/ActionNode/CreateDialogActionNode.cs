/*
 * Shows a Yes/No or OK-only dialog whose texts are looked up from string table ids, and records
 * the pressed button through the OnDialogAction callback. OnUpdate finishes the node once the held
 * dialog reference compares equal to null. NextNode then picks TrueNode or FalseNode from the
 * recorded result. OnStart must run before OnUpdate so that the result is reset and the dialog
 * exists.
 */
using UGUI;
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    // ダイアログを表示してユーザー操作を待つ
    // 汎用的なダイアログ選択肢を出す
    public class CreateDialogActionNode : IActionNode 
    {
        public enum DialogTypeEnum
        {
            YesNo,
            OKOnly,
        }
        /// <summary>
        /// Reset to false in OnStart, so a dialog that never calls back leads to FalseNode.
        /// </summary>
        private bool conditionResult;

        [SerializeField] public DialogTypeEnum DialogType;

        [SerializeField] public string DialogTitleTextId;
        [SerializeField] public string DialogMessageTextId;
        /// <summary>
        /// In OKOnly mode this id labels the single button and DialogNoTextId is not used.
        /// </summary>
        [SerializeField] public string DialogYesTextId = nameof(StringTable.TableData.OK);
        [SerializeField] public string DialogNoTextId = nameof(StringTable.TableData.CANCEL);

        [SerializeField] public IActionNode TrueNode { get; set; }
        [SerializeField] public IActionNode FalseNode { get; set; }

        [SerializeField] public DialogBase.BackgroundType DialogBackgroundType = DialogBase.BackgroundType.NONE;

        private DialogBase<bool> dialog;

        public bool IsFinish { get; private set; }
        public IActionNode NextNode
        {
            get
            {
                if (conditionResult) return TrueNode;
                return FalseNode;
            }

            // Assigning NextNode only replaces TrueNode; FalseNode keeps its serialized value.
            set { TrueNode = value; }
        }

        public virtual void OnStart()
        {
            IsFinish = false;
            conditionResult = false;

            // A DialogType outside the two cases creates no new dialog in this switch.
            switch (DialogType)
            {
                case DialogTypeEnum.YesNo:
                {
                    dialog = YesNoDialog.Create(
                        OnDialogAction,
                        StringTable.GetStringTable(StringTable.GetDefined(DialogTitleTextId)),
                        StringTable.GetStringTable(StringTable.GetDefined(DialogMessageTextId)),
                        StringTable.GetStringTable(StringTable.GetDefined(DialogYesTextId)),
                        StringTable.GetStringTable(StringTable.GetDefined(DialogNoTextId)),
                        DialogBackgroundType,
                        CanvasManager.Layer.Top);
                }
                    break;

                case DialogTypeEnum.OKOnly:
                {
                    dialog = OkDialog.Create(
                        OnDialogAction,
                        StringTable.GetStringTable(StringTable.GetDefined(DialogTitleTextId)),
                        StringTable.GetStringTable(StringTable.GetDefined(DialogMessageTextId)),
                        StringTable.GetStringTable(StringTable.GetDefined(DialogYesTextId)),
                        DialogBackgroundType,
                        CanvasManager.Layer.Top);
                }
                    break;
            }
        }

        /// <summary>
        /// Receives the button result from the dialog; true chooses TrueNode and false chooses
        /// FalseNode.
        /// </summary>
        private void OnDialogAction(bool result)
        {
            conditionResult = result;
        }

        public virtual void OnUpdate()
        {
            // IsFinish turns true on the first update in which the dialog reference compares equal
            // to null.
            IsFinish = dialog == null;
        }

        public virtual void OnFinish()
        {
        }

        public virtual void OnFinally()
        {
        }
    }
}
