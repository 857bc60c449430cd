/*
 * Runs the guild level-up result panel. LevelUpStart hides the panel's children and calls the
 * level-up API behind a connect dialog. On success it fills in the new-level text and the newly
 * unlocked skills, then shows the whole panel. On failure it shows an OK window with an error
 * message and then closes. Closing, whether from the back button or the back key, brings back the
 * guild status panel and waits for it to reload before this panel is deactivated.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ギルドレベルアップ演出用ｸﾗｽ
/// </summary>
public class GuildLevelUpExec : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_GuildLvUpLabel;
    [SerializeField]
    private UILabel m_OKBtnLabel;
    [SerializeField]
    private UILabel m_enableSkillLabel;
    [SerializeField]
    private UIDraggablePanel m_enableSkillInfoPanel;

    /// <summary>
    /// Set to true only while the error window from LevelUpStart is open, so OnBackKey cannot start
    /// a second close during that time.
    /// </summary>
    private bool m_backEventSkip = false;

    // ヘッダ
    private const string HEADER = "・";
    // フッダ
    private const string FOOTER = "\n";

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // 各ラベルに文言を設定する
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.StringTable_949);
        m_OKBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.StringTable_951);

        // The panel starts hidden and is shown again only by LevelUpStart after an OK result.
        this.AllWindowOnOff(false);
        SetFocus();
    }

    /// <summary>
    /// レベルアップ演出開始
    /// </summary>
    public IEnumerator LevelUpStart()
    {
        // ギルドのレベル情報を取得
        GuildStatusExec _status = GuildManager.m_inst.guildMenu.guildStatus;
        // Read before the API call, so lv is the level before the level-up. The label shows lv + 1
        // (a level of 3 displays 4), while the wording lookup uses lv itself.
        int lv = _status.GuildLv;

        // Children stay hidden while the request is in flight, so no partial content is visible.
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

        // レベルアップ通信
        CommonUtilBase.CreateConnectDialog();
        ServerApiResult _result = ServerApiResult.None;
        // The callback stores the result code. If it never runs, _result stays None and is handled
        // as a non-OK result.
        yield return CommonApi.GuildLevelUpStart(delegate (int _arg0)
        {
            _result = (ServerApiResult)_arg0;
        });

        if (_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // 文言を設定する
            m_GuildLvUpLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.StringTable_950), lv + 1);

            // レベルアップ時に追加解放されたスキルを取得する
            string lvUpTableName = string.Empty;
            int[] lvUpSkillArray = null;
            // レベルアップ文言の取得
            GlobalResources.GLOBAL_RESOURCES.guildRankUpData.find_WordingInfo(lv, ref lvUpTableName, ref lvUpSkillArray);
            m_enableSkillLabel.text = CreateLevelUpString(lvUpTableName, lvUpSkillArray);
        }

        CommonUtilBase.DeleteConnectDialog();
        // Waits one frame after removing the connect dialog before showing the panel or the error
        // window.
        yield return null;

        if (_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // 表示OK
            this.AllWindowOnOff(true);
        }
        else
        {
            string _title = StringTable.GetStringTable(StringTable.TableData.StringTable_949);
            string _message = string.Empty;
            // FAIL gets message 952; every other non-OK code, None included, gets message 953.
            if (_result == ServerApiResult.GAMEAPIRESULT_FAIL)
            {
                _message = StringTable.GetStringTable(StringTable.TableData.StringTable_952);
            }
            else
            {
                _message = StringTable.GetStringTable(StringTable.TableData.StringTable_953);
            }

            // Set before waiting on the OK window, so back-key presses are ignored until this
            // coroutine finishes.
            m_backEventSkip = true;
            yield return GuildManager.CreateOkWindowTask(_title, _message);

            // ウィンドウを閉じる。
            yield return this.WindowClose();
        }

        // Runs on both the success and error paths; it scrolls the skill list back to its start
        // and clears the back-key block.
        m_enableSkillInfoPanel.ResetPosition();
        m_backEventSkip = false;
    }

    /// <summary>
    /// レベルアップ時のスキル開放情報を文字列にして返す
    /// </summary>
    /// <param name="_table_name"></param>
    /// <param name="_skill_array"></param>
    /// <returns></returns>
    private string CreateLevelUpString(string _table_name, int[] _skill_array)
    {
        // 解放文言を取得する
        string _result = StringTable.StringTableGetValue(_table_name);

        string _level_up_string = string.Empty;

        // 配列を文字列に変換
        switch (_table_name)
        {
            case "UI_GUILD_LVUP_SKILL_DESC01":
            case "UI_GUILD_LVUP_SKILL_DESC02":
                _level_up_string = string.Format(_result, GuildUtil.ConvertGuildSkillString(_skill_array, HEADER, FOOTER));
                break;
            case "UI_GUILD_LVUP_SKILL_DESC03":
            case "UI_GUILD_LVUP_SKILL_DESC04":
                _level_up_string = string.Format(_result, GuildUtil.ConvertGuildSkillString(_skill_array, HEADER, "/"));
                break;
            default:
                _level_up_string = _result;
                break;
        }

        return _level_up_string;
    }

    /// <summary>
    /// ウィンドウ表示の変更
    /// </summary>
    /// <param name="_b"></param>
    private void AllWindowOnOff(bool _b)
    {
        CommonUtilBase.SetActiveRecursively(this.gameObject, _b);
    }

    /// <summary>
    /// ウィンドウ閉じる
    /// </summary>
    private IEnumerator WindowClose()
    {
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
        // The status panel is made active before InitInfo runs, because the reload works on that
        // panel.
        CommonUtilBase.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildStatus.gameObject, true);

        // ギルドのステータスを再取得
        yield return GuildManager.m_inst.guildMenu.guildStatus.InitInfo();

        // This panel is deactivated only after the status reload has finished.
        this.AllWindowOnOff(false);
    }

    /// <summary>
    /// 渡したゲームオブジェクトに対して動作を実行
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        this.StartCoroutine(this.OnClickTask(component));
    }

    /// <summary>
    /// onClick処理のTask
    /// </summary>
    /// <param name="component"></param>
    /// <returns></returns>
    private IEnumerator OnClickTask(GameObject component)
    {
        string _objName = component.name;

        // Only a click on the object named "BackButton" closes the panel; clicks on any other
        // object do nothing.
        if (_objName == "BackButton")
        {
            yield return this.WindowClose();
        }

        yield break;
    }

    /// <summary>
    /// バックキークリック時の動作
    /// </summary>
    public override void OnBackKey()
    {
        if (m_backEventSkip)
        {
            return;
        }
        this.StartCoroutine(this.WindowClose());
    }

    /// <summary>
    /// クリック時のフォーカス設定
    /// </summary>
    private void SetFocus()
    {
        // フォーカスを設定したいオブジェクトのリストを作成します。
        List<GameObject> _list = new List<GameObject>();
        // The focus targets are the child named "all_w184_4_a" and the OK button, which is the
        // parent of its label.
        _list.Add(this.transform.Find("all_w184_4_a").gameObject);

        // 閉じるボタン
        _list.Add(m_OKBtnLabel.transform.parent.gameObject);

        // リストからフォーカスを設定します
        UIFocusableComponent.CreateAndSetFocus(_list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }
}
