/*
 * Loads crystal case settings from the global constant table, using fixed defaults when an entry
 * is absent, gates access on player level or reincarnation, and restyles item bars for
 * crystallized items.
 */
using System;


public sealed class CrystalCaseUtil
{
    public static int GetCrystalCaseReleaseLv()
    {
        // Only the first value string is parsed; int.Parse throws if it is not numeric, since the
        // default covers only a missing entry.
        var constElelment = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.CRYSTALCASE_RELEASE_LV );

        if ( constElelment != null )
        {
            return int.Parse( constElelment.value[0] );
        }

        return 20;
    }

	public static int GetCrystalCaseLimitExtend()
	{
		var constElelment = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.CRYSTALCASE_LIMIT_EXTEND_MAX );

		if ( constElelment != null )
		{
			return int.Parse( constElelment.value[0] );
		}

		return 100;
	}

	public static int GetCrystalCaseLimitEquipLv()
	{
		var constElelment = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.CRYSTALCASE_LIMIT_EQUIP_LV );

		if ( constElelment != null )
		{
			return int.Parse( constElelment.value[0] );
		}

		return 100;
	}

	public static bool CrystalCaseEnableCheck()
	{
		// Any reincarnation skips the level check: with a release level of 20, a level 15 player
		// with one reincarnation passes.
		return PlayerController.inst.playerStatus.level >= GetCrystalCaseReleaseLv() ||
			PlayerController.inst.playerStatus.reincarnationCount > 0;
	}

	public static void ChangeCrystallizeBar( ItemBarBase bar, CrystalCaseManager.CrystalCaseItemInfo crystalCaseItemInfo )
	{
		var item = GlobalResources.GLOBAL_RESOURCES.itemData.find( crystalCaseItemInfo.Bag.Value.itemNo );
		var itemName = string.Empty;

		if ( item != null )
		{
			itemName = item.jpName;
		}

		if ( itemName != string.Empty )
		{
			var reincarnationName = StringTable.GetStringTable( StringTable.TableData.JP_REINCARNATION );
			// The label must already hold the name; every occurrence gets the suffix.
			bar.NameLabel.text = bar.NameLabel.text.Replace( itemName, itemName + reincarnationName );
		}

		AtlasResources.inst.SetItemSpriteAtlas( bar.IconSprite, "ItemIcon" );
		// Runs after the atlas is set, so the frame gets the icon's new atlas.
		bar.IconWaku.atlas = bar.IconSprite.atlas;
	}
}
