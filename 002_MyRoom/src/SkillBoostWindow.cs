/*
 * Shows a confirmation window for boosting one selected skill and reports the user's choice
 * through a callback. Create instantiates the window prefab, and Init fills in the labels, reading
 * the boost duration from the skill's buff table. Choosing Yes runs BoostTask as a coroutine. It
 * checks the skill's job-experience cost against the player's current value, sends the use
 * request, stores the returned job experience, and then replaces this window with an OK window
 * that shows the outcome. No and the back key report NO at once. Every path goes through m_Result,
 * so Init must have set it before any click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillBoostWindow : UiPanelControl
{

    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_BoostButtonLabel;
    [SerializeField] private UILabel m_CancelButtonLabel;
    [SerializeField] private UILabel m_DescLabel;
    [SerializeField] private UILabel m_MessageLabel;

    private SkillItemElement m_SelectSkill;

    private Action<GameConstants.WindowResult> m_Result;

    /// <summary>
    /// 画面を作成
    /// </summary>
    /// <param name="selectEle"></param>
    /// <returns></returns>
    public static SkillBoostWindow Create(Action<GameConstants.WindowResult> result,SkillItemElement selectEle)
    {
        // Unity runs Awake, and with it SetFocus, while the prefab is being instantiated, before
        // Init runs. Focus setup must therefore rely only on serialized references, never on state
        // that Init sets.
        SkillBoostWindow panel = CommonApiBase.CreateUi("BhvUiWindow", "Window.sprefab").GetComponent<SkillBoostWindow>();
        panel.Init(result, selectEle);
        return panel;
    }

    protected override void Awake()
    {
        base.Awake();
        SetFocus();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="result"></param>
    /// <param name="selectEle"></param>
    private void Init(Action<GameConstants.WindowResult> result, SkillItemElement selectEle)
    {

        m_Result = result;
        // テキスト
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SkillBoostWindow_Title);
        m_BoostButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SkillBoostWindow_RightButton);
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UiOkWindow_CancelButton);

        // This fallback is shown when the buff table is missing or empty.
        int boostTime = 5;
        m_SelectSkill = selectEle;

        var boostTable = GlobalResources.GLOBAL_RESOURCES.buffExData.find(selectEle.skillboost_buff_id);

        if (boostTable != null && boostTable.list.Count > 0)
        {
            // Only the first entry is read here, and integer division truncates: an effect_time of
            // 330 displays as 5. ClientBoostTask uses the largest effect_time across all entries
            // instead, so the two can differ.
            boostTime = boostTable.list[0].effect_time / 60;
        }

        m_DescLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SkillBoostWindow_DescMessage), boostTime);
        m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.SkillBoostWindow_completeMessage);

    }

    /// <summary>
    /// ブーストタスク
    /// </summary>
    /// <returns></returns>
    private IEnumerator BoostTask()
    {
        // メッセージ
        string titleMsg = string.Empty;
        // 金銭・ジェム足りてるか
        bool isEnough = m_SelectSkill.skillboost_cost_jexp <= PlayerController.inst.playerStatus.jobExperience;

        if (isEnough)
        {
            SkillBoostUseResponsePacket res_packet = null;

            // The coroutine waits here until the exchange finishes; res_packet is filled only
            // through the callback.
            yield return NetManager.inst.ExchangePacket<SkillBoostUseResponsePacket>(
                                    (obj) => res_packet = obj,
                                    new SkillBoostUseRequestPacket(m_SelectSkill.skill_item_no));

            if (m_SelectSkill.japanese_name.Contains(""))
            {
                titleMsg = "" + m_SelectSkill.japanese_name + "";
            }
            else
            {
                titleMsg = "" + m_SelectSkill.japanese_name + "" + m_SelectSkill.skill_level + "";
            }

            // Only a server OK result updates local state; any other result just picks the failure
            // message.
            if (res_packet.Result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                ClientBoostTask();
                // Job experience is taken from the server response whenever the server reports success.
                PlayerController.inst.playerStatus.jobExperience = res_packet.JobExp;

                titleMsg = string.Format(StringTable.GetStringTable(StringTable.TableData.SkillBoostWindow_SuccessMessage), titleMsg);
            }
            else
            {
                // 失敗
                titleMsg = string.Format(StringTable.GetStringTable(StringTable.TableData.SkillBoostWindow_FailedMessage), titleMsg);
            }
        }
        else
        {
            // 金銭・ジェム足りてない
            titleMsg = StringTable.GetStringTable(StringTable.TableData.SkillBoostWindow_ShortageMessage);
        }

        // The window is hidden rather than destroyed, so this object stays alive while the OK
        // window is open. The callback below can then still reach m_Result and gameObject.
        gameObject.SetActive(false);

        OkWindowExec.Create(
            (res) =>
            {
                // YES is reported on success, on server failure and on shortage alike. Callers
                // learn only that the user went through the boost path.
                m_Result.Invoke(GameConstants.WindowResult.YES);
                UnityEngine.Object.Destroy(gameObject);
            },
            StringTable.GetStringTable(StringTable.TableData.SkillBoostWindow_Title),
            titleMsg);
    }

    /// <summary>
	/// クライアントスキルブーストの使用
	/// </summary>
	/// <returns>true ブースト可能 false ブースト不可能</returns>
    private bool ClientBoostTask()
    {
        // Builds a SkillBoostInfo whose time is the largest effect_time among the table's entries.
        // For entries of 300 and 600, time is 600. Returns false only when the buff table is
        // missing.
        var targetTable = GlobalResources.GLOBAL_RESOURCES.buffExData.find(m_SelectSkill.skillboost_buff_id);
        if (targetTable == null)
        {
            return false;
        }
        int getValue = 0;
        foreach (BuffExElement bufEx in targetTable.list)
        {
            // ブースト効果時間取得
            getValue = Math.Max(bufEx.effect_time, getValue);
        }
        SkillBoostInfo info = new SkillBoostInfo();
        info.skill_item_no = m_SelectSkill.skill_item_no;
        info.time = getValue;
        info.is_cooldown = false;

        return true;
    }

    /// <summary>
    /// 子コンポーネントのクリックイベント
    /// </summary>
    /// <param name="component">子コンポーネント</param>
    public override void OnChildClick(GameObject component)
    {
        // The click is handled as a coroutine because the Yes path waits on a network exchange.
        StartCoroutine(OnClickTask(component));
    }

	/// <summary>
	/// クリック処理
	/// </summary>
	/// <param name="component">クリックしたコンポーネント</param>
	public IEnumerator OnClickTask(GameObject component)
    {
        string targetName = component.name;
        // Buttons are told apart by their GameObject names. A click on any other child does
        // nothing.
        if (targetName == "m_YesButton")
        {
            //YesButtonがクリックされた場合
            yield return BoostTask();
        }
        else if (targetName == "m_NoButton")
        {
            //NoButtonがクリックされた場合
            m_Result.Invoke(GameConstants.WindowResult.NO);
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    /// <summary>
    /// バックキーが押された
    /// </summary>
    public override void OnBackKey()
    {
        // While an overlay is shown, the back key is left to it, and this window neither reports
        // nor closes.
        if (OverlayUiPanelControl.isExist)
        {
            // オーバーレイが表示中はそちらに任せる
            return;
        }

        // No
        m_Result.Invoke(GameConstants.WindowResult.NO);
        UnityEngine.Object.Destroy(gameObject);
    }

    private void SetFocus()
    {
        // The parents of the two button labels are taken as the focus targets, boost first and
        // cancel second, and are moved through vertically.
        UIFocusableComponent.CreateAndSetFocus(new GameObject[]{
            m_BoostButtonLabel.transform.parent.gameObject,
            m_CancelButtonLabel.transform.parent.gameObject},
            UIFocusableComponent.OperationMode.VERTICAL, gameObject);
    }
}
