/*
 * Shows one team member's profile in an official PvP team window and lets the viewer send that
 * character a friend request, go back, or, as leader, force the member out of the team. A window
 * is built from a prefab through either Create overload. One overload fills the labels at once
 * from a profile it is given. The other fetches the profile from the server in a coroutine while a
 * connect dialog is shown. Button clicks go through OnChildClick into OnClickTask, and every path
 * that closes the window reports a result through the stored callback before destroying the
 * GameObject. The friend request and the forced leave read the profile, team name and tournament
 * number that Init stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller for the profile window; its labels and the forced-leave button object are wired in
/// the prefab through serialized fields.
/// </summary>
public class OfficialPvProfileWindow : UiPanelControl  {

    [SerializeField]
    private UILabel LeftTitleLabel;         // 対象名

    [SerializeField]
    private UILabel RightTitleLabel;                // プロフィール表題

    [SerializeField]
    private UILabel IDLabel;

    [SerializeField]
    private UILabel IDTextLabel;              // ID

    [SerializeField]
    private UILabel LevelLabel;
    [SerializeField]
    private UILabel LevelTextLabel;              // レベル

    [SerializeField]
    private UILabel JobLabel;
    [SerializeField]
    private UILabel JobTextLabel;              // 職業

    [SerializeField]
    private UILabel InspectionLabel;
    [SerializeField]
    private UILabel InspectionTextLabel;              // 鑑定指数

    [SerializeField]
    private UILabel GuildLabel;

    [SerializeField]
    private UILabel GuildTextLabel;            // ギルド

    [SerializeField]
    private UILabel MessageLabel;

    [SerializeField]
    private UILabel MessageTextLabel;          // 一言

    [SerializeField]
    private UILabel ApplyButtonLabel;          // フレンド申請

    [SerializeField]
    private UILabel ForcedLeaveButtonLabel;    // 強制脱退

    [SerializeField]
    private UILabel BackButtonLabel;            // [戻る]

    /// <summary>
    /// The forced-leave button's GameObject, hidden for non-leaders and also registered as a focus
    /// target.
    /// </summary>
    [SerializeField]
    private GameObject ForcedLeaveButtonObj;

    /// <summary>
    /// Profile being shown. Either Init sets it, and the friend request and forced-leave paths read
    /// its number and name.
    /// </summary>
    private GetCharacterProfileRespons.CharacterProfileInfo profile;

    private bool isLeader;                                  // リーダーである
    /// <summary>
    /// Sent to the forced-secession API together with the team name.
    /// </summary>
    private int tournament_no = 0;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Caller's callback. Each closing path calls it (OK or Cancel) right before Destroy.
    /// </summary>
    private Action<GameConstants.WindowResult> result;

    /// <summary>
    /// Team name passed to the forced-secession request.
    /// </summary>
    string myTeamName = string.Empty;                       // 自分が所属するチーム名


    /// <summary>
    /// Synchronous overload: the caller already holds the profile, so the labels are filled before
    /// the window is returned.
    /// </summary>
    public static OfficialPvProfileWindow Create(Action<GameConstants.WindowResult> res, GetCharacterProfileRespons.CharacterProfileInfo prof, string teamName, bool _isLeader, int in_tournament_no) {

        var window = CommonApiBase.CreateUi("OfficialPvProfileWindow", "OfficialPvProfileWindow")
            .GetComponent<OfficialPvProfileWindow>();

        window.Init(res, prof, teamName, _isLeader, in_tournament_no);

        return window;
    }

    /// <summary>
    /// Asynchronous overload: the window is returned at once, and its labels are filled only when
    /// the profile fetch started by Init finishes.
    /// </summary>
    public static OfficialPvProfileWindow Create(Action<GameConstants.WindowResult> res, OfficialPvPteamMemberData data, string teamName, bool _isLeader, int in_tournament_no ) {

        var window = CommonApiBase.CreateUi("OfficialPvProfileWindow", "OfficialPvProfileWindow")
            .GetComponent<OfficialPvProfileWindow>();

        // The loop body runs exactly once because of the break.
        while ( true ) {
            window.Init( res, data, teamName, _isLeader, in_tournament_no );
            break;
        }
        return window;
    }

    /// <summary>
    /// Copies the given profile into the fields and labels. The visibility rules are applied after
    /// the plain values so they can override them.
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> res, GetCharacterProfileRespons.CharacterProfileInfo prof, string teamName, bool _isLeader, int in_tournament_no) {

        result = res;

        while(true) {

            profile = prof;
            myTeamName = teamName;
            tournament_no = in_tournament_no;
            LeftTitleLabel.text  = profile.character_name;
            // Formatting with "{0}" gives the same text as ToString for the character number.
            IDLabel.text         = string.Format("{0}", profile.character_no);
            LevelLabel.text      = profile.level.ToString();
            JobLabel.text        = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(profile.job_no);
            // Writes the inspection index as a money amount. It is overwritten just below when the
            // profile is not released.
            InspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(profile.inspection_index, false);
            GuildLabel.text      = profile.guild_name;
            MessageLabel.text    = profile.message;
            isLeader             = _isLeader;
            
            // 公開されていない場合は鑑定指数を表示させない
            if (profile.release_enabled == false) {
                // Replaces the index with a fixed table string, so the real value is not shown for
                // unreleased profiles.
                InspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.Base3343);
            }

            // リーダーでなければ強制脱退ボタンは表示させない
            if (isLeader == false) {
                // Only ever hides the button. For leaders it stays in whatever state the prefab
                // gives it.
                ForcedLeaveButtonObj.SetActive(false);
            }
            
            break;
        }
    }

    /// <summary>
    /// Starts InitTask and returns its Coroutine handle.
    /// </summary>
    private Coroutine Init(Action<GameConstants.WindowResult> res, OfficialPvPteamMemberData data, string teamName, bool _isLeader, int in_tournament_no ) {

        return StartCoroutine(InitTask(res, data, teamName, _isLeader, in_tournament_no));
    }

    IEnumerator InitTask(Action<GameConstants.WindowResult> res, OfficialPvPteamMemberData data, string teamName, bool _isLeader, int in_tournament_no) {

        result = res;

        while (true) {

            isLeader = _isLeader;
            myTeamName = teamName;

            // The connect dialog stays up across the server round trip and is removed only after
            // the labels are filled.
            CommonUtilBase.CreateConnectDialog();

            // キャラクター情報が取れるまで
            yield return CommonApi.GetCharacterProfileStart((prof) => profile = prof, data.char_no);
            
            // The fetch callback assigned profile before the yield returned, so these reads see
            // the fetched data.
            LeftTitleLabel.text  = profile.character_name;
            IDLabel.text         = profile.character_no.ToString();
            LevelLabel.text      = profile.level.ToString();
            JobLabel.text        = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(profile.job_no);
            InspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(profile.inspection_index, false);
            GuildLabel.text      = profile.guild_name;
            MessageLabel.text    = profile.message;
            // The tournament number is stored only after the fetch, alongside the labels.
            tournament_no        = in_tournament_no;

            // リーダーでなければ強制脱退ボタンは表示させない
            if (isLeader == false) {

                // Same leader rule as the synchronous Init, applied here before the release check.
                ForcedLeaveButtonObj.SetActive(false);
            }
            
            // 公開されていない場合は鑑定指数を表示させない
            if(profile.release_enabled == false) {

                InspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.Base3343);
            }

            // Removes the dialog opened above once the window content is complete.
            CommonUtilBase.DeleteConnectDialog();
            
            break;
        }

        yield break;
    }



    /// <summary>
    /// The base setup runs first, then the fixed captions, then the focus registration. None of
    /// these depend on the profile.
    /// </summary>
    protected override void Awake() {

        base.Awake();

        SetText();

        SetFocus();
        
    }

    /// <summary>
    /// Fills the fixed caption labels from the string table. The per-character values are written
    /// by Init.
    /// </summary>
    private void SetText() {

        IDTextLabel.text            = StringTable.GetStringTable(StringTable.TableData.Base689);           // ID
        JobTextLabel.text           = StringTable.GetStringTable(StringTable.TableData.Base665);           // 職業
        GuildTextLabel.text         = StringTable.GetStringTable(StringTable.TableData.Base666);           // ギルド
        MessageTextLabel.text       = StringTable.GetStringTable(StringTable.TableData.Base667);           // 一言
        RightTitleLabel.text        = StringTable.GetStringTable(StringTable.TableData.Base668);           // プロフィール
        ApplyButtonLabel.text       = StringTable.GetStringTable(StringTable.TableData.Base670);           // フレンド申請
        ForcedLeaveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Base583);           // 強制脱退
        BackButtonLabel.text        = StringTable.GetStringTable(StringTable.TableData.Base001);           // [戻る]
        InspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Base3342);

    }

    /// <summary>
    /// フレンド申請開始
    /// </summary>
    private void FriendApplyExec() {

        // Hides this window while the friend input dialog is open. A cancel shows it again, and a
        // completed request destroys it.
        this.gameObject.SetActive(false);

        FriendInputExec.Create(
                            (res, message) => {

                                // A false result means the user cancelled, so the profile window
                                // is shown again and no request is sent.
                                if(res == false) {

                                    this.gameObject.SetActive(true);
                                    return;
                                }


                                // Passes the typed message through ReplaceInvalidChars before it
                                // is sent with the request.
                                string ss = CommonUtilBase.ReplaceInvalidChars(message);

                                // When the friend request task completes, the window reports OK
                                // and destroys itself.
                                FriendManager.m_inst.FriendApplyTask(profile.character_no, profile.character_name, ss, () => {

                                    result(GameConstants.WindowResult.OK);
                                    Destroy(this.gameObject);
                                });
                            },
                            StringTable.GetStringTable(StringTable.TableData.Base670),
                            string.Format(StringTable.GetStringTable(StringTable.TableData.Base428), LeftTitleLabel.text),
                            StringTable.GetStringTable(StringTable.TableData.Base429) + "\n",
                            StringTable.GetStringTable(StringTable.TableData.Base431)
        );

    }

    /// <summary>
    /// 強制脱退開始
    /// </summary>
    /// <returns></returns>
    IEnumerator ForcedLeaveExec() {

        // The connect dialog covers the forced-secession request. The callback removes it before
        // showing either outcome.
        CommonUtilBase.CreateConnectDialog();

        // 強制脱退処理
        yield return CommonApi.OPvPForcedSecession(
            (res) => {

                CommonUtilBase.DeleteConnectDialog();

                // On success the caller gets OK after the user dismisses the message. Any other
                // result code reports Cancel. Either way the window closes.
                if(res == ServerApiResult.GAMEAPIRESULT_OK) {

                    OkWindowExec.Create(
                        (o_res) => {

                            result(GameConstants.WindowResult.OK);
                            Destroy(this.gameObject);
                        }, StringTable.GetStringTable(StringTable.TableData.Base3338), string.Format(StringTable.GetStringTable(StringTable.TableData.Base3340), profile.character_name)
                    );



                }else {

                    OkWindowExec.Create(
                        (o_res) => {

                            result(GameConstants.WindowResult.Cancel);
                            Destroy(this.gameObject);
                        }, StringTable.GetStringTable(StringTable.TableData.Base3338), StringTable.GetStringTable(StringTable.TableData.Base3341)
                    );
                }
            },
            myTeamName, profile.character_no, profile.character_name, tournament_no
        );
    }

    /// <summary>
    /// 押されたボタンに対する対応
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component) {

        // Each click starts its own OnClickTask coroutine.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// ボタンに対する処理(Taskver)
    /// </summary>
    /// <param name="component"></param>
    /// <returns></returns>
    protected virtual IEnumerator OnClickTask(GameObject component) {

        while (true) {

            // Dispatches on the clicked GameObject's name, so these strings must match the button
            // names in the prefab. Unknown names do nothing.
            switch (component.name) {

                case "ApplyButton":     // フレンド申請ボタン押下時

                    // フレンド申請
                    FriendApplyExec();
                    break;

                case "ForceLeaveButton":    // 強制脱退ボタン押下時

                    // 確認ダイアログ
                    YesNoExec.Create(
                        (res) => {
                            // Choosing No leaves the profile window open and unchanged.
                            if (res == false) {
                                return;
                            }
                            // Yes starts the forced-leave request, which closes the window when
                            // the user acknowledges the outcome.
                            StartCoroutine(ForcedLeaveExec());
                        },
                        StringTable.GetStringTable(StringTable.TableData.Base3338),
                        string.Format(StringTable.GetStringTable(StringTable.TableData.Base3339), LeftTitleLabel.text)
                    );
                    break;

                case "BackButton":    // [戻る]ボタン押下時

                    // Back reports Cancel and closes the window.
                    result(GameConstants.WindowResult.Cancel);
                    Destroy(this.gameObject);

                    break;
                default:
                    break;
            }

            break;
        }

        // Yields one frame after the chosen action has been dispatched.
        yield return null;
    }
    
    public override void OnBackKey() {

        // While an overlay panel exists, the back key is ignored so it does not close this window
        // underneath the overlay.
        if (OverlayUiPanelControl.isExist == true) {
            return;
        }

        // The back key reports Cancel and closes the window, the same as the Back button.
        result(GameConstants.WindowResult.Cancel);

        Destroy(this.gameObject);

        return;
    }


    private void SetFocus() {
        // Registers the buttons from GetFocusObjList for vertical focus navigation, in list order.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
    }


    /// <summary>
    /// Focus order is friend request, forced leave, then back. The apply and back buttons are found
    /// as the parents of their labels.
    /// </summary>
    public List<GameObject> GetFocusObjList() {
        var focusList = new List<GameObject>();
        focusList.Add(ApplyButtonLabel.transform.parent.gameObject);
        focusList.Add(ForcedLeaveButtonObj);
        focusList.Add(BackButtonLabel.transform.parent.gameObject);
        return focusList;
    }
}
