/*
 * Item selection window. Create instantiates the prefab under the UI root, initializes the
 * embedded ItemChoosePanel with inventories, filters and initial items, turns on detail move mode
 * and sets the message. Start wires the panel's events so the focus grid is rebuilt whenever a
 * list count changes. It also hides this window while the panel's user-input window is visible. A
 * child click either returns null, re-syncs the move mode or returns the chosen items; returning
 * fires ReturnEvent and then destroys the window at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 標準的なアイテム選択ウィンドウ.
/// </summary>
public class StandardItemChooseWindow : UiPanelControl
{
	[SerializeField]
	ItemChoosePanel m_ItemChoosePanel;
    /// <summary>
    /// 「選択」ボタンで返ってくるイベント.
    /// </summary>
	public event Action<ItemConsumeInfo[]> ReturnEvent;

	//===========================================================
	public bool IsDetailMoveMode
	{
		get
		{
			return this.gameObject.GetUiChildBoolValue (Module.gxl<string>(1205967747u));
		}
		set
		{
			// The setter keeps the child bool value and the panel's move mode in step: true gives
			// UserInputDetail, false gives UserInput.
			this.gameObject.SetUiChildBoolValue (Module.gxm<string>(4175735202u), value);

			m_ItemChoosePanel.ParamMoveMode = value 
				? ItemChoosePanel.MoveModes.UserInputDetail
				: ItemChoosePanel.MoveModes.UserInput ;
		}
	}

    /// <summary>
    /// 起動直後に呼ばれる処理.
    /// </summary>
	private void Start()
    {
        // イベント登録.
		m_ItemChoosePanel.AnyListItemCountChangedEvent += UpdateForcus;
		// visible true hides this window while the panel's input window is shown; false shows it
		// again.
		m_ItemChoosePanel.UserInputWindowShowEvent += (bool visible) => 
			this.gameObject.SetActive( !visible );
    }

    /// <summary>
    /// ボタンにフォーカスを当てる.
    /// </summary>
    private void UpdateForcus()
    {
        // Each row of names forms one row of the focus grid, and null entries leave cells in the
        // first row empty.
        UIUtil.SetFocusGrid(this.gameObject, new string[,]{
            { Module.gxm<string>(1434893097u), Module.gxo<string>(1261286670u), null, null, },
			{ Module.gxl<string>(1756073337u), Module.gxm<string>(114856088u), Module.gxo<string>(2793257956u), Module.gxn<string>(720489532u), },
			{ Module.gxl<string>(1205967747u), Module.gxm<string>(4175735202u), Module.gxo<string>(2237303176u), Module.gxo<string>(3542977709u), },
		}, true);
	}


    /// <summary>
    /// ボタンが押された時の処理.
    /// </summary>
    /// <param name="component">Component.</param>
    /// <remarks>Component ボタンとして作成したオブジェクト.</remarks>
	public override void OnChildClick(GameObject component)
	{
		// Backが押されたら、終了.
        if (component.name == Module.gxl<string>(547284191u))
        {
            // The event may have no subscriber, so it is checked before it is invoked.
            if (ReturnEvent != null)
            {
                // 選択を処理せずに戻る.
                ReturnEvent(null);
            }

            // The window is destroyed only after handlers have run, so they still see a live
            // window.
            DestroyImmediate(this.gameObject);
        }
        else if (component.name == Module.gxn<string>(3138779484u))
        {
			// Reads the toggle's current state rather than flipping it, so the panel's mode always
			// matches the toggle after the click.
			m_ItemChoosePanel.ParamMoveMode = this.IsDetailMoveMode 
				? ItemChoosePanel.MoveModes.UserInputDetail
				: ItemChoosePanel.MoveModes.UserInput ;
        }
        else if (component.name == Module.gxm<string>(2105570631u))
        {
            if (ReturnEvent != null)
            {
                // 選択を処理して戻る.
				ReturnEvent( m_ItemChoosePanel.GetChosenInfoList() );
            }

            DestroyImmediate(this.gameObject);
        }
    }

	//===========================================================

	/// <summary>
	/// アイテム選択ウィンドウを作成する。
	/// </summary>
	/// <param name="message">メッセージ表示</param>
	/// <param name="use_inveS">開くインベントリ</param>
	/// <param name="filterS">フィルタ情報</param>
	/// <param name="dataS">初期化アイテム</param>
	public static StandardItemChooseWindow Create( 
		string                           message, 
		InventoryType[]                  use_inveS, 
		ItemChoosePanel.FilterInfo[]     filterS,
		List<ItemConsumeInfo>            dataS = null
	)
    {
		StandardItemChooseWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(3705286695u)).GetComponent<StandardItemChooseWindow>();
		window.m_ItemChoosePanel.Init( ItemChoosePanel.MoveModes.UserInput, use_inveS, filterS, dataS );

		// Init set UserInput, and this setter call overrides it, so a new window starts in
		// UserInputDetail.
		window.IsDetailMoveMode = true;
		window.m_ItemChoosePanel.LeftMsgLabelText = message;

		return window;
	}

	/// <summary>
	/// アイテム選択ウィンドウを作成する。
	/// </summary>
	/// <param name="message">メッセージ表示</param>
	/// <param name="use_inveS">開くインベントリ</param>
	/// <param name="filterS">フィルタ情報</param>
	/// <param name="ret">返却するメソッド.</param>
	/// <param name="dataS">初期化アイテム</param>
	public static StandardItemChooseWindow Create(
		Action<ItemConsumeInfo[]>        ret,
		string                           message, 
		InventoryType[]                  use_inveS,
		ItemChoosePanel.FilterInfo[]     filterS,
		List<ItemConsumeInfo>            dataS = null
	)
	{
		StandardItemChooseWindow window = StandardItemChooseWindow.Create( message, use_inveS, filterS, dataS );
		// The callback is subscribed after Create returns, and it fires only when a return button
		// is clicked.
		window.ReturnEvent += ret;
		return window;
	}
}
