/*
 * Builds display records for weapons and armour, covering their decorated names, parameter text,
 * owner character name and element type and icon, and hands each record to a caller-supplied
 * callback. An item's data comes either from a server reply (the auction coroutines) or from a
 * packet filled locally from an inventory bag entry (the NotSever variants), and both routes end
 * in GetWeaponUniqueInfo or GetClothUniqueInfo. Those builders combine the bag entry, the packet
 * and the item and buff master data in GlobalResources. The element and icon helpers turn an
 * element item number into an ElementType, then into an icon name, a localized label or a colour.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// 汎用的な処理をまとめたクラス
/// </summary>
public partial class CommonUtil : CommonApiBase
{
	/// <summary>
	/// 武器の情報(競売用)を取得する
	/// </summary>
	/// <param name="bag">Bag.</param>
	/// <param name="dst">Destination function.</param>
	public static IEnumerator GetWeaponUniqueInfoInAuction(InventoryListResponsePacket.Bag bag, long display_no, System.Action<CommonUtilBase.WeaponUniqueInfos> dst)
	{
		// Hands the item's unique number and display number to the auction overload, which takes a
		// callback; the packet it delivers is then turned into a record with the default
		// isNameAddLv of true, so the name carries the upgrade count.
		return GetWeaponUniqueInfoInAuction(bag.itemUniqueNo, display_no, (uid, message) =>
		{
			GetWeaponUniqueInfo(bag, message, dst);
		});
	}
	/// <summary>
	/// サーバー通信しない武器の情報を取得する
	/// </summary>
	/// <param name="bag">Bag.</param>
	/// <param name="dst">Destination function.</param>
	public static void GetWeaponUniqueInfoNotSever(InventoryListResponsePacket.Bag bag, System.Action<CommonUtilBase.WeaponUniqueInfos> dst, bool isNameAddLv)
	{
		// No request is made here; the packet is filled only from fields already held in the bag
		// entry.
		var wepPacket = GetDisguiseWeaponUniquePacket(bag);
		GetWeaponUniqueInfo(bag, wepPacket, dst, isNameAddLv);
	}

	/// <summary>
	/// 武器の情報のReceiveを変形してし返す
	/// 注意！倉庫にあるものは取得できない
	/// </summary>
	/// <returns>The disguise weapon unique info.</returns>
	/// <param name="baginfor">Baginfor.</param>
	public static ItemInfoWeaponResponsePacket GetDisguiseWeaponUniquePacket(ref InventoryListResponsePacket.Bag bag)
	{
		ItemInfoWeaponResponsePacket wepPacket = new ItemInfoWeaponResponsePacket();
		// SetInfo copies the bag's fields into the new packet, so the result carries only what the
		// inventory listing supplied.
		wepPacket.SetInfo(ref bag);
		return wepPacket;
	}

	public static ItemInfoWeaponResponsePacket GetDisguiseWeaponUniquePacket(InventoryListResponsePacket.Bag bag)
	{
		// Lets callers without an assignable variable use the by-ref overload.
		return GetDisguiseWeaponUniquePacket(ref bag);
	}

	/// <summary>
	/// 武器種別を取得する
	/// </summary>
	/// <param name="data">武器種別マスタ</param>
	/// <param name="type">武器種別番号</param>
	public static WeaponTypeElement GetWeaponTypeElement(WeaponTypeData data, int type)
	{
		// Returns whatever the master table's find gives for this number; callers here read the
		// result's members directly.
		return data.find(type);
	}

	/// <summary>
	/// 武器の情報を取得する
	/// </summary>
	/// <param name="uniqueNo">Uniqu e no.</param>
	/// <param name="dst">Destination function.</param>
	public static void GetWeaponUniqueInfo(InventoryListResponsePacket.Bag bag, ItemInfoWeaponResponsePacket wepPacket, System.Action<CommonUtilBase.WeaponUniqueInfos> dst, bool isNameAddLv = true)
	{

		string name = "";
		string param = "";

		//以下ユーザーの武器の情報を作る
		ItemInfoWeaponResponsePacket userWepPacket = wepPacket;
		// The bag's itemNo must exist in the item master, because jpName is read from the result
		// straight away.
		ItemElement itemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

		name = itemInfo.jpName;

		string orgName = itemInfo.jpName;

		/// <summary>
		/// 欠けた値段分を表示
		/// </summary>
		var unevenCost = GetWeaponTypeElement(GlobalResources.GLOBAL_RESOURCES.wepTypeData, bag.uneven_reduce);
		string unevenCostStr = "";
		// The entry is dereferenced without a check, so uneven_reduce must match an entry in
		// wepTypeData.
		unevenCostStr = unevenCostStr + unevenCost.name;
		name = name + unevenCostStr;
		orgName = orgName + unevenCostStr;

		// Only the display name gets the upgrade suffix, so nameWithType stays free of the level.
		if (isNameAddLv == true)
		{
			name = name + Module.gxm<string>(1809956878u) + userWepPacket.inUpgradeCount;
		}
		//強度修正
		param = param + GetWeaponParamText(userWepPacket, null, null);

		string unlockEquipLvItemCharaName = GetUnlockEquipLvItemCharaName(bag);
		// The three decorations are mutually exclusive and checked in order: owner-fixed items
		// first, then items tied to a character, then enhanced items. An item that is both
		// owner-fixed and enhanced gets only the owner-fixed wrapping.
		if (itemInfo.fixing_owner_flg)
		{
			name = Module.gxm<string>(2548850491u) + name + Module.gxo<string>(420139218u);
			orgName = Module.gxn<string>(4025778459u) + orgName + Module.gxp<string>(4097301031u);
		}
		else if (unlockEquipLvItemCharaName != string.Empty)
		{
			name = Module.gxp<string>(2651926042u) + name + Module.gxo<string>(420139218u);
			orgName = Module.gxl<string>(694910156u) + orgName + Module.gxo<string>(420139218u);
		}
		else if (GetItemTypeEnhanced(bag))
		{
			name = Module.gxn<string>(4025778459u) + name + Module.gxp<string>(4097301031u);
			orgName = Module.gxp<string>(2651926042u) + orgName + Module.gxo<string>(420139218u);
		}

		// 属性文字列生成
		var elementType = GetElemntType(userWepPacket.element_no);
		var elementIcon = "";

		ItemElementFixEquipElement itemFixeElement = itemInfo.GetElementFixEquipElement();

		// A fixed element from the item master fills in the element type only when the packet has
		// none, but its icon path, when present, always wins over the packet's icon.
		if (itemFixeElement != null)
		{
			if (elementType == ElementType.None)
			{
				elementType = itemFixeElement.GetElementType();
			}
			elementIcon = itemFixeElement.GetElementIconPath();
		}

		if (string.IsNullOrEmpty(elementIcon))
		{
			// Fallback for when no fixed element exists or its icon path is empty; with element_no
			// 0 this stays empty.
			elementIcon = GetElementIconName(userWepPacket.element_no);
		}

		//武器情報を作る
		CommonUtilBase.WeaponUniqueInfos info = new CommonUtilBase.WeaponUniqueInfos();
		info.name = name;
		info.nameWithType = orgName;
		// Unlike name and nameWithType, orgName is the bare master name with no suffix or
		// decoration.
		info.orgName = itemInfo.jpName;
		info.elementType = elementType;
		info.param = param;
		info.uid = userWepPacket.inUniqueNo;
		info.unlimitLvCharaName = unlockEquipLvItemCharaName;
		info.wepPacket = userWepPacket;
		info.ElementIconPath = elementIcon;
		info.BagItem = bag;
		// The callback runs synchronously before this method returns.
		dst(info);
	}
	/// <summary>
	/// 防具の情報(競売用)を取得する
	/// </summary>
	/// <param name="bag">Bag.</param>
	/// <param name="dst">Destination function.</param>
	public static IEnumerator GetClothUniqueInfoInAuction(InventoryListResponsePacket.Bag bag,long display_no, System.Action<CommonUtilBase.ClothUniqueInfos> dst)
	{
		// Same flow as the weapon auction route, but the delivered clothing packet is passed to
		// GetClothUniqueInfo.
		return GetClothUniqueInfoInAuction(bag.itemUniqueNo, display_no, (uid, message) =>
		{
			GetClothUniqueInfo(bag, message, dst);
		});
	}

	/// <summary>
	/// サーバー通信しない武器の情報を取得する
	/// </summary>
	/// <param name="bag">Bag.</param>
	/// <param name="dst">Destination function.</param>
	public static void GetClothUniqueInfoNotSever(InventoryListResponsePacket.Bag bag, System.Action<CommonUtilBase.ClothUniqueInfos> dst, bool isNameAddLv)
	{
		var clothPacket = GetDisguiseClothUniquePacket(bag);
		GetClothUniqueInfo(bag, clothPacket, dst, isNameAddLv);
	}

	/// <summary>
	/// 武器の情報のReceiveを変形してし返す
	/// 注意！倉庫にあるものは取得できない
	/// </summary>
	/// <returns>The disguise weapon unique info.</returns>
	/// <param name="baginfor">Baginfor.</param>
	public static ItemInfoClothingResponsePacket GetDisguiseClothUniquePacket(ref InventoryListResponsePacket.Bag bag)
	{
		ItemInfoClothingResponsePacket clothPacket = new ItemInfoClothingResponsePacket();
		clothPacket.SetInfo(ref bag);
		return clothPacket;
	}

	public static ItemInfoClothingResponsePacket GetDisguiseClothUniquePacket(InventoryListResponsePacket.Bag bag)
	{
		return GetDisguiseClothUniquePacket(ref bag);
	}

	/// <summary>
	/// 防具の情報を取得する
	/// </summary>
	/// <param name="uniqueNo">Uniqu e no.</param>
	/// <param name="dst">Destination function.</param>
	public static void GetClothUniqueInfo(InventoryListResponsePacket.Bag bag, ItemInfoClothingResponsePacket clothPacket, System.Action<CommonUtilBase.ClothUniqueInfos> dst, bool isNameAddLv = true)
	{

		string name = "";
		string param = "";

		//以下ユーザーの防具の情報を作る
		ItemInfoClothingResponsePacket userClothPacket = clothPacket;
		ItemElement itemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

		name = itemInfo.jpName;

		string orgName = itemInfo.jpName;

		// Items whose itemsubKind is 4 or 42 never get the upgrade suffix, even when isNameAddLv
		// is true.
		if (itemInfo.itemsubKind != 4 && itemInfo.itemsubKind != 42)
		{
			name = name + string.Empty;
			if (isNameAddLv == true)
			{
				name = name + Module.gxn<string>(2726904600u) + userClothPacket.inUpgradeCount;
			}
		}

		//強度修正
		param = param + GetClothParamText(userClothPacket, null);

		string unlockEquipLvItemCharaName = GetUnlockEquipLvItemCharaName(bag);
		// Same priority order as for weapons (owner-fixed, then character-tied, then enhanced),
		// though the wrapping strings differ.
		if (itemInfo.fixing_owner_flg)
		{
			name = Module.gxm<string>(2548850491u) + name + Module.gxp<string>(4097301031u);
			orgName = Module.gxp<string>(2651926042u) + orgName + Module.gxn<string>(2294942150u);
		}
		else if (unlockEquipLvItemCharaName != string.Empty)
		{
			name = Module.gxl<string>(694910156u) + name + Module.gxl<string>(39446477u);
			orgName = Module.gxp<string>(2651926042u) + orgName + Module.gxn<string>(2294942150u);
		}
		else if (GetItemTypeEnhanced(bag))
		{
			name = Module.gxp<string>(2651926042u) + name + Module.gxm<string>(3709955212u);
			orgName = Module.gxn<string>(4025778459u) + orgName + Module.gxo<string>(420139218u);
		}

		// 属性文字列生成
		var elementType = GetElemntType(userClothPacket.element_no);
		var elementIcon = "";

		ItemElementFixEquipElement itemFixeElement = itemInfo.GetElementFixEquipElement();

		if (itemFixeElement != null)
		{
			if (elementType == ElementType.None)
			{
				elementType = itemFixeElement.GetElementType();
			}
			elementIcon = itemFixeElement.GetElementIconPath();
		}

		if (string.IsNullOrEmpty(elementIcon))
		{
			elementIcon = GetElementIconName(userClothPacket.element_no);
		}

		//防具情報を作る
		CommonUtilBase.ClothUniqueInfos info = new CommonUtilBase.ClothUniqueInfos();
		info.name = name;
		info.nameWithType = orgName;
		info.orgName = itemInfo.jpName;
		info.elementType = elementType;
		info.param = param;
		info.uid = userClothPacket.inUniqueNo;
		info.unlimitLvCharaName = unlockEquipLvItemCharaName;
		info.clothPacket = userClothPacket;
		info.ElementIconPath = elementIcon;
		info.BagItem = bag;
		dst(info);
	}
	/// <summary>
	/// 防具の情報を取得する
	/// </summary>
	/// <param name="uid">Uid.</param>
	/// <param name="dst">Destination function.</param>
	public static IEnumerator GetClothUniqueInfo(long uid, System.Action<long, ItemInfoClothingResponsePacket> dst)
	{
		// Coroutine that delivers the item's unique number and its clothing packet to dst through
		// GetItemInfo.
		return GetItemInfo(uid, dst);
	}
	/// <summary>
	/// 防具の情報を取得する(競売用)
	/// </summary>
	/// <param name="uid">Uid.</param>
	/// <param name="dst">Destination function.</param>
	public static IEnumerator GetClothUniqueInfoInAuction(long uid, long display_no, System.Action<long, ItemInfoClothingResponsePacket> dst)
	{
		// Same as the plain request, but also passes the auction display number.
		return GetItemInfo(uid, display_no, dst);
	}
	/// <summary>
	/// 武器・防具に付けられたキャラクターの製造条件名を取得する
	/// </summary>
	/// <returns>The unlock equip lv item chara name.</returns>
	/// <param name="bag">Bag.</param>
	public static string GetUnlockEquipLvItemCharaName(InventoryListResponsePacket.Bag bag)
	{
		return GetUnlockEquipLvItemCharaNameFromCharaNo(bag.released_character_no);
	}
	/// <summary>
	/// Charactor Noから、武器・防具に付けられたキャラクターの製造条件名を取得する
	/// </summary>
	/// <returns>The unlock equip lv item chara name from chara no.</returns>
	/// <param name="released_character_no">Released character no.</param>
	public static string GetUnlockEquipLvItemCharaNameFromCharaNo(int released_character_no)
	{
		string returnstr = "";

		// Character number 0 means the item is not tied to a character, and the roster is not
		// read.
		if (released_character_no != 0)
		{
			// Looks the name up in the character list held by CharacterSelectWindow, so that list
			// must already be loaded.
			ChrListResponsePacket.LoginCharacterInfo[] carray = CharacterSelectWindow.m_ChrListResPacket.inCharaInfo;
			foreach (ChrListResponsePacket.LoginCharacterInfo cinfo in carray)
			{
				// The loop does not stop at a match, so if the number appears twice the last name
				// wins. If it never appears, the result is an empty string, and the builders then
				// treat the item as not tied to a character.
				if (cinfo.inCharaNo == released_character_no)
				{
					returnstr = cinfo.inCharaName;
				}
			}
		}

		return returnstr;
	}

	/// <summary>
	/// 醸造武器・防具なのかをチェックして返す
	/// </summary>
	/// <returns>The item type enhanced.</returns>
	/// <param name="bag">Bag.</param>
	public static bool GetItemTypeEnhanced(InventoryListResponsePacket.Bag bag)
	{
		// Any positive monster_type counts as enhanced; zero or negative does not.
		return bag.monster_type > 0;
	}

	/// <summary>
	/// アイテムの属性タイプを取得する
	/// </summary>
	/// <param name="itemNo">アイテムNo</param>
	public static ElementType GetElemntType(int itemNo)
	{
		// Zero short-circuits to None without touching master data, so items without an element
		// need no buff entry.
		if (itemNo != 0)
		{
			var itemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
			// The element item's generalValue1 is used as a buff ID, and only the first entry of
			// that buff's list is read.
			var buffInfo = GlobalResources.GLOBAL_RESOURCES.buffExData.find(itemInfo.generalValue1);
			// effect_value is narrowed to a byte before the enum cast, so only values that fit a
			// byte map as intended.
			return (ElementType)(byte)buffInfo.list[0].effect_value;
		}
		else
		{
			return ElementType.None;
		}
	}
	/// <summary>
	/// Same conversion as GetElemntType, but starting from a buff ID, skipping the item lookup.
	/// </summary>
	public static ElementType GetElemntTypeByBuffID(int buffID)
	{
		if (buffID != 0)
		{
			var buffInfo = GlobalResources.GLOBAL_RESOURCES.buffExData.find(buffID);
			return (ElementType)(byte)buffInfo.list[0].effect_value;
		}
		else
		{
			return ElementType.None;
		}
	}

	/// <summary>
	/// 属性アイコンのURLを取得する
	/// </summary>
	/// <param name="itemNo">アイテムNo</param>
	/// <returns>属性アイコンのファイル名</returns>
	public static string GetElementIconName(int itemNo)
	{
		if (itemNo != 0)
		{
			// Resolves the element through the same item-to-buff chain as GetElemntType, then
			// reuses the ElementType overload for the icon.
			var itemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
			var buffInfo = GlobalResources.GLOBAL_RESOURCES.buffExData.find(itemInfo.generalValue1);
			return GetElementIconName((ElementType)(byte)buffInfo.list[0].effect_value);
		}
		else
		{
			return string.Empty;
		}
	}
	/// <summary>
	/// 属性アイコンのURLを取得する
	/// </summary>
	/// <param name="eleType">属性タイプ [属性][英雄][氷結]</param>
	/// <returns>属性アイコンのファイル名</returns>
	public static string GetElementIconName(ElementType eleType)
	{
		// GetElementLevel1 reduces the type first, so a higher-level variant gets the same icon as
		// its base element. Only six base types have icons; anything else, including None, returns
		// an empty string.
		switch (GetElementLevel1(eleType))
		{
			case ElementType.Fire:
				return Module.gxp<string>(2152025358u);
			case ElementType.Water:
				return Module.gxo<string>(2071501353u);
			case ElementType.Earth:
				return Module.gxl<string>(2423738392u);
			case ElementType.Thunder:
				return Module.gxm<string>(394627987u);
			case ElementType.Wind:
				return Module.gxp<string>(634974590u);
			case ElementType.Dark:
				return Module.gxp<string>(3161720930u);
		}
		return string.Empty;
	}
	/// <summary>
	/// エレメント属性の名前を返す
	/// </summary>
	/// <returns>The element type text.</returns>
	/// <param name="eleType">属性タイプ</param>
	/// <param name="endValue">最大値で名前を作る場合はtrue</param>
	public static string GetElementTypeName(ElementType eleType, bool endValue)
	{
		// The level is computed even when endValue is false, but it is used only as the format
		// argument.
		int eleLv = GetElementLevel(eleType);
		ElementType eleLv1 = GetElementLevel1(eleType);

		switch (eleLv1)
		{
			// Each base element picks its own string-table entry. With endValue true, that entry
			// is a format string whose argument is the element level; with false, the raw entry is
			// returned.
			case ElementType.Fire:
				if (endValue)
					return string.Format(StringTable.GetStringTable((StringTable.TableData)3456), eleLv);
				else
					return StringTable.GetStringTable((StringTable.TableData)3456);
			case ElementType.Water:
				if (endValue)
					return string.Format(StringTable.GetStringTable((StringTable.TableData)3455), eleLv);
				else
					return StringTable.GetStringTable((StringTable.TableData)3455);
			case ElementType.Earth:
				if (endValue)
					return string.Format(StringTable.GetStringTable((StringTable.TableData)3454), eleLv);
				else
					return StringTable.GetStringTable((StringTable.TableData)3454);
			case ElementType.Thunder:
				if (endValue)
					return string.Format(StringTable.GetStringTable((StringTable.TableData)3457), eleLv);
				else
					return StringTable.GetStringTable((StringTable.TableData)3457);
			case ElementType.Wind:
				if (endValue)
					return string.Format(StringTable.GetStringTable((StringTable.TableData)3452), eleLv);
				else
					return StringTable.GetStringTable((StringTable.TableData)3452);
			case ElementType.Dark:
				if (endValue)
					return string.Format(StringTable.GetStringTable((StringTable.TableData)3453), eleLv);
				else
					return StringTable.GetStringTable((StringTable.TableData)3453);
			// Every type outside the six base elements, None included, uses the shared default
			// entry.
			default:
				if (endValue)
					return string.Format(StringTable.GetStringTable((StringTable.TableData)3451), eleLv);
				else
					return StringTable.GetStringTable((StringTable.TableData)3451);
		}
	}

	/// <summary>
	/// アストラ武器の属性カラーを返す
	/// </summary>
	/// <returns>The element color.</returns>
	/// <param name="itemInfo">アイテム情報</param>
	public static Color GetAstraElementColor(ItemElement itemInfo)
	{
		// Colour comes only from the item master's fixed element; an item without one resolves to
		// None and is shown white.
		var itemFixeElement = itemInfo.GetElementFixEquipElement();
		// Higher-level variants are reduced to their base element first, so every level of one
		// element shares a colour.
		switch (GetElementLevel1(itemFixeElement?.GetElementType() ?? ElementType.None))
		{
			case ElementType.None:
				return Color.white;
			case ElementType.Water:
				return new Color(0.94f, 0.55f, 0.39f);//ピンク色
			case ElementType.Fire:
				return new Color(0.9f, 0.9f, 0.8f);
			case ElementType.Earth:
				return Color.green;
			case ElementType.Thunder:
				return new Color(0.5f, 0.2f, 0.5f);//紫色
			case ElementType.Wind:
				return Color.red;
			case ElementType.Dark:
				return Color.cyan;
		}
		// Reached only for a base type outside the listed cases, which also falls back to white.
		return Color.white;
	}
}
