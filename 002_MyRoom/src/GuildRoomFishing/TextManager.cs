/*
 * Fishing text source for the guild room screens: each property reads a fixed StringTable entry,
 * the level line combines the rank label with the level from the status manager given to the
 * constructor, and the two seed messages format the name of the seed found in the global seed
 * data.
 */
using UnityEngine;
using GuildRoomField;

/// <summary>
/// テキスト管理用クラス。
/// 文字列の取得処理一か所に集めておきたいので。
/// </summary>
namespace GuildRoomFishing {
public class TextManager : ITextManager
{
	/// <summary>
	/// Read on every access of mightiness_info, so the level shown is the one current at the moment
	/// of the call.
	/// </summary>
	private IStatusManager m_status_manager;
	public TextManager(IStatusManager status_manager)
	{
		m_status_manager = status_manager;
	}

	//錬度・階級
    public override string mightiness_info {
        get {
            // The format entry receives the rank label as {0} and the level as {1};
            // mightiness_name returns that same label alone.
            return string.Format(StringTable.GetStringTable(StringTable.TableData.sys_oth4767), StringTable.GetStringTable(StringTable.TableData.sys_oth4846), m_status_manager.level);
        } 
    }

	//錬度・階級表示	
    public override string mightiness_name {
        get {
            return StringTable.GetStringTable(StringTable.TableData.sys_oth4846);
        }
    }

	//シード選択を促す文言
    public override string item_select_text {
        get {
            return StringTable.GetStringTable(StringTable.TableData.sys_oth4786);
        }
    }

    public override string item_buy_title {
        get {
            return StringTable.GetStringTable(StringTable.TableData.sys_oth4864);
        }
    }

    public override string item_detail {
        get {
            return StringTable.GetStringTable(StringTable.TableData.sys_oth4865);
        }
    }

    /// <summary>
    /// Returns an empty string when no seed matches seed_id, so callers get no message rather than
    /// a null.
    /// </summary>
    public override string GetItemCheckMessage(int seed_id) {
        var message = string.Empty;
        // シードデータから対応したシードを検索する
        var seed = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(seed_id);
        if(seed != null)
        {
            message = string.Format(StringTable.GetStringTable(StringTable.TableData.sys_oth4788), seed.name);
        }
        return message;
    }

    /// <summary>
    /// Same lookup as GetItemCheckMessage with a different format entry; an unknown seed id again
    /// yields an empty string.
    /// </summary>
    public override string GetItemSetSuceesMessage(int seed_id) {
        var message = string.Empty;
        // シードデータから対応したシードを検索する
        var seed = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(seed_id);
        if(seed != null)
        {
            message = string.Format(StringTable.GetStringTable(StringTable.TableData.sys_oth4790), seed.name);
        }
        return message;
    }

	//シードがセットできないしできなかった時のメッセージ
	public override string item_set_filure_message {
		get {
			return StringTable.GetStringTable(StringTable.TableData.sys_oth4802);
		}
	}

	//シードを持っていなかった時のメッセージ
    public override string not_item_message {
        get {
            return StringTable.GetStringTable(StringTable.TableData.sys_oth4854);
        }
    }

	public override string shortening_title {
        get {
            return StringTable.GetStringTable(StringTable.TableData.sys_oth4855);
        }
    }
}
}
