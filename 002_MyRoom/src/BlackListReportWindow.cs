/*
 * A report dialog for a blacklisted player, used in one of two modes chosen by whether m_MsgLabel
 * is wired in the prefab. Without it, the dialog collects the report text, and OK passes the
 * player, that text and the quoted say text to BlackListManager to open a confirm window. With it,
 * the dialog shows a confirm message, locks the input, and OK sends the report through a
 * coroutine. Cancel in the confirm mode reopens the input window with the same values. Init must
 * run after Awake to fill in the player and texts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackListReportWindow : UiPanelControl
{
        [SerializeField]
        private UILabel m_TitleLabel = null;

        [SerializeField]
        private UILabel m_ReportReasonNameLabel = null;

        [SerializeField]
        private UILabel m_OKButtonLabel = null;

        [SerializeField]
        private UILabel m_CancelButtonLabel = null;

        [SerializeField]
        private UILabel m_MsgLabel = null;

        [SerializeField]
        private UISlicedSprite m_ReportBackSprite = null;

        [SerializeField]
        private UILabel m_ReportButtonLabel = null;

        [SerializeField]
        private BoxCollider m_ReportButtonCol = null;

        [SerializeField]
        private UILabel m_ReportPlayerNameLabel = null;

        [SerializeField]
        private UIInput m_Input = null;

        [SerializeField]
        private UILabel m_SayLabel = null;

        [SerializeField]
        private GameObject m_SayNameObj = null;

        /// <summary>
        /// The player being reported. It is set by Init and passed on to every manager call and to
        /// the report API.
        /// </summary>
        BlackListSearchWindow.OPCInfo m_Player;
        /// <summary>
        /// Gates OnBackKey. It is cleared while a report request and its result dialog are open, so
        /// the back key cannot cancel mid-request.
        /// </summary>
        bool     m_isBackKey;

        public BlackListSearchWindow.OPCInfo Player
        {
                get { return m_Player; }
                set { m_Player = value; }
        }

        /// <summary>
        /// SetText runs here, before any Init call, so Init later overwrites the player-name label
        /// with the prefix followed by the player's name.
        /// </summary>
        protected override void Awake()
        {
                base.Awake();

                // テキスト設定を行っておく.
                SetText();

                m_isBackKey = true;
                SetFocus();
        }

        private void SetText()
        {
                BlackListManager manager = BlackListManager.inst;
                m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ANTIFRIEND_TITLE);
                m_ReportPlayerNameLabel.text = StringTable.GetStringTable(StringTable.TableData.ANTIFRIEND_REPORT_NAME);
                m_ReportReasonNameLabel.text = StringTable.GetStringTable(StringTable.TableData.ANTIFRIEND_REASON_NAME);
                m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ANTIFRIEND_TITLE);
                m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ANTIFRIEND_CANCEL_BUTTON);
        }

        /// <summary>
        /// report and sayword are read directly (report.Length, the comparison with string.Empty),
        /// so both are expected non-null. An empty report leaves the report button disabled and
        /// grayed, and an empty sayword hides the say-name object.
        /// </summary>
        public void Init(BlackListSearchWindow.OPCInfo player,string report,string sayword)
        {
                m_Player = player;
                m_ReportPlayerNameLabel.text = String.Format("{0}{1}", StringTable.GetStringTable(StringTable.TableData.ANTIFRIEND_REPORT_NAME), player.name);
                m_Input.text = report;

                if (m_ReportButtonCol != null)
                {
                        // The collider is what makes the button clickable, so disabling it blocks
                        // a report with no text. The colors only signal that state.
                        m_ReportButtonCol.enabled = (report.Length != 0);

                        if (m_ReportButtonCol.enabled)
                        {
                                m_ReportBackSprite.color = Color.white;
                                m_ReportButtonLabel.color = Color.white;
                        }
                        else
                        {
                                m_ReportBackSprite.color = Color.gray;
                                m_ReportButtonLabel.color = Color.gray;
                        }
                }

                // A present m_MsgLabel marks the confirm mode. The text was already entered in the
                // input window, so the input is disabled here.
                if (m_MsgLabel != null)
                {
                        m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ANTIFRIEND_REPORT_CONFIRM);
                        m_Input.enabled = false;
                }

                CommonUtilBase.SetActiveRecursively(m_SayNameObj.gameObject, sayword != string.Empty);
                m_SayLabel.text = sayword;
        }

        /// <summary>
        /// 子オブジェクトがクリックされたときに呼ばれます.
        /// </summary>
        /// <param name="component">クリックされたオブジェクト</param>
        public override void OnChildClick(GameObject component)
        {
                // Children are matched by GameObject name, so renaming "OKButton" or
                // "CancelButton" in the prefab silently breaks that button. Any other name is
                // ignored.
                string name = component.name;

                if (name == null)
                {
                        return;
                }
                if (name == "OKButton")
                {
                        ClickReport();
                        return;
                }
                if (name == "CancelButton")
                {
                        ClickCancel();
                        return;
                }
        }

        /// <summary>
        /// バックキーを押されたときの処理.
        /// </summary>
        public override void OnBackKey()
        {
                if (m_isBackKey)
                {
                        ClickCancel();
                }
        }

        /// <summary>
        /// In the input mode, OK sends no report. It only moves to the confirm window, carrying the
        /// current input and say text.
        /// </summary>
        private void ClickReport()
        {
                if (m_MsgLabel != null)
                {
                        StartCoroutine(ReportPlayer());
                }
                else
                {
                        BlackListManager.inst.ChangeReportConfirmWindow(m_Player, m_Input.text,m_SayLabel.text);
                }
        }

        /// <summary>
        /// Runs the confirm-mode report as a sequence: block the back key, show the connect dialog,
        /// await the API, remove the connect dialog, show a modal result dialog, wait until it is
        /// hidden, destroy it, then re-enable the back key and navigate.
        /// </summary>
        private IEnumerator ReportPlayer()
        {
                m_isBackKey = false;

                // None stays as the value if the callback never runs, and anything other than
                // GAMEAPIRESULT_OK takes the error branch.
                ServerApiResult apiResult = ServerApiResult.None;

                CommonUtilBase.CreateConnectDialog();

                //通報する
                yield return CommonApi.BlackReportStart((ServerApiResult result) => { apiResult = result; }, m_Player.playerNo,m_Input.text,m_SayLabel.text);

                CommonUtilBase.DeleteConnectDialog();

                if (apiResult == ServerApiResult.GAMEAPIRESULT_OK)
                {
                        // 成功なら成功ダイアログを表示.
                        GameObject okDialog = CommonApiBase.CreateUi("ModalDialog", "OKWindowPrefab");
                        OKWindow successWindow = okDialog.AddComponent<OKWindow>();
                        successWindow.SetText(StringTable.GetStringTable(StringTable.TableData.ANTIFRIEND_REPORT_SUCCESS), StringTable.GetStringTable(StringTable.TableData.ANTIFRIEND_REPORT_TITLE));
                        successWindow.SetModal();

                        // ダイアログが閉じられるまで待つ.
                        while (okDialog.activeSelf)
                        {
                                yield return null;
                        }

                        Destroy(okDialog);
                        m_isBackKey = true;
                }
                else
                {
                        // 失敗ならエラーダイアログを表示.
                        GameObject connectDialog = CommonApiBase.CreateUi("ModalDialog", "ConnectWindowPrefab");
                        OKWindow errorWindow = connectDialog.AddComponent<OKWindow>();
                        errorWindow.SetText(StringTable.GetStringTable(StringTable.TableData.ANTIFRIEND_REPORT_ERROR_TEXT), StringTable.GetStringTable(StringTable.TableData.ANTIFRIEND_REPORT_ERROR_TITLE));
                        errorWindow.SetModal();

                        // ダイアログが閉じられるまで待つ.
                        while (connectDialog.activeSelf)
                        {
                                yield return null;
                        }

                        Destroy(connectDialog);
                        m_isBackKey = true;
                }

                // The say text decides where to go next. With no quoted text, the manager returns
                // to the main view via ChangeMain(true). With quoted text, AllClose shuts the
                // whole flow.
                if (m_SayLabel.text == string.Empty)
                {
                        BlackListManager.inst.ChangeMain(true);
                }
                else
                {
                        BlackListManager.inst.AllClose();
                }
        }

        /// <summary>
        /// The input mode backs out of reporting entirely. The confirm mode returns to the input
        /// window with the entered text kept.
        /// </summary>
        private void ClickCancel()
        {
                if (m_MsgLabel == null)
                {
                        BlackListManager.inst.BackFromReport();
                }
                else
                {
                        BlackListManager.inst.ChangeReportWindow(m_Player,m_Input.text,m_SayLabel.text);
                }
        }

        /// <summary>
        /// Cleans the input with ReplaceInvalidChars and writes it back, then enables the report
        /// button only if something remains. For example, a text made only of characters that the
        /// cleanup strips becomes empty, so the button is grayed out. It does nothing in a prefab
        /// without a report-button collider.
        /// </summary>
        private void OnSubmit()
        {
                if (m_ReportButtonCol != null)
                {
                        string text = m_Input.text;

                        // 無効な文字を置き換える
                        text = CommonUtilBase.ReplaceInvalidChars(text);

                        m_Input.text = text;

                        if (text.Length == 0)
                        {
                                // 空白だったら弾く
                                m_ReportButtonCol.enabled = false;
                                m_ReportBackSprite.color = Color.gray;
                                m_ReportButtonLabel.color = Color.gray;
                        }
                        else
                        {
                                m_ReportButtonCol.enabled = true;
                                m_ReportBackSprite.color = Color.white;
                                m_ReportButtonLabel.color = Color.white;
                        }
                }
        }

        private void SetFocus()
        {
                // The focus targets are the input, the OK button and the Cancel button, in that
                // order. The buttons are reached as the parents of their labels.
                UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NONE, this.gameObject);
        }

        private List<GameObject> GetFocusObjList()
        {
                var goList = new List<GameObject>();
                goList.Add(m_Input.gameObject);
                goList.Add(m_OKButtonLabel.transform.parent.gameObject);
                goList.Add(m_CancelButtonLabel.transform.parent.gameObject);
                return goList;
        }
}
