/*
 * Shows the before and after state of a piece of equipment once an upgrade has finished. Awake
 * wires up the rank icons, texts, focus and item icons. Init then reads the pre-upgrade values
 * synchronously from the manager's target item and cached packets, and waits on a coroutine that
 * fetches fresh packets for the post-upgrade values. Both snapshots go to SetBarInfo, which fills
 * the name, parameter, element, rank and experience widgets. The OK button and the back key both
 * hand control back to the manager's selection window.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Panel that compares one item's stats before and after an upgrade, with the after side marked
/// wherever a value went up.
/// </summary>
public class EQUpgradeResultWindow : UiPanelControl
{
	// 要素アイコンの名前
	const string FILL_SLOT_ICON = "Jewel_yellow"; // 埋まっていることを示す
	const string EMPTY_SLOT_ICON = "Jewel_space"; // 空を示す
	                                              // ゲームオブジェクト
	[SerializeField]
	private GameObject m_BeforeNameLabelObj;
	[SerializeField]
	private UILabel m_BeforeSlashLabel;
	[SerializeField]
	private UIGrid m_BeforeRankRoot;
	[SerializeField]
	private UISprite m_BeforeElementIcon;
	[SerializeField]
	private GameObject m_AfterNameLabelObj;
	[SerializeField]
	private UILabel m_AfterSlashLabel;
	[SerializeField]
	private UIGrid m_AfterRankRoot;
	[SerializeField]
	private UISprite m_AfterElementIcon;
	[SerializeField]
	private GameObject m_OKButtonObj;
	[SerializeField]
	private GameObject m_MessageLabel;
	// タイトルラベルオブジェクト
	[SerializeField]
	private GameObject m_TitleLabel;
	// リテラル
	[SerializeField]
	private UILabel m_TitleLabelCom;
	[SerializeField]
	private UILabel m_MsgLabel;
	[SerializeField]
	private UILabel m_ButtonLabel;
	[SerializeField]
	private UILabel m_LvUpLabel;
	[SerializeField]
	private UISprite m_LvUpIcon;
	[SerializeField]
	private UILabel m_BeforeNameLabel;
	[SerializeField]
	private UILabel m_BeforeParamLabel;
	[SerializeField]
	private UISlider m_BeforeExpBar;
	[SerializeField]
	private UILabel m_AfterNameLabel;
	[SerializeField]
	private UILabel m_AfterParamLabel;
	[SerializeField]
	private UISlider m_AfterExpBar;
	[SerializeField]
	private Transform beforeItemIconRoot;
	[SerializeField]
	private Transform afterItemIconRoot;

	// ランクアイコン描画用
	protected ItemBarCommonParts m_commonParts_after;
	/// <summary>
	/// The before and after instances draw the rank icons in Awake and the item details in
	/// SetElementIcon.
	/// </summary>
	protected ItemBarCommonParts m_commonParts_before;
	private ItemIcon beforeItemIcon;
	private ItemIcon afterItemIcon;

	public enum UpgradeResultKind
	{
		SUCCESS,
		FAILED,
	};

	/// <summary>
	/// The rank icons are bound before SetText, and the item icons are created last. SetBarInfo
	/// later uses those item icons, so Init must run after Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// ランクオブジェクト取得
		m_commonParts_before.GetRankIcon(m_BeforeRankRoot, m_BeforeSlashLabel);
		m_commonParts_after.GetRankIcon(m_AfterRankRoot, m_AfterSlashLabel);

		// テキスト設定
		SetText();

		SetFocus();

		beforeItemIcon = ItemIcon.Create(beforeItemIconRoot);
		afterItemIcon = ItemIcon.Create(afterItemIconRoot);
	}

	/// <summary>
	/// The OK button is the only focusable control, registered in vertical mode under this panel's
	/// GameObject.
	/// </summary>
	private void SetFocus()
	{
		List<GameObject> btnObjList = new List<GameObject>();
		btnObjList.Add(m_OKButtonObj);

		UIFocusableComponent.CreateAndSetFocus(
			btnObjList.ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL,
			this.gameObject);
	}

	/// <summary>
	/// テキスト設定
	/// </summary>
	private void SetText()
	{
		// Fills title, message and button from the manager's text table. Init later overwrites the
		// message with a normal or great-success text.
		var manager = EQUpgradeWindowManager.inst;

		// タイトル
		m_TitleLabelCom.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.SUCCESS_TITLE);
		// メッセージ
		m_MsgLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.SUCCESS_MSG);
		// ボタン
		m_ButtonLabel.text = manager.GetText(EQUpgradeWindowManager.TEXT_KEY.OK);
	}

	/// <summary>
	/// 準備完了状態、プレイ状態になったタイミング
	/// </summary>
	/// <param name="isGreatSccess">大成功かどうか</param>
	public IEnumerator Init(bool isGreatSccess)
	{
		// メッセージ
		m_MsgLabel.text = StringTable.GetStringTable(isGreatSccess ? StringTable.TableData.WEAPON_SUPERIOR_SUCCESS_MSG : StringTable.TableData.NORMAL_SUCCESS_MSG);
		// 強化前の値を取得しておく
		var beforeInfo = GetBeforeUpgItemInfo();


		// 成功時していたレベルの取得
		EQUpgradeCheckWindow.EQItemInfo afterInfo = default(EQUpgradeCheckWindow.EQItemInfo);
		// The before snapshot is read before this yield, while the after snapshot is only assigned
		// inside the callback. So SetBarInfo has to wait until the coroutine has finished.
		yield return GetAfterUpgItemInfo((info) =>
		{
			afterInfo = info;
		});

		// バーの情報を入れる
		SetBarInfo(beforeInfo, afterInfo);

		// 強化値が変わっていれば
		if (beforeInfo.upgCnt != afterInfo.upgCnt)
		{
			// 強化成長の表示
			const int posotionX = -130;
			m_LvUpLabel.enabled = false;
			m_LvUpIcon.enabled = false;
			// ラベルを表示する
			m_LvUpLabel.enabled = true;
			m_LvUpIcon.enabled = true;
			// Places the level-up icon next to the upgrade count. The x position is -130 plus one
			// step per character of the after text up to its first "+", plus half a step. Each
			// step is the label font size plus 2. Example: font size 20 gives a step of 22, and a
			// 5-character prefix gives -130 + 110 + 11 = -9. The half step uses integer division.
			int fontSize = m_AfterParamLabel.font.size + 2;
			// Zで間の文字スペースを区切る
			string buf = m_AfterParamLabel.text;

			if (buf.IndexOf("Z") > 0)
			{
				buf = Regex.Replace(buf, "Z", "");
			}

			// 差分がわかる様にする
			buf = buf.Substring(0, buf.IndexOf("+"));

			int locateNum = buf.Length;

			float iconX = (posotionX + locateNum * fontSize + fontSize / 2);
			m_LvUpIcon.transform.localPosition = new Vector3(iconX, m_LvUpIcon.transform.localPosition.y, m_LvUpIcon.transform.localPosition.z);
		}

		yield break;
	}

	#region ハンドラ
	// 子要素を押した際のコールバック
	public override void OnChildClick(GameObject component)
	{
		// 名前を基準に分岐する
		string componentName = component.name;

		// OKボタンが押された場合
		if (componentName == "OKButton")
		{
			// Same call as the back key, so both ways of closing return to the upgrade selection
			// window with the same arguments.
			EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(true, false);
		}
	}

	// バックキーによる挙動
	public override void OnBackKey()
	{
		EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(true, false);
	}
	#endregion

	#region 情報をセット
	/// <summary>
	/// 強化前の装備情報を返す
	/// </summary>
	/// <returns>EQItemInfo</returns>
	public EQUpgradeCheckWindow.EQItemInfo GetBeforeUpgItemInfo()
	{
		// 装備用
		var info = new EQUpgradeCheckWindow.EQItemInfo();

		// Builds the pre-upgrade snapshot from the manager's target item and its cached unique
		// info. Only the values the callback has set by the time GetupgradeTargetUniqueInfo
		// returns are used below.
		EQUpgradeWindowManager manager = EQUpgradeWindowManager.inst;
		ItemInfoWeaponResponsePacket weapInfo = null;
		ItemInfoClothingResponsePacket clothInfo = null;
		InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
		// 指定のアイテムを
		item = manager.upgradeTargetItem;

		// 強化対象の固有情報を取得する
		manager.GetupgradeTargetUniqueInfo((weapon, cloth) =>
		{
			weapInfo = weapon;
			clothInfo = cloth;
		});

		info.itemNo = item.itemNo;

		// 武器と防具で情報の取得先が違うので分ける
		if (weapInfo != null)
		{
			CommonUtil.GetWeaponUniqueInfo(item, weapInfo, ret =>
			{
				info.name = ret.nameWithType;
				info.elementIconPath = ret.ElementIconPath;
			}, true);
			info.itemUID = weapInfo.inUniqueNo;
			info.minATK = weapInfo.inMinATK;
			info.maxATK = weapInfo.inMaxATK;
			info.minMATK = weapInfo.inMinMATK;
			info.maxMATK = weapInfo.inMaxMATK;
			info.exp = weapInfo.Exp;
			info.upgCnt = weapInfo.inUpgradeCount;
			info.slotItemNo = weapInfo.slot_item_no;
			info.slotCnt = weapInfo.slot_cnt;
			info.slotCap = weapInfo.slot_cap;
			info.attr = weapInfo.element_no;
			info.arousal_count = item.arousal_count;
			info.additional_status_array = item.additional_status_array;
			info.raceType = (byte)item.monster_type;
		}
		else
		{
			CommonUtil.GetClothUniqueInfo(item, clothInfo, ret =>
			{
				info.name = ret.nameWithType;
				info.elementIconPath = ret.ElementIconPath;
			}, true);
			info.itemUID = clothInfo.inUniqueNo;
			info.arousal_count = item.arousal_count;
			info.additional_status_array = item.additional_status_array;
			info.raceType = (byte)item.monster_type;
			info.DEF = clothInfo.inDEF;
			info.MDEF = clothInfo.inMDEF;
			info.upgCnt = clothInfo.inUpgradeCount;
			info.slotItemNo = clothInfo.slot_item_no;
			info.slotCnt = clothInfo.slot_cnt;
			info.slotCap = clothInfo.slot_cap;
			info.attr = clothInfo.element_no;
			info.exp = clothInfo.Exp;
		}

		return info;
	}

	/// <summary>
	/// 強化成功後の装備の情報を返す
	/// </summary>
	/// <returns>EQItemInfo</returns>
	public IEnumerator GetAfterUpgItemInfo(Action<EQUpgradeCheckWindow.EQItemInfo> ret)
	{
		// Unlike GetBeforeUpgItemInfo, this fetches fresh packets through CommonUtil coroutines
		// and yields until they finish. The result goes out through the ret callback, invoked once
		// at the end, rather than as a return value.
		EQUpgradeWindowManager manager = EQUpgradeWindowManager.inst;
		InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
		item = manager.upgradeTargetItem;
		ItemInfoWeaponResponsePacket wep = null;
		ItemInfoClothingResponsePacket cloth = null;
		EQUpgradeCheckWindow.EQItemInfo info = new EQUpgradeCheckWindow.EQItemInfo();

		// 武器の場合
		if (item.itemElement.isWeapon)
		{
			yield return CommonUtil.GetWeaponUniqueInfo(item, ret_r =>
			{
				wep = ret_r.wepPacket;
				info.name = ret_r.nameWithType;
				info.elementIconPath = ret_r.ElementIconPath;
			});
		}
		// 防具かアクセサリの場合
		else if (item.itemElement.isArmor || item.itemElement.isAccessory)
		{
			// Armor and accessories take two steps. The packet is first fetched by the item's
			// unique number, then converted into display data by the inner GetClothUniqueInfo
			// callback, which captures the packet.
			yield return CommonUtil.GetClothUniqueInfo(item.itemUniqueNo, (uid, packet) => CommonUtil.GetClothUniqueInfo(item, packet, ret_r =>
			{
				cloth = ret_r.clothPacket;
				info.name = ret_r.nameWithType;
				info.elementIconPath = ret_r.ElementIconPath;
			}));
		}

		info.itemNo = item.itemNo;

		// A non-null wep is only set on the weapon path; the else branch reads the clothing
		// packet.
		if (wep != null)
		{
			info.itemUID = wep.inUniqueNo;
			info.minATK = wep.inMinATK;
			info.maxATK = wep.inMaxATK;
			info.minMATK = wep.inMinMATK;
			info.maxMATK = wep.inMaxMATK;
			info.exp = wep.Exp;
			info.upgCnt = wep.inUpgradeCount;
			info.slotItemNo = wep.slot_item_no;
			info.slotCnt = wep.slot_cnt;
			info.slotCap = wep.slot_cap;
			info.attr = wep.element_no;
			info.arousal_count = item.arousal_count;
			info.additional_status_array = item.additional_status_array;
			info.raceType = (byte)item.monster_type;
		}
		else
		{
			info.itemUID = cloth.inUniqueNo;
			info.DEF = cloth.inDEF;
			info.MDEF = cloth.inMDEF;
			info.exp = cloth.Exp;
			info.upgCnt = cloth.inUpgradeCount;
			info.slotItemNo = cloth.slot_item_no;
			info.slotCnt = cloth.slot_cnt;
			info.slotCap = cloth.slot_cap;
			info.attr = cloth.element_no;
			info.arousal_count = item.arousal_count;
			info.additional_status_array = item.additional_status_array;
			info.raceType = (byte)item.monster_type;
		}

		ret(info);
	}

	/// <summary>
	/// バーにセットする物
	/// </summary>
	private void SetBarInfo(EQUpgradeCheckWindow.EQItemInfo beforeInfo, EQUpgradeCheckWindow.EQItemInfo afterInfo)
	{
		// Parameter labels are built by concatenation: upgrade count, experience percent, then
		// stat text. On the after side, a risen value gets a longer "Z" suffix. Example: before
		// count 3, after 4, exp 40 then 10 gives "Z3Z40Z" and "Z4ZZZZ10ZZ". The exp suffix is
		// lengthened when the count rose, even though exp fell.
		const float parsent = 100.0f;

		var itemDataList = GlobalResources.GLOBAL_RESOURCES.itemData;
		var beforeItem = itemDataList.find(beforeInfo.itemNo);
		var afterInfoData = itemDataList.find(afterInfo.itemNo);

		// 名前をセット
		m_BeforeNameLabel.text = beforeInfo.name;
		m_AfterNameLabel.text = afterInfo.name;

		// 経験値の割合を取得
		int beforeExp = GetExpPercent(beforeInfo);
		int afterExp = GetExpPercent(afterInfo);

		// ステータスをセット
		m_BeforeParamLabel.text = "Z" + beforeInfo.upgCnt;
		m_AfterParamLabel.text = (beforeInfo.upgCnt < afterInfo.upgCnt)
			? "Z" + afterInfo.upgCnt + "ZZZ"
			: "Z" + afterInfo.upgCnt;
		m_BeforeParamLabel.text += "Z" + beforeExp + "Z";
		m_AfterParamLabel.text += (beforeInfo.upgCnt < afterInfo.upgCnt || beforeExp < afterExp)
			? "Z" + afterExp + "ZZ"
			: "Z" + afterExp + "Z";
		m_BeforeParamLabel.text += GetParamText(beforeInfo);
		m_AfterParamLabel.text += GetParamText(afterInfo, beforeInfo);
		// 属性のアイコンをセット
		SetElementIcon(beforeInfo, m_BeforeElementIcon, m_commonParts_before);
		SetElementIcon(afterInfo, m_AfterElementIcon, m_commonParts_after);

		// バーの設定
		m_BeforeExpBar.sliderValue = beforeExp / parsent;
		m_AfterExpBar.sliderValue = afterExp / parsent;

		// 強化対象がケース内のアイテムの場合はアイコンを差し替える
		if (EQUpgradeWindowManager.inst.isTargetInCase)
		{
			// The icon is replaced before SetItemInfo runs on both icons.
			beforeItemIcon.SetIcon("Z");
			afterItemIcon.SetIcon("Z");
		}

		beforeItemIcon.SetItemInfo(beforeItem);
		afterItemIcon.SetItemInfo(afterInfoData);
	}

	/// <summary>
	/// 要素アイコンをセットする
	/// </summary>
	private void SetElementIcon(EQUpgradeCheckWindow.EQItemInfo info, UISprite elementIcon, ItemBarCommonParts commonparts)
	{
		// 空チェック
		if (info.elementIconPath != string.Empty)
		{
			elementIcon.enabled = true;
			elementIcon.spriteName = info.elementIconPath;
		}
		else
		{
			elementIcon.enabled = false;
		}

		commonparts.SetInfoEx(info.ToFullItem(), info.raceType);
	}

	/// <summary>
	/// 個データの経験値を求める
	/// </summary>
	/// <returns></returns>
	private int GetExpPercent(EQUpgradeCheckWindow.EQItemInfo info)
	{
		// The experience needed for the current level is the next level's exp minus this level's.
		// Each arousal multiplies it by 1.2, truncated to int. Example: levels 100 and 400 give
		// 300; 2 arousals give 432; a held exp of 216 gives floor(50.0) = 50. If either level
		// entry is missing, the percent stays 0.
		int percent = 0;
		ItemLevelElement nextLv = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(info.upgCnt + 1);
		ItemLevelElement currentLv = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(info.upgCnt);
		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.itemNo);

		int exp = 0;

		if (nextLv != null && currentLv != null)
		{
			exp = nextLv.exp - currentLv.exp;

			// 覚醒回数がある場合は必要経験値を補正する
			if (info.arousal_count.HasValue && info.arousal_count > 0)
			{
				exp = (int)(exp * Mathf.Pow(1.2f, info.arousal_count.Value));
			}

			percent = Mathf.FloorToInt((float)info.exp / (float)exp * 100);
		}

		// 限界突破している場合
		if (info.upgCnt >= item.upgMaxLv)
		{
			// アストラウェポンの場合
			if (item.isAstra)
			{
				percent = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.GetStockExpPercent(item.itemLv, info.exp);
			}
		}

		return percent;
	}

	/// <summary>
	/// ステータスに強化した差を足すテキストを返す
	/// </summary>
	/// <returns></returns>
	private string GetParamText(EQUpgradeCheckWindow.EQItemInfo info, EQUpgradeCheckWindow.EQItemInfo? compareInfo = null)
	{
		// Emits a section for each stat that is non-zero, in this order: min/max ATK, min/max
		// MATK, DEF, MDEF. With no compareInfo, as for the before label, the plain form is always
		// used. For the after label, a stat greater than its before value gets the longer "ZZ"
		// suffix. The max ATK and MATK entries carry no caption, and their raised form adds a
		// leading "Z".
		string result = string.Empty;
		// 比較するステータスを出す
		int ATK = info.maxATK;
		int MATK = info.maxMATK;
		int MINATK = info.minATK;
		string MINATKStr = StringTable.GetStringTable(StringTable.TableData.PHYSICS_DAMAGE_MIN);
		int MINMATK = info.minMATK;
		string MINMATKStr = StringTable.GetStringTable(StringTable.TableData.MAGIC_MIN);
		int DEF = info.DEF;
		string DEFStr = StringTable.GetStringTable(StringTable.TableData.PHYSIC_DEFENCE);
		int MDEF = info.MDEF;
		string MDEFStr = StringTable.GetStringTable(StringTable.TableData.MAGIC_DEFENCE);

		// 物理攻撃あり
		if (info.maxATK != 0)
		{
			// 物理攻撃最低
			result += (compareInfo != null && compareInfo.Value.minATK < info.minATK)
				? MINATKStr + "Z" + MINATK + "ZZ"
				: MINATKStr + "Z" + MINATK + "Z";
			// 物理攻撃最大
			result += (compareInfo != null && compareInfo.Value.maxATK < info.maxATK)
				? "Z" + ATK + "ZZ"
				: ATK + "Z";
		}

		// 魔法攻撃あり
		if (info.maxMATK != 0)
		{
			// 魔法攻撃最低
			result += (compareInfo != null && compareInfo.Value.minMATK < info.minMATK)
				? MINMATKStr + "Z" + MINMATK + "ZZ"
				: MINMATKStr + "Z" + MINMATK + "Z";
			// 魔法攻撃最大
			result += (compareInfo != null && compareInfo.Value.maxMATK < info.maxMATK)
				? "Z" + MATK + "ZZ"
				: MATK + "Z";
		}

		// 防御あり
		if (info.DEF != 0)
		{
			result += (compareInfo != null && compareInfo.Value.DEF < info.DEF)
				? DEFStr + "Z" + DEF + "ZZ"
				: DEFStr + "Z" + DEF + "Z";
		}

		// 魔法防御あり
		if (info.MDEF != 0)
		{
			result += (compareInfo != null && compareInfo.Value.MDEF < info.MDEF)
				? MDEFStr + "Z" + MDEF + "ZZ"
				: MDEFStr + "Z" + MDEF + "Z";
		}

		// An item with all four stats at 0 yields an empty string, leaving only the count and exp
		// parts in the label.
		return result;
	}
	#endregion
}
