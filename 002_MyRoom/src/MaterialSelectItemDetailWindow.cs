/*
 * Shows a popup with details for one weapon or armor material item and reports whether the player
 * picked it. Create instantiates the prefab, stores the result callback and calls SetInfo. SetInfo
 * records the item's unique number, then fills the labels and icons from a description coroutine
 * while a connect dialog is up. Awake sets the localized button texts, rank icons and focus order.
 * Select sends SELECTED with the stored number, while Back or the back key sends Cancel with 0.
 * Each of these invokes the callback and then destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class MaterialSelectItemDetailWindow : UiPanelControl {

	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel SelectLabel;

	[SerializeField]
	private UILabel BackLabel;

	[SerializeField]
	private UILabel ItemNameLabel;

	[SerializeField]
	private UILabel ItemEffectLabel;
	
	[SerializeField]
	private UISprite ItemTexture;

	[SerializeField]
	private UISprite FrameTexture;

	[SerializeField]
	private UISprite ElementIcon;

	[SerializeField]
	private UIGrid m_RankRoot;

	[SerializeField]
	private UILabel m_SlashLabel;

	[SerializeField]
	private UILabel ItemDetailLabel;

	[SerializeField]
	private GameObject DetailWindow;

	/// <summary>
	/// Set by SetInfo before the description loads, so Select returns the right number even if the
	/// coroutine has not finished.
	/// </summary>
	private long selectUniqyeID;

	protected ItemBarCommonParts CommonParts;
	/// <summary>
	/// Invoked by each close path before Destroy, so it must be non-null when a button or the back
	/// key is handled.
	/// </summary>
	private System.Action<GameConstants.WindowResult,long> result;

	private UIFocusableComponent m_FocusCom;
	public static MaterialSelectItemDetailWindow Create( System.Action<GameConstants.WindowResult, long> res, CreateMaterialSelectWindow.WeaponItemInfo info)
	{	//生成処理
		// The callback is assigned before SetInfo so the window can report as soon as it is
		// interactive.
		MaterialSelectItemDetailWindow window = CommonApiBase.CreateUi("UI/Common/Window/MaterialSelectItemDetailWindow", "MaterialSelectItemDetailWindow").GetComponent<MaterialSelectItemDetailWindow>();
		window.result = res;
		window.SetInfo(info);

		return window;
	}
	public static MaterialSelectItemDetailWindow Create( System.Action<GameConstants.WindowResult, long> res ,CreateMaterialSelectWindow.ArmorItemInfo info)
	{	//生成処理
		MaterialSelectItemDetailWindow window = CommonApiBase.CreateUi("UI/Common/Window/MaterialSelectItemDetailWindow", "MaterialSelectItemDetailWindow").GetComponent<MaterialSelectItemDetailWindow>();
		window.result = res;
		window.SetInfo(info);

		return window;
	}

	protected override void Awake() {
		base.Awake();

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MaterialSelect_Window_Title);
		SelectLabel.text = StringTable.GetStringTable(StringTable.TableData.MaterialSelect_Window_Select_Label);
		BackLabel.text = StringTable.GetStringTable(StringTable.TableData.MaterialSelect_Window_Back_Label);

		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

		// Runs after the labels are set, because the focus list uses the parents of SelectLabel
		// and BackLabel.
		SetFocus();
	}

	public void SetInfo(CreateMaterialSelectWindow.WeaponItemInfo info)
	{
		selectUniqyeID = info.bag.itemUniqueNo;
		// Paired with DeleteConnectDialog at the end of the description callback.
		CommonUtilBase.CreateConnectDialog();
		StartCoroutine(ItemDescription.SetDescription(info.bag , 0 , (ItemDescription.ItemDescInfo dec) => 
		{
			ItemDetailLabel.text = dec.desc;
			CommonParts.SetDescription(dec);


			ItemNameLabel.text = dec.name;
			ItemEffectLabel.text = dec.param;
			// An empty icon name means the item has no element, so the icon is hidden rather than
			// left showing an earlier sprite.
			if ( dec.attIconName != string.Empty )
			{
				ElementIcon.enabled = true;
				ElementIcon.spriteName = dec.attIconName;
			}
			else
			{
				ElementIcon.enabled = false;
			}

			AtlasResources.inst.SetItemSpriteAtlas( ItemTexture , dec.iconPath );
			// Must follow SetItemSpriteAtlas, since the frame reuses whatever atlas that call gave
			// ItemTexture.
			FrameTexture.atlas = ItemTexture.atlas;
			FrameTexture.spriteName = dec.iconwakuName;

			var size = ItemDetailLabel.relativeSize;
			var localScale = ItemDetailLabel.transform.localScale;
			// The detail collider is on only when the text is taller than the window minus 10. For
			// example, height 40 at scale 2 gives 80, which fits a window scale of 100 (limit 90),
			// so the collider is off.
			if ( size.y * localScale.y <=  DetailWindow.transform.localScale.y - 10.0f)
			{
				DetailWindow.GetComponent<Collider>().enabled = false;
			}
			else
			{
				DetailWindow.GetComponent<Collider>().enabled = true;
			}

			CommonUtilBase.DeleteConnectDialog();
		}));
	}
	/// <summary>
	/// Same steps as the weapon overload, so any change must be made in both.
	/// </summary>
	public void SetInfo(CreateMaterialSelectWindow.ArmorItemInfo info)
	{
		selectUniqyeID = info.bag.itemUniqueNo;
		CommonUtilBase.CreateConnectDialog();
		StartCoroutine(ItemDescription.SetDescription(info.bag , 0 , (ItemDescription.ItemDescInfo dec) => 
		{
			ItemDetailLabel.text = dec.desc;
			CommonParts.SetDescription(dec);


			ItemNameLabel.text = dec.name;
			ItemEffectLabel.text = dec.param;
			if ( dec.attIconName != string.Empty )
			{
				ElementIcon.enabled = true;
				ElementIcon.spriteName = dec.attIconName;
			}
			else
			{
				ElementIcon.enabled = false;
			}

			AtlasResources.inst.SetItemSpriteAtlas( ItemTexture , dec.iconPath );
			FrameTexture.atlas = ItemTexture.atlas;
			FrameTexture.spriteName = dec.iconwakuName;

			var size = ItemDetailLabel.relativeSize;
			var localScale = ItemDetailLabel.transform.localScale;
			if ( size.y * localScale.y <=  DetailWindow.transform.localScale.y - 10.0f)
			{
				DetailWindow.GetComponent<Collider>().enabled = false;
			}
			else
			{
				DetailWindow.GetComponent<Collider>().enabled = true;
			}

			CommonUtilBase.DeleteConnectDialog();
		}));
	}
	public override void OnChildClick( GameObject component ) {
		StartCoroutine( OnClickTask( component ) );
	}

	IEnumerator OnClickTask( GameObject component ) {
		string name = component.name;

		// Compared against the button GameObject names; clicks on any other child do nothing.
		if( name == "ButtonSelect")
		{
			//選択しました。

			//どのUniqueIDが選ばれたかを返す
			result(GameConstants.WindowResult.SELECTED, selectUniqyeID);
			// Destroyed after the callback, so the caller receives the result before the window
			// goes away.
			Destroy(gameObject);
		}
		else if( name == "ButtonBack")
		{
			//キャンセルしました。
			result(GameConstants.WindowResult.Cancel, 0);
			Destroy(gameObject);
		}

		yield break;
	}
	public override void OnBackKey()
	{
		// Same outcome as pressing ButtonBack.
		result(GameConstants.WindowResult.Cancel, 0);
		Destroy( gameObject );
	}
	private void SetFocus()
	{
		List<GameObject> objects = new List<GameObject>();
		objects.Add(DetailWindow);
		objects.Add(SelectLabel.transform.parent.gameObject);
		objects.Add(BackLabel.transform.parent.gameObject);
		// Horizontal focus order is detail window, then Select, then Back.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(objects.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
		// The cancel key only moves focus to the Back button's object.
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject(BackLabel.transform.parent.gameObject, false);
		};
	}
}
