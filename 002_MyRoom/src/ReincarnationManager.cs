/*
 * Runs the reincarnation screen flow: Create makes a host GameObject carrying this component, and
 * Start (run as a coroutine) shows a one-time explanation dialog, builds three windows, links each
 * back to this manager and leaves only the first visible. m_nowWindow holds whichever window is
 * currently shown, and every Change method hides it, reassigns it and shows the target. Moving to
 * the confirmation window first asks the server, under a connect dialog, whether reincarnation is
 * allowed. Executing sends the request with the item count set through UseCostItemNum, refreshes
 * player data on success, reports the outcome in an OK dialog and then Close destroys everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Defines the <see cref="ReincarnationManager" />
/// 転生画面の管理クラス
/// </summary>
public class ReincarnationManager : MonoBehaviour
{
    //! 転生確認画面
    private ReincarnationWindow m_reinWindow;
    //! 転生を実行する確認画面
    private ReincarnationConfirmationWindow m_reinConfirmationWindow;
    //! 転生が完了した演出を表示する画面
    private ReincarnationCountWindow m_reinCountWindow;
    //! 今表示している画面
    private GameObject m_nowWindow;
    //! 転生に使うアイテムの個数(999以上を転生に使おうとすると表示がバグるのでその回避用に作成中)うまく動かなかったので止めた
    private int useCostItemNum;


    /// <summary>
    /// Write-only; the value is read only when the execute request is built, and stays 0 if never
    /// set.
    /// </summary>
    public int UseCostItemNum { set { useCostItemNum = value; } }

    /// <summary>
    /// Creates an instance of the <see cref="ReincarnationManager"/> class.
    /// </summary>
    /// <returns>The <see cref="GameObject"/>.</returns>
    public static GameObject Create()
    {
        var reinManager = new GameObject(Module.gxp<string>(0x1C751C14));
        return (reinManager.AddComponent<ReincarnationManager>()).gameObject;
    }


    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns>The <see cref="IEnumerator"/></returns>
    IEnumerator Start()
    {
        //初回のみ転生の説明を表示する
        if (!PlayerPrefs.HasKey(Module.gxo<string>(0xB84E340D)))
        {
            // Setting the key right away means the explanation appears only on the first visit,
            // even if the dialog is never dismissed.
            PlayerPrefs.SetInt(Module.gxo<string>(0xB84E340D), 1);

            OKWindow win = OKWindow.Create();
            win.SetText(StringTable.GetStringTable((StringTable.TableData)5287), StringTable.GetStringTable((StringTable.TableData)5326));
            win.SetButtonText(StringTable.GetStringTable((StringTable.TableData)10));
            win.SetModal();

            // The OK window counts as closed once its GameObject goes inactive, so this polls once
            // per frame until then.
            while (win.gameObject.activeSelf)
            {
                yield return null;
            }
            Destroy(win.gameObject);
        }

        //現在の画面が初期化時は確認画面以外を表示しない
        m_reinWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxm<string>(0x37528FEA)).GetComponent<ReincarnationWindow>();
        m_reinWindow.Manager = this;
        m_reinWindow.gameObject.SetActive(true);
        m_reinConfirmationWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxo<string>(0xBEB63B60)).GetComponent<ReincarnationConfirmationWindow>();
        m_reinConfirmationWindow.Manager = this;
        m_reinConfirmationWindow.gameObject.SetActive(false);
        m_reinCountWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxl<string>(0x40F84FF8)).GetComponent<ReincarnationCountWindow>();
        m_reinCountWindow.Manager = this;
        m_reinCountWindow.gameObject.SetActive(false);


        // The first window counts as current, so the first Change call hides it.
        m_nowWindow = m_reinWindow.gameObject;
    }

    /// <summary>
    /// 転生確認画面から転生確認に遷移する
    /// </summary>
    public void ChangeReincarnationExecWindow()
    {
        m_nowWindow.SetActive(false);
        // The confirmation window is only recorded here, not shown; it is activated later by the
        // CheckCondition callback, after the server check.
        m_nowWindow = m_reinConfirmationWindow.gameObject;
        StartCoroutine(ChangeReincarnationExecWindowInternal());
    }


    /// <summary>
    /// Changes the reincarnation exec window internal.
    /// </summary>
    /// <returns>The <see cref="IEnumerator"/></returns>
    public IEnumerator ChangeReincarnationExecWindowInternal()
    {
        CommonUtilBase.CreateConnectDialog();

        bool canRein = false;

        // canRein starts false, so if the callback never runs, the check counts as a refusal.
        yield return m_reinConfirmationWindow.CanDoReincarnation((bool _canRein) =>
        {
            canRein = _canRein;
        });

        if (canRein)
        {
            // CheckCondition returns an IEnumerator started as its own coroutine; the connect
            // dialog stays up until its callback removes it and shows the confirmation window.
            var condition = m_reinConfirmationWindow.CheckCondition(() =>
            {
                CommonUtilBase.DeleteConnectDialog();
                m_nowWindow.SetActive(true);


            });
            StartCoroutine(condition);

            // Ends here so the refusal dialog below runs only when canRein is false.
            yield break;
        }

        CommonUtilBase.DeleteConnectDialog();

        //条件を所持していない
        var win = OKWindow.Create();

        win.SetText(StringTable.GetStringTable((StringTable.TableData)5287), StringTable.GetStringTable((StringTable.TableData)5295));
        win.SetButtonText(StringTable.GetStringTable((StringTable.TableData)10));

        while (win.gameObject.activeSelf)
        {
            yield return null;
        }

        Destroy(win.gameObject);
        // At this point m_nowWindow is the hidden confirmation window, so the switch re-shows the
        // first window.
        ChangeReincarnationWindow();
    }

    /// <summary>
    /// 確認画面から転生画面に戻す
    /// </summary>
    public void ChangeReincarnationWindow()
    {

        m_nowWindow.SetActive(false);
        m_nowWindow = m_reinWindow.gameObject;
        m_nowWindow.SetActive(true);
    }

    /// <summary>
    /// 確認画面から転生完了画面に行く
    /// </summary>
    public void ChangeReincarnationCountWindow()
    {
        m_nowWindow.SetActive(false);
        m_nowWindow = m_reinCountWindow.gameObject;
        // m_nowWindow.gameObject is the same object as m_nowWindow.
        m_nowWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// 転生に実行
    /// </summary>
    public void ReincarnationExc()
    {
        // Returns at once; the server work and the result dialog run in the coroutine.
        StartCoroutine(ReincarnationExce());
    }


    /// <summary>
    /// Closes this instance
    /// 転生実行中に再度ボタンを押されて多重でリクエストされないように、サーバーから完了したのレスポンスが返って来るまでUIのオブジェクトを削除しない
    /// </summary>
    public void Close()
    {
        //生成しているものを削除
        if (m_reinWindow != null)
        {
            // The null checks let Close run even if Start has not yet created every window.
            Destroy(m_reinWindow.gameObject);
        }
        if (m_reinConfirmationWindow != null)
        {
            Destroy(m_reinConfirmationWindow.gameObject);
        }
        if (m_reinCountWindow != null)
        {
            Destroy(m_reinCountWindow.gameObject);
        }
        //Managerを削除
        Destroy(gameObject);

       
    }

    // 転生実行処理
    private IEnumerator ReincarnationExce()
    {
        // Hiding rather than destroying the window keeps its buttons unusable until the server
        // replies.
        m_nowWindow.SetActive(false);
        CommonUtilBase.CreateConnectDialog();

        // Starting at FAIL means a missing callback is handled like a server failure.
        ServerApiResult packetResult = ServerApiResult.GAMEAPIRESULT_FAIL;
        // Mathf.Min caps the count at the short maximum before the cast, e.g. 40000 is sent as
        // 32767; negative values pass through unchanged.
        yield return CommonApi.ReincarnationExecStart((ReinCarnationExecResponsePacket obj) =>
        {
            packetResult = obj.result;
        }, (short)Mathf.Min(useCostItemNum, 32767));

        if (packetResult == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // An empty array keeps bagList non-null if the inventory callback never runs.
            InventoryListResponsePacket.Bag[] bagList = new InventoryListResponsePacket.Bag[0];
            yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket response) =>
            {
                bagList = response.inBag;
            });

            EquipListResponsePacket eqPacket = null;
            yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
            delegate (EquipListResponsePacket obj)
            {
                eqPacket = obj;
            },
            new EquipListRequestPacket()
            {
            });

            // Each refresh step is yielded in turn, so the avatar is built only after inventory
            // and equipment are both fetched.
            yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck();

            // Running these on GameSystem.inst ties the coroutines to that object rather than to
            // this manager.
            yield return GameSystem.inst.StartCoroutine(AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst, eqPacket, bagList));


            yield return GameSystem.inst.StartCoroutine(PlayerController.inst.LoadSkillBoostList());

            PlayerController.inst.LifeBarUpdate(false, true);
            QuestUtil.ResetNewAcceptQuestList();
        }

        CommonUtilBase.DeleteConnectDialog();

        var win = OKWindow.Create();

        // On failure no refresh ran, so only the error text is shown.
        if (packetResult != ServerApiResult.GAMEAPIRESULT_OK)
        {
            //装備情報取得前、アイテム情報取得前処理を行うと処理でエラーが発生するため、画面の表示を書き換えるだけにする
            win.SetText(StringTable.GetStringTable((StringTable.TableData)5287), StringTable.GetStringTable((StringTable.TableData)5309));
        }
        else
        {
            EffectManager.inst.StartSuccessEffect();
            UISoundManager.PlaySound(UISoundManager.SoundType.JobChange);

            // The success text is formatted with the player's name.
            win.SetText(StringTable.GetStringTable((StringTable.TableData)5287), string.Format(StringTable.GetStringTable((StringTable.TableData)5308), PlayerController.inst.fieldPlayer.playerName));
        }

        while (win.gameObject.activeSelf)
        {
            yield return null;
        }

        Destroy(win.gameObject);

        // Runs on success and failure alike, and only after the result dialog is dismissed.
        this.Close();
    }



   
}
