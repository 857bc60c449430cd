/*
 * Shows a popup for using several of one inventory item at once. Create builds the UI, Init fills
 * the item bar from the item table and sets the count range, and then the supplied use coroutine
 * is stored. The use button opens a yes/no dialog with the item name and count and hides this
 * window's children. Yes runs the supplied coroutine with the chosen count, while No, the back
 * button or the back key report Cancel; every path ends by destroying the window. While the dialog
 * is open, isWindowDisp is false, so the back key does nothing.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// アイテム複数使用画面
/// </summary>
public class ItemMultiUseWindow : UiPanelControl
{
	#region	SerializeField
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_UseButtonLabel;
	[SerializeField]
	private UILabel m_BackButtonLabel;
	[SerializeField]
	private UILabel m_TextLabel;

	[SerializeField]
	private DispItemBarBase m_DispItemBar;			// アイテム詳細

	[SerializeField]
	private CountInput m_CountInput;				// 数量入力
	#endregion

	private InventoryListResponsePacket.Bag	m_Bag;	// 選択アイテム
	private ItemElement						m_Element;

	private System.Action<GameConstants.WindowResult>									m_Result;					// 結果コールバック
	private System.Func<InventoryListResponsePacket.Bag, int, System.Collections.IEnumerator>	m_UseTask;				// 使用時通信
	private UIFocusableComponent m_FocusCom;

	// Windowが表示中ならtrue
	private bool isWindowDisp { get; set; }
	
	/// <summary>
	/// 画面生成
	/// </summary>
	public static ItemMultiUseWindow Create(System.Action<GameConstants.WindowResult> res, System.Func<InventoryListResponsePacket.Bag,int, System.Collections.IEnumerator> useTask, InventoryListResponsePacket.Bag in_Bag)
	{
		// GetComponent assumes the created prefab instance carries this component.
		ItemMultiUseWindow popupUi = CommonApiBase.CreateUi("ItemMultiUse","ItemMultiUseWindow").GetComponent<ItemMultiUseWindow>();

		popupUi.Init(res, in_Bag);
		// Init does not use m_UseTask, but it must be set before the user confirms.
		popupUi.m_UseTask = useTask;

		return popupUi;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Init(System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_Bag)
	{
		this.m_Result = res;
		
		// 選択中アイテム
		this.m_Bag		= in_Bag;
		// The element found here supplies the icon and the name for both the bar and the
		// confirmation text.
		this.m_Element	= GlobalResources.GLOBAL_RESOURCES.itemData.find( this.m_Bag.itemNo );
		
		// アイテム詳細
		this.m_DispItemBar.gameObject.SetActive( false );
		this.m_DispItemBar.NameLabel.text	= this.m_Element.jpName;
		this.m_DispItemBar.ParamLabel.text	= string.Empty;
		this.m_DispItemBar.SetItemIcon( m_Element );
		this.m_DispItemBar.ElementIconPath	= string.Empty;
		this.m_DispItemBar.CommonParts.Reset();
		this.m_DispItemBar.gameObject.SetActive( true );

		// 数量入力 
		this.m_CountInput.MinCnt	= 1;
		// With 5 items in the bag, the range is 1 to 5 and the input starts at 5.
		this.m_CountInput.MaxCnt	= this.m_Bag.itemCount;
		this.m_CountInput.NowCnt	= this.m_Bag.itemCount;
	}

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		(m_TextLabel).text = StringTable.GetStringTable(StringTable.TableData.ScreenText, 336);
		this.SetFocus();
		this.m_TitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.ScreenText, 296);
		this.m_UseButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.UiParts, 217);
		this.m_BackButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.UiParts, 1);
		isWindowDisp = true;
	}
	
	/// <summary>
	/// 使用通信
	/// </summary>
	private IEnumerator UseTask()
	{
		// NowCnt is read once here; the window is already hidden, so the count cannot change
		// afterwards.
		yield return this.m_UseTask( m_Bag, this.m_CountInput.NowCnt );

		// DestroyImmediate removes the object at once, so nothing on this component should run
		// after it.
		this.m_Result( GameConstants.WindowResult.Cancel );
		DestroyImmediate( this.gameObject );
	}
	
	/// <summary>
	/// ボタンアクション
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		StartCoroutine( OnClickTask( component ) );
	}
	
	/// <summary>
	/// ボタン
	/// </summary>
	private IEnumerator OnClickTask( GameObject component )
	{
		// Buttons are told apart by GameObject name; any other name does nothing.
		string name = component.name;
		// backbutton
		if( name == "BackButton" )
		{
			ClickBackButton();
		}
		// OKButton
		else if( name == "UseButton" )
		{
			YesNoExec.Create(
				delegate(bool res)
				{

				// Answering No closes the whole window with Cancel rather than returning to the
				// count input.
				if(!res)
				{
						ClickBackButton();
					return;
				}
				StartCoroutine(UseTask());
			},
			StringTable.GetStringTable( StringTable.TableData.ScreenText , 296 ),
			string.Format( StringTable.GetStringTable( StringTable.TableData.ScreenText , 302 ), "「"+this.m_Element.jpName+"」("+this.m_CountInput.NowCnt+"個)" ) + "" + StringTable.GetStringTable( StringTable.TableData.ScreenText , 306 )
			);

			// Children are not shown again, because both dialog outcomes end by destroying this
			// object.
			CommonUtilBase.SetChildActiveRecursively( this.gameObject, false );
			this.isWindowDisp = false;
		}

		yield break;
	}
	
	private void ClickBackButton()
	{
		this.m_Result( GameConstants.WindowResult.Cancel );
		DestroyImmediate( this.gameObject );
	}

	/// <summary>
	/// バックキーのイベント時呼ばれる
	/// </summary>
	public override void OnBackKey()
	{
		// Ignores the key while the confirmation dialog is up.
		if (!isWindowDisp)
		{
			return;
		}
		ClickBackButton();
	}
	
	/// <summary>
	/// フォーカス設定
	/// </summary>
	private void SetFocus()
	{
		// Focus moves horizontally through the count input objects, then the use button, then the
		// back button.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
	}

	/// <summary>
	/// フォーカスObjリスト取得
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> retList = new List<GameObject>();

		// 数量入力
		retList.AddRange(m_CountInput.GetFocusObjList());

		// OKボタン
		retList.Add(this.m_UseButtonLabel.transform.parent.gameObject);
		// 戻るボタン
		retList.Add(this.m_BackButtonLabel.transform.parent.gameObject);
		return retList;
	}
}
