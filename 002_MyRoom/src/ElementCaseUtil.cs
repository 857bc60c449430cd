using System;
using UnityEngine;

/// <summary>
/// エレメントケース関連の共通Util
/// </summary>
public sealed class ElementCaseUtil
{
    /// <summary>
    ///  解放レベル
    /// </summary>
    public static int GetElementCaseReleaseLv()
    {
        // Reads the unlock level from the constant table; when the entry is absent the level falls
        // back to 20. Only the first value of the entry is used, and a non-numeric value makes
        // int.Parse throw.
        ConstElement c = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.ELEMENTCASE_RELEASE_LV);
        return c != null ? int.Parse(c.value[0]) : 20;
    }

    /// <summary>
    /// ボタンのキー表示 (バーの名前の前に付ける)
    /// </summary>
    public static string GetButtonKeyCode()
    {
        return "+ ";
    }

    /// <summary>
    /// 出現倍率拡張上限
    /// </summary>
    public static int GetElementCaseLimitExtend()
    {
        // Upper bound for extending the appearance multiplier, taken from the constant table,
        // falling back to 50 when the entry is absent.
        ConstElement c = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.ELEMENTCASE_LIMIT_EXTEND_MAX);
        return c != null ? int.Parse(c.value[0]) : 50;
    }

    /// <summary>
    /// クエスト用開放確認処理
    /// </summary>
    public static bool ElementCaseEnableCheck()
    {
        // Unlocked once the player reaches the release level, or at any level after at least one
        // rebirth.
        return PlayerController.inst.playerStatus.level >= GetElementCaseReleaseLv() || PlayerController.inst.playerStatus.reincarnationCount > 0;
    }

    /// <summary>
    /// エレメント用バー変更
    /// </summary>
    public static void ChangeElementBar(ItemBarBase bar, ElementCaseManager.ElementCaseItemInfo elementCaseItemInfo)
    {
        // The bag must hold a value; reading Value on an empty bag throws before any label is
        // touched.
        var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(elementCaseItemInfo.Bag.Value.itemNo);
        // アイテム名取得
        var elementTypeName = string.Empty;
        if (itemElement != null)
            elementTypeName = itemElement.jpName;
        // 属性名取得
        var fixEquipElement = itemElement?.GetElementFixEquipElement();
        // Items with no fixed equipment element fall back to None, which matches no case below and
        // gives an empty suffix.
        ElementType elementType;
        if (fixEquipElement != null)
            elementType = fixEquipElement.GetElementType();
        else
            elementType = ElementType.None;
        string elementFormat;
        // Only the last decimal digit of the type picks the suffix, so a type numbered 13 reads
        // like Earth. Ones digits of 0 and 7 to 9 get no suffix.
        switch ((ElementType)((int)elementType % 10))
        {
            case ElementType.Fire:
                elementFormat = StringTable.GetStringTable(StringTable.TableData.ST5472);
                break;
            case ElementType.Water:
                elementFormat = StringTable.GetStringTable(StringTable.TableData.ST5473);
                break;
            case ElementType.Earth:
                elementFormat = StringTable.GetStringTable(StringTable.TableData.ST5474);
                break;
            case ElementType.Thunder:
                elementFormat = StringTable.GetStringTable(StringTable.TableData.ST5475);
                break;
            case ElementType.Wind:
                elementFormat = StringTable.GetStringTable(StringTable.TableData.ST5476);
                break;
            case ElementType.Dark:
                elementFormat = StringTable.GetStringTable(StringTable.TableData.ST5477);
                break;
            default:
                elementFormat = string.Empty;
                break;
        }

        // The suffix goes straight after the item name with no separator.
        var newName = elementTypeName + elementFormat;

        // アットロケール向けに置き換えを行う
        if (elementTypeName != string.Empty)
        {
            // Replaces the plain item name inside the label already shown rather than setting the
            // text, so any text around the name is kept.
            bar.NameLabel.text = bar.NameLabel.text.Replace(elementTypeName, newName);
        }

        // アイコン用アトラス切り替え
        AtlasResources.inst.SetItemSpriteAtlas(bar.IconSprite, Constants.item_w_element);

        // The frame must share the icon's atlas, so this runs after the icon atlas is switched.
        bar.IconWaku.atlas = bar.IconSprite.atlas;
    }
}
