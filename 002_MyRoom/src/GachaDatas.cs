/*
 * Holds one snapshot of gacha catalog data in five categories (avatar, equip, item, voice,
 * emotion), each as a summary array and a parallel detail array, plus one separate GachaInfo for
 * the limited gacha. SetData fills every field in one call, and the lookup methods then scan the
 * detail arrays by gacha ID or icon ID. SetData must run before any lookup, because a detail array
 * that is still null makes its lookup throw on Length.
 */
using UnityEngine;

public class GachaDatas
{
    /// <summary>
    /// Stored as passed to SetData; nothing in this class reads it.
    /// </summary>
    public string revision;
    public GachaInfo[] avatarGachaInfos;
    public GachaInfo[] equipGachaInfos;
    public GachaInfo[] itemGachaInfos;
    public GachaInfo[] voiceGachaInfos;
    public GachaInfo[] emotionGachaInfos;

    //限定ガチャ
    public GachaInfo freeGachaInfos;
    
    /// <summary>
    /// Searched by gacha_id in the per-category lookups and by gacha_icon_id2 in the avatar icon
    /// lookups.
    /// </summary>
    public GachaDetailInfo[] avatarGachaDetailInfos;
    public GachaDetailInfo[] equipGachaDetailInfos;
    public GachaDetailInfo[] itemGachaDetailInfos;
    public GachaDetailInfo[] voiceGachaDetailInfos;
    public GachaDetailInfo[] emotionGachaDetailInfos;
    /// <summary>
    /// Assigns the caller's array references as they are, so later changes the caller makes to
    /// those arrays show up here, and any null argument stays null.
    /// </summary>
    public void SetData(string rev, GachaInfo[] avaInfos, GachaInfo[] equInfos, GachaInfo[] itemInfos,
        GachaInfo[] voiceInfos,GachaInfo[] emotionInfos,GachaInfo freeInfo, GachaDetailInfo[] avaDetailInfos, 
        GachaDetailInfo[] equDetailInfos, GachaDetailInfo[] itemDetailInfos, GachaDetailInfo[] voiceDetailInfos,
        GachaDetailInfo[] emotionDetailInfos)
    {
        this.revision = rev;
        this.avatarGachaInfos = avaInfos;
        this.equipGachaInfos = equInfos;
        this.itemGachaInfos = itemInfos;
        this.voiceGachaInfos = voiceInfos;
        this.emotionGachaInfos = emotionInfos;
        
        freeGachaInfos = freeInfo;
        
        this.avatarGachaDetailInfos = avaDetailInfos;
        this.equipGachaDetailInfos = equDetailInfos;
        this.itemGachaDetailInfos = itemDetailInfos;
        this.voiceGachaDetailInfos = voiceDetailInfos;
        this.emotionGachaDetailInfos = emotionDetailInfos;
    }

    //ガチャIDから情報を返す
    public GachaDetailInfo GetAvatarGachaDetail(int gacha_id)
    {
        //アバターガチャのリストからガチャ情報を取り出す
        for (int i = 0; i < avatarGachaDetailInfos.Length; i++)
        {
            // Linear scan that returns the first match, so with duplicate IDs the earlier entry
            // wins; a null element in the array would throw here.
            if (avatarGachaDetailInfos[i].gacha_id == gacha_id)
                return avatarGachaDetailInfos[i];
        }
        return null;
    }
    public GachaDetailInfo GetEquipGachaDetail(int gacha_id)
    {
        //装備ガチャのリストからガチャ情報を取り出す
        for (int i = 0; i < equipGachaDetailInfos.Length; i++)
        {
            if (equipGachaDetailInfos[i].gacha_id == gacha_id)
                return equipGachaDetailInfos[i];
        }
        return null;
    }
    public GachaDetailInfo GetItemGachaDetail(int gacha_id)
    {
        //アイテムガチャのリストからガチャ情報を取り出す
        for (int i = 0; i < itemGachaDetailInfos.Length; i++)
        {
            if (itemGachaDetailInfos[i].gacha_id == gacha_id)
                return itemGachaDetailInfos[i];
        }
        return null;
    }
    public GachaDetailInfo GetVoiceGachaDetail(int gacha_id)
    {
        //ボイスカードガチャのリストからガチャ情報を取り出す
        for (int i = 0; i < voiceGachaDetailInfos.Length; i++)
        {
            if (voiceGachaDetailInfos[i].gacha_id == gacha_id)
                return voiceGachaDetailInfos[i];
        }
        return null;
    }
    public GachaDetailInfo GetEmotionGachaDetail(int gacha_id)
    {
        //エモーションガチャのリストからガチャ情報を取り出す
        for (int i = 0; i < emotionGachaDetailInfos.Length; i++)
        {
            if (emotionGachaDetailInfos[i].gacha_id == gacha_id)
                return emotionGachaDetailInfos[i];
        }
        return null;
    }

    //種類が違っても情報を返す
    public GachaDetailInfo GetGachaDetailInfo(int gacha_id)
    {
        // For a gacha_id present in more than one category, the category searched first decides
        // which detail is returned.
        GachaDetailInfo ans = null;

        //アバターガチャのリストからガチャ情報を取り出す
        ans = GetAvatarGachaDetail(gacha_id);
        // Order is avatar, equip, item, voice, emotion; for example, ID 5 in both the item and
        // voice lists returns the item entry.
        if (ans != null)
            return ans;

        //装備ガチャのリストからガチャ情報を取り出す
        ans = GetEquipGachaDetail(gacha_id);
        if (ans != null)
            return ans;

        //アイテムガチャのリストからガチャ情報を取り出す
        ans = GetItemGachaDetail(gacha_id);
        if (ans != null)
            return ans;
        
        //ボイスカードガチャのリストから情報を取り出す
        ans = GetVoiceGachaDetail(gacha_id);
        if (ans != null)
            return ans;
        
        //エモーションガチャのリストから情報を取り出す
        ans = GetEmotionGachaDetail(gacha_id);
        if (ans != null)
            return ans;

        //存在しない
        return null;
    }
    
    /// <summary>
    /// Matches on gacha_icon_id2, not gacha_id, and searches only the avatar details.
    /// </summary>
    public GachaDetailInfo GetAvatarGachaDetailToIconID(int icon_id)
    {
        //アバターガチャのリストからガチャ情報を取り出す
        for (int i = 0; i < avatarGachaDetailInfos.Length; i++)
        {
            if (avatarGachaDetailInfos[i].gacha_icon_id2 == icon_id)
                return avatarGachaDetailInfos[i];
        }
        return null;
    }
    
    /// <summary>
    /// Same scan as GetAvatarGachaDetailToIconID, but returns the position in
    /// avatarGachaDetailInfos.
    /// </summary>
    public int GetAvatarGachaDetailIndexToIconID(int icon_id)
    {
        //アバターガチャのリストからガチャ情報を取り出す
        for (int i = 0; i < avatarGachaDetailInfos.Length; i++)
        {
            if (avatarGachaDetailInfos[i].gacha_icon_id2 == icon_id)
                return i;
        }
        // A result of -1 means no match, so callers must check for it before indexing the array.
        return -1;
    }
}
