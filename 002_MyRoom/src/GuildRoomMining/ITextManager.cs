/*
 * Base text source for mining screens; each virtual property returns an empty string until a
 * subclass overrides it.
 */
using UnityEngine;

namespace GuildRoomMining {
public class ITextManager
{

	// 錬度・階級
    public virtual string mightiness_info {
        get {
            return string.Empty;
        }    

    }

    // 動作名
    public virtual string action_name {
        get {
            return string.Empty;
        }    

    }

    // 獲得アイテムメッセージ
    public virtual string guild_room_material_get_message {
        get {
            return string.Empty;
        }    
    }
}
}
