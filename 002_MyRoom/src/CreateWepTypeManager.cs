/*
 * Runs a three-step weapon creation flow in which only one window is visible at a time. Init hides
 * the caller's window and builds the weapon select, type select and confirm canvases. Each Change
 * method hides the current window, shows and initializes its target, and records it as current.
 * Close refreshes through another manager behind a connecting dialog, restores the caller's
 * window, reports END and destroys every window it created, then itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateWepTypeManager : MonoBehaviour
{
    private CreateWepConfirmWindow m_WepConfirm;
    private CreateWepSelectWindow m_WepSelect;
    private CreateWepTypeSelectWindow m_WepTypeSelect;

    private GameObject m_PreWindow;
    private GameObject m_NowWindow;

    private Action<GameConstants.WindowResult> m_Func;

    /// <summary>
    /// Static handle that Awake sets and Close clears, so it is null before Awake and after Close.
    /// </summary>
    public static CreateWepTypeManager inst;

    private void Awake()
    {
        inst = this;
    }

    /// <summary>
    /// Must run before any Change method or Close, because they use the windows and callback that
    /// are set here.
    /// </summary>
    public void Init(GameObject preWindow, Action<GameConstants.WindowResult> dst)
    {
        m_Func = (dst);
        m_PreWindow = preWindow;
        m_PreWindow.SetActive(false);

        CreateWindow();
    }

    private void CreateWindow()
    {
        // 武器選択のウィンドウを作成
        m_WepSelect = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Canvas_CreateWepSelect").GetComponent<CreateWepSelectWindow>();
        m_WepSelect.Init();

        // 武器タイプ選択のウィンドウを作成
        m_WepTypeSelect = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Canvas_CreateWepTypeSelect").GetComponent<CreateWepTypeSelectWindow>();
        // Type select and confirm start hidden, so the weapon select window is the only one
        // visible at first.
        m_WepTypeSelect.gameObject.SetActive(false);

        // 確認ウィンドウを作成
        m_WepConfirm = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Canvas_CreateWepConfirm").GetComponent<CreateWepConfirmWindow>();
        m_WepConfirm.gameObject.SetActive(false);

        // 現在のウィンドウ更新
        m_NowWindow = m_WepSelect.gameObject;
    }

    public void ChangeWepSelect()
    {
        m_NowWindow.SetActive(false);

        m_WepSelect.gameObject.SetActive(true);
        m_WepSelect.Init();

        // 現在のウィンドウ更新
        m_NowWindow = m_WepSelect.gameObject;
    }

    public void ChangeTypeSelect(InventoryListResponsePacket.Bag item, bool isUpdate)
    {
        m_NowWindow.SetActive(false);

        m_WepTypeSelect.gameObject.SetActive(true);
        m_WepTypeSelect.Init(item, isUpdate);

        // 現在のウィンドウ更新
        m_NowWindow = m_WepTypeSelect.gameObject;
    }

    public void ChangeConfirm(InventoryListResponsePacket.Bag orgItem, InventoryListResponsePacket.Bag item)
    {
        m_NowWindow.SetActive(false);

        m_WepConfirm.gameObject.SetActive(true);
        m_WepConfirm.Init(orgItem, item);

        // 現在のウィンドウ更新
        m_NowWindow = m_WepConfirm.gameObject;
    }

    public IEnumerator Close()
    {
        CommonUtilBase.CreateConnectDialog();

        // The previous window and callback wait until this refresh finishes.
        yield return CreateWindowManager.m_inst.InitExec();

        CommonUtilBase.DeleteConnectDialog();

        m_PreWindow.SetActive(true);
        m_Func(GameConstants.WindowResult.END);

        inst = null;

        Destroy(m_WepConfirm.gameObject);
        Destroy(m_WepSelect.gameObject);
        Destroy(m_WepTypeSelect.gameObject);
        Destroy(gameObject);
    }
}
