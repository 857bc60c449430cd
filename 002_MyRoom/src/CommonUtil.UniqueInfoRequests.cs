/*
 * Provides static helpers for fetching per-item detail packets, computing a skill level from a
 * cost table, and reading the device location. Each detail fetch subscribes a handler to the
 * shared network manager's receive event and sends a detail request for one unique item number. It
 * then yields once per frame until the handler captures a matching reply, unsubscribes, and passes
 * the reply on. SetItemBarUniqueInfo also stores each reply in a dictionary keyed by unique
 * number, so a caller can start several fetches and then use WaitUniqueInfo until the combined
 * count reaches the expected total. The skill helpers binary-search an ascending cost table, and
 * the location helper reports latitude and longitude once Unity's location service is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// よく使う機能集
/// </summary>
public partial class CommonUtil : CommonApiBase
{
    /// <summary>
    /// アイテム所持数取得
    /// </summary>
    /// <param name="isLockItem">ロックの有無</param>
    public static IEnumerator GetItemCount(int itemNo, System.Action<int> ret, bool isLockItem = false)
    {
        yield break;
    }

    static public IEnumerator GetUnlockedAchieveList(MonoBehaviour coroutineObj, Action<List<AchievementElement>> ret)
    {
        yield break;
    }
    static public void GetNotUnlockedAchieveList(System.Action<List<AchievementElement>> ret)
    {
    }

    /// <summary>
    /// 武器アップ用情報取得
    /// </summary>
    public static IEnumerator GetWeaponUniqueInfo(InventoryListResponsePacket.Bag item, System.Action<WeaponUniqueInfos> ret)
    {
        ItemInfoWeaponResponsePacket weaponRes = null;

        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find( item.itemNo );

        // Only item kind 2 takes the weapon path; for any other kind, or a unique number of 0, the
        // coroutine ends without ever calling ret.
        if ( itemElement.itemKind != 2 )
            yield break;

        if ( item.itemUniqueNo == 0 )
            yield break;

        // The handler checks both the packet type and inUniqueNo, so replies for other items that
        // arrive meanwhile are ignored. It writes the captured local that the wait loop polls.
        PacketRecieveHandler handler = delegate ( PacketType packetType, ResponsePacket packet )
        {
            if ( packet is ItemInfoWeaponResponsePacket )
            {
                if ( ( packet as ItemInfoWeaponResponsePacket ).inUniqueNo != item.itemUniqueNo )
                    return;

                weaponRes = packet as ItemInfoWeaponResponsePacket;
            }
        };

        // The handler is attached before the request is sent, so a reply that is handled right
        // after sending is still caught.
        NetManager.inst.packetRecieveEvent += handler;
        NetManager.inst.SendPacket( new AuctionItemDetailRequest( item.itemUniqueNo ), true );

        while ( weaponRes == null ) yield return null;

        // The handler is detached once a reply is captured, so it does not stay attached to the
        // shared event after the coroutine ends.
        NetManager.inst.packetRecieveEvent -= handler;

        // Hands the captured packet to the overload of the same name that takes the response
        // itself, passing ret along unchanged.
        GetWeaponUniqueInfo( item, weaponRes, ret );

        yield break;
    }

    /// <summary>
    /// 防具表示用情報取得
    /// </summary>
    public static IEnumerator GetClothUniqueInfo(InventoryListResponsePacket.Bag item, System.Action<ClothUniqueInfos> ret)
    {
        ItemInfoClothingResponsePacket clothRes = null;

        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find( item.itemNo );

        // Only item kind 3 is handled here; for any other kind ret is never called.
        if ( itemElement.itemKind != 3 )
            yield break;

        if( item.itemUniqueNo == 0 )
            yield break;

        // Uses the same type and unique-number filter as the weapon path, but for clothing
        // replies.
        PacketRecieveHandler handler = delegate ( PacketType packetType, ResponsePacket packet )
        {
            if ( packet is ItemInfoClothingResponsePacket )
            {
                if ( ( packet as ItemInfoClothingResponsePacket ).inUniqueNo != item.itemUniqueNo )
                    return;

                clothRes = packet as ItemInfoClothingResponsePacket;
            }
        };

        NetManager.inst.packetRecieveEvent += handler;
        NetManager.inst.SendPacket( new AuctionItemDetailRequest( item.itemUniqueNo ), true );

        while ( clothRes == null ) yield return null;

        NetManager.inst.packetRecieveEvent -= handler;

        GetClothUniqueInfo( item, clothRes, ret );

        yield break;
    }

    /// <summary>
    /// 指定の装備情報要求
    /// </summary>
    public static IEnumerator GetEquipInfo(MonoBehaviour coroutineObj, InventoryListResponsePacket.Bag item, Action<EquipListResponsePacket> ret)
    {
        yield break;
    }

    /// <summary>
    /// アイテムバーへの固有情報設定
    /// </summary>
    /// <param name="item">対象アイテム</param>
    /// <param name="bar">設定先のアイテムバー</param>
    /// <param name="wepDic">取得した武器情報の格納先</param>
    /// <param name="clothDic">取得した防具情報の格納先</param>
    public static IEnumerator SetItemBarUniqueInfo(InventoryListResponsePacket.Bag item, ItemBarBase bar, CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic, CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic)
    {
        // This one value serves as the filter inside the handlers and as the dictionary key.
        long UniqueNo = item.itemUniqueNo;

        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find( item.itemNo );

        // Every kind other than 2 goes to the clothing branch. Unlike the Get methods, there is no
        // check for kind 3 or for a zero unique number.
        if ( itemElement.itemKind == 2 )
        {
            ItemInfoWeaponResponsePacket weaponRes;

            PacketRecieveHandler handler = delegate ( PacketType packetType, ResponsePacket packet )
            {
                if ( packet is ItemInfoWeaponResponsePacket )
                {
                    if ( ( packet as ItemInfoWeaponResponsePacket ).inUniqueNo != UniqueNo )
                        return;

                    weaponRes = packet as ItemInfoWeaponResponsePacket;
                }
            };

            NetManager.inst.packetRecieveEvent += handler;

            // The declaration above leaves the local unassigned. This assignment makes it
            // definitely assigned before the wait loop reads it, and marks the state as still
            // waiting.
            weaponRes = null;
            NetManager.inst.SendPacket( new AuctionItemDetailRequest( UniqueNo ), true );

            while ( weaponRes == null ) yield return null;

            NetManager.inst.packetRecieveEvent -= handler;

            bar.SetWeaponUniqueInfo( item, weaponRes );
            // The entry is added only after the bar has been set. WaitUniqueInfo counts these
            // entries, so its wait ends only after every bar is filled.
            wepDic.Add( UniqueNo, weaponRes );
        }
        else
        {
            ItemInfoClothingResponsePacket clothRes;

            PacketRecieveHandler handler = delegate ( PacketType packetType, ResponsePacket packet )
            {
                if ( packet is ItemInfoClothingResponsePacket )
                {
                    if ( ( packet as ItemInfoClothingResponsePacket ).inUniqueNo != UniqueNo )
                        return;

                    clothRes = packet as ItemInfoClothingResponsePacket;
                }
            };

            NetManager.inst.packetRecieveEvent += handler;

            // Initialised for the same reason as in the weapon branch: the wait loop needs a
            // definitely assigned null.
            clothRes = null;
            NetManager.inst.SendPacket( new AuctionItemDetailRequest( UniqueNo ), true );

            while ( clothRes == null ) yield return null;

            NetManager.inst.packetRecieveEvent -= handler;

            bar.SetClothUniqueInfo( item, clothRes );
            clothDic.Add( UniqueNo, clothRes );
        }
    }

    /// <summary>
    /// 固有情報の取得待ち
    /// </summary>
    /// <param name="cnt">取得する情報の数</param>
    public static IEnumerator WaitUniqueInfo(CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic, CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic, int cnt)
    {
        while ( wepDic.Count + clothDic.Count < cnt ) yield return null;
    }

    /// <summary>
    /// スキルレベル計算
    /// </summary>
    /// <param name="userSkill">スキル情報</param>
    /// <param name="tableSkill">スキルのテーブル</param>
    /// <param name="indexStart">開始位置（リストの先頭がレベル1の場合は0、レベル0の場合は1を指定）</param>
    public static int CalculateSkillLv(int userSkill, SkillElement tableSkill, int indexStart = 0)
    {
        // The result is one more than the highest index whose cost is at most userSkill, so the
        // costs must be ascending. A missing table yields level 0.
        if ( tableSkill == null )
            return 0;

        if( userSkill < tableSkill.listSkillCost[indexStart] )
            return 0;

        //　2分探索でLv計算
        int lv = ( tableSkill.listSkillCost.Length - indexStart ) / 2;

        // min is the last index known to be reached, and max is an exclusive upper bound for the
        // next guess.
        int min = indexStart;
        int max = tableSkill.listSkillCost.Length;

        if( userSkill == tableSkill.listSkillCost[indexStart] )
           return indexStart + 1;

        // A value at or above the last cost gives the highest level, the array length.
        if( userSkill >= tableSkill.listSkillCost[tableSkill.listSkillCost.Length - 1] )
           return tableSkill.listSkillCost.Length;

        // The two early returns keep the loop's reads in range. Because the value is below the
        // last cost, any reached index is not the last one, so lv+1 exists. Because the value is
        // above the start cost, an unreached lv is past the start, so lv-1 exists.
        while ( true )
        {
            // A value reached at lv but below the next cost gives level lv+1. For example,
            // with costs {10,20,30,40}, start 0 and value 25, lv starts at 2. Since 25 < 30 and 25
            // >= 20, the result is 2.
            if ( userSkill >= tableSkill.listSkillCost[lv] )
            {
                if ( userSkill < tableSkill.listSkillCost[lv + 1] )
                    return ++lv;

                min = lv;
                // Steps halfway toward max, rounding up, so lv always advances.
                lv += ( max - lv + 1 ) / 2;
            }
            else
            {
                if ( userSkill >= tableSkill.listSkillCost[lv - 1] )
                    return lv;

                // The next guess lies between the last reached index and this one.
                max = lv;
                lv = min + ( lv - min ) / 2;
            }
        }
    }

    public static int CalculateSkillLv(int userSkill, List<int> skillCost, int indexStart = 0)
    {
        // An empty list, or one no longer than indexStart, returns 0 before any element is read.
        if ( skillCost.Count <= indexStart )
            return 0;

        if ( userSkill < skillCost[indexStart] )
            return 0;

        //　2分探索でLv計算
        int lv = ( skillCost.Count - indexStart ) / 2;

        int min = indexStart;
        int max = skillCost.Count;

        if ( userSkill == skillCost[indexStart] )
            return indexStart + 1;

        // A value at or above the last cost gives the highest level, the list count.
        if ( userSkill >= skillCost[skillCost.Count - 1] )
            return skillCost.Count;

        // For example, take costs {5,15,25,35,45}, start 0 and value 40. lv starts at 2, and cost
        // 25 is reached but 35 is not below 40, so min becomes 2 and lv becomes 2+(5-2+1)/2=4.
        // Cost 45 is not reached, while cost 35 at index 3 is, so the result is 4.
        while ( true )
        {
            if ( userSkill >= skillCost[lv] )
            {
                if ( userSkill < skillCost[lv + 1] )
                    return ++lv;

                min = lv;
                // Rounding up here keeps lv moving when max-lv is 1.
                lv += ( max - lv + 1 ) / 2;
            }
            else
            {
                if ( userSkill >= skillCost[lv - 1] )
                    return lv;

                // The next guess lies between the last reached index and this one.
                max = lv;
                lv = min + ( lv - min ) / 2;
            }
        }
    }

    //GPS取得
    public static IEnumerator GetGPSData( MonoBehaviour coroutineObj, System.Action<float, float> ret )
    {
        // デバイスの位置情報サービスが有効かどうか。
        if ( !UnityEngine.Input.location.isEnabledByUser )
            yield break;

        // 必要な精度と、位置情報の更新を通知する為の移動距離を指定後に、位置情報の取得を開始する。
        // https://docs.unity3d.com/jp/540/ScriptReference/LocationService.Start.html
        UnityEngine.Input.location.Start( 10, 10 );

        // LocationServiceStatus.Initializingは、デバイスの位置情報サービス(以下、LocationService)が初期化中である事を表す。
        // https://docs.unity3d.com/jp/540/ScriptReference/LocationServiceStatus.html
        while ( UnityEngine.Input.location.status == LocationServiceStatus.Initializing )
        {
            // Yields each frame while the service is still initialising; there is no timeout here.
            yield return null;
        }

        // Only the Running state reads data. If the service failed or stopped, or the user
        // disabled location, ret is never called.
        if ( UnityEngine.Input.location.status == LocationServiceStatus.Running )
        {
            // 最後に使用した位置情報を更新する
            UnityEngine.Input.location.Start();
            // Waits half a second after the second Start before reading lastData.
            yield return new WaitForSeconds(0.5f);

            // デバイスの緯度と経度を取得
            float latitude = UnityEngine.Input.location.lastData.latitude;
            float longitude = UnityEngine.Input.location.lastData.longitude;

            // ret receives latitude first, then longitude, both in degrees as Unity reports them.
            ret( latitude, longitude );
        }
    }
}
