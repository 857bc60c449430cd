/*
 * Shows the details of one target item and lets the player confirm it or go back. Awake fills the
 * fixed captions from the string table and registers the focusable buttons. InfoUpdate stores the
 * item and its bag unique info, then draws the icon, element icon, frame, name, effect, detail
 * text, rank and slot parameters. Button clicks and the back key all end in WindowClose, which
 * tells the select menu singleton to refresh and then destroys this panel.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 目標アイテム詳細画面
/// </summary>
public class QuestTargetItemDetailMenu : UiPanelControl
{
	[SerializeField] private UILabel m_titleLabel;
	[SerializeField] private UILabel m_infoLabel;
	[SerializeField] private UILabel m_selectLabel;
	[SerializeField] private UILabel m_backLabel;
	[SerializeField] private UILabel m_itemNameLabel;
	[SerializeField] private UILabel m_itemEffectLabel;
	[SerializeField] private UISprite m_itemSprite;
	[SerializeField] private UISprite m_frameSprite;
	[SerializeField] private UILabel m_itemDetailLabel;
	[SerializeField] private UISprite m_elementIcon;
	[SerializeField] private UIGrid m_rankRoot;
	[SerializeField] private UILabel m_slashLabel;

	/// <summary>
	/// Both fields are set only by InfoUpdate, and the select button reports m_uniqueInfo.UniqueID,
	/// so InfoUpdate has to run before any click.
	/// </summary>
	private ItemElement m_itemElement;
	private QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo m_uniqueInfo;

	protected ItemBarCommonParts CommonParts;

	//インスタンス作成時初期化メソッド
	protected override void Awake()
	{
		base.Awake();

		//固定テキスト設定
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.data2884);
		m_infoLabel.text = StringTable.GetStringTable(StringTable.TableData.data2885);
		m_selectLabel.text = StringTable.GetStringTable(StringTable.TableData.data2886);
		m_backLabel.text = StringTable.GetStringTable(StringTable.TableData.data2887);

		SetFocus();
	}

	public void InfoUpdate(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo)
	{
		m_itemElement = _itemElement;
		m_uniqueInfo = _uniqueInfo;

		//選択中のアイコン描画
		AtlasResources.inst.SetItemSpriteAtlas(m_itemSprite, m_itemElement.iconPath);

		//属性アイコンがない場合は描画を行わない
		m_elementIcon.enabled = m_uniqueInfo.ElementIconPath != string.Empty;

		//属性アイコンを描画する
		AtlasResources.inst.SetItemSpriteAtlas(m_elementIcon, m_uniqueInfo.ElementIconPath);

		//機種フレームの表示・非表示
		m_frameSprite.enabled = m_itemElement.isAvatarWeapon || m_itemElement.isAvatarArmor;

		//アイテムの名称
		m_itemNameLabel.text = QuestUtil.ConvertTargetItemName(m_itemElement, m_uniqueInfo);

		//アイテムの効果
		m_itemEffectLabel.text = QuestUtil.ConvertTargetItemListEffect(m_itemElement, m_uniqueInfo);

		//アイテム詳細
		m_itemDetailLabel.text = QuestUtil.ConvertTargetItemDetail(m_uniqueInfo);

		//アイテム階級
		CommonParts.GetRankIcon(m_rankRoot, m_slashLabel);

		//スロットのカスタムパラメータ取得
		CommonParts.SetInfoEx(m_uniqueInfo);
	}

	private void WindowClose()
	{
		// The select menu is refreshed before this panel is destroyed.
		QuestTargetItemSelectMenu.instance.SelectUpdate();

		//自分のウィンドウを削除
		Destroy(gameObject);
	}

	//子コンポーネントからのメッセージを受け取るメソッド
	public override void OnChildClick(GameObject component)
	{
		// The coroutine reaches its only yield at the end, so it finishes in the first step.
		StartCoroutine(OnClickTask(component));
	}

	//OnClickController処理Task
	private IEnumerator OnClickTask(GameObject component)
	{

		// Buttons are matched by GameObject name, so renaming one in the prefab silently drops its
		// action; unmatched names do nothing.
		switch (component.name)
		{

			//決定ボタン
			case "ButtonSelect":
				{
					// The ID is handed over before WindowClose, so the SelectUpdate call inside it
					// runs after the new selection is recorded.
					QuestTargetItemSelectMenu.instance.SelectUniqueID(m_uniqueInfo.UniqueID);
					WindowClose();
					break;
				}

			//戻るボタン
			case "ButtonReturn":
				{
					WindowClose();

					break;
				}
		}

		yield break;
	}
	//戻るキー処理
	public override void OnBackKey()
	{
		WindowClose();
	}

	//フォーカス設定
	private void SetFocus()
	{
		// The targets are the select button's back sprite, found by a fixed hierarchy path, plus
		// the parents of the select and back labels; Transform.Find returns null if that path
		// changes.
		List<GameObject> c_FocusObject = new List<GameObject>();

		//判定用オブジェクト要素追加
		c_FocusObject.Add(transform.Find("BgSpriteRoot/ButtonSelect/BackSprite").gameObject);
		c_FocusObject.Add(m_selectLabel.transform.parent.gameObject);
		c_FocusObject.Add(m_backLabel.transform.parent.gameObject);

		//フォーカス操作を警棒操作仕様に変更
		UIFocusableComponent.CreateAndSetFocus(c_FocusObject.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

}
