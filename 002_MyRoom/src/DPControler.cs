/*
 * Tracks the player's DP, the time until it refills, and which owned items can restore it. The
 * coroutines UpdateDP and UpdateItem fetch data from the server and fill the fields that the
 * getters and properties return. Until those coroutines have run, DP is 0, repair time is zero and
 * the item list is empty. Both coroutines read their limits and item numbers from the global const
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class DPControler {
    
    public const int DP_MAX = 100;                          // DPの最大値 
    
    private List<InventoryListResponsePacket.Bag> m_RepairItemList;  // DP修復アイテムリスト 
    private int m_DP;                                       // 現在のDP値 
    private TimeSpan m_RepairTime;                          // 修復にかかる時間 
    
    public DPControler()
    {
        m_DP = 0;
        m_RepairTime = TimeSpan.Zero;
        m_RepairItemList = new List<InventoryListResponsePacket.Bag>();
    }
    
    // プロパティ 
    public int DP {
        get { return GetDP(); }
    }
    public TimeSpan RepairTime {
        get { return GetRepairTime(); }
    }
    public List<InventoryListResponsePacket.Bag> RepairItemList {
        get { return GetRepairItemList(); }
    }
    
    /// <summary>
    /// 復元に必要なアイテムを持っているかどうか 
    /// </summary>
    public bool IsHaveRepairItem {
        get { return ( m_RepairItemList != null ) && ( 0 < m_RepairItemList.Count ); }
    }
    /// <summary>
    /// DP値が最大値に達しているかどうか 
    /// </summary>
    public bool IsDPMax {
        // Uses exact equality with the constant DP_MAX, not the maximum that UpdateDP reads from
        // const data.
        get { return ( m_DP == DPControler.DP_MAX ); }
    }
    
    /// <summary>
    /// DP取得 
    /// </summary>
    public int GetDP()
    {
        return m_DP;
    }
    
    /// <summary>
    /// 修復にかかる時間を取得 
    /// </summary>
    public TimeSpan GetRepairTime()
    {
        return m_RepairTime;
    }
    
    /// <summary>
    /// DPテキスト取得 
    /// </summary>
    public string GetDPString()
    {
        return string.Format( StringTable.GetStringTable(StringTable.TableData.DP), m_DP );
    }
    
    /// <summary>
    /// 回復するまでにかかる時間を取得 
    /// </summary>
    public string GetRepairTimeString()
    {
        // Hours and minutes are passed as numbers, so the
        // table format must place both.
        return string.Format( StringTable.GetStringTable(StringTable.TableData.DP_NEED_TIME), m_RepairTime.Hours , m_RepairTime.Minutes );
    }
    
    /// <summary>
    /// DP回復に必要なアイテムリストを取得 
    /// </summary>
    public List<InventoryListResponsePacket.Bag> GetRepairItemList()
    {
        return m_RepairItemList;
    }
    
    public IEnumerator UpdateDP()
    {
        ConstData constData = GlobalResources.GLOBAL_RESOURCES.constData;
        // Only the first entry of each constant is used, and int.Parse throws if it is not
        // numeric.
        int maxDP = int.Parse(constData.Find(GameConstants.DP_MAX).value[0]);
        int repairTime = int.Parse(constData.Find(GameConstants.DP_REPAIR_TIME).value[0]);
        
        ChrStatRequestPacket chrStatReq = new ChrStatRequestPacket();
        yield return NetManager.inst.ExchangePacket (
                            delegate (ChrStatResponsePacket obj) {
                                // These fields change only when the response callback runs, so
                                // callers must wait for the yield to finish before reading them.
                                m_DP = obj.inAdventurePoint;
                                // 回復に必要な時間を計算 
                                // ( (最大回復DP値-1) - 現在のDP値 ) * 1DPの回復時間
                                // 負の値になる場合は0として計算 
                                int time = ((maxDP-1) - m_DP ) * repairTime;
                                if ( time < 0 ) {
                                    time = 0;
                                }
                                m_RepairTime = obj.inAdventureHealTime + TimeSpan.FromMinutes( time );
                            }
                            , chrStatReq);
    }
    
    /// <summary>
    /// アイテムの情報を更新する 
    /// </summary>
    public IEnumerator UpdateItem()
    {
        UnityEngine.Coroutine e;
        
        // アイテムリスト取得 
        List<ConstElement> repairItemList = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
        
        // Entries whose first value is null are skipped, but any other non-numeric value makes
        // int.Parse throw.
        List<int> items = new List<int>();
        if ( repairItemList != null ) {
            for(int index = 0; index < repairItemList.Count; index++) {
                if ( repairItemList[index].value[0] != null ) {
                    items.Add( int.Parse( repairItemList[index].value[0] ) );
                }
            }
        }
        
        // The list is cleared before the requests run, so it stays empty while they are in flight.
        m_RepairItemList.Clear();
        List<InventoryListResponsePacket.Bag> bagItemList = new List<InventoryListResponsePacket.Bag>();
        
        // ガレージから探す 
        e = CommonApi.ListupGarageStart ( (InventoryListResponsePacket.Bag[] objs, int can_create_garage_num) => {
            foreach (var bag in objs) {
                bagItemList.Add(bag);
            }
        } );
        // The garage is fetched first and the inventory second, and both results go into one
        // combined list.
        yield return e;
        
        // 全てのインベントリから探す 
        e = CommonApi.GetInventoryItemListStart ( objs => {
            foreach (var bag in objs.inBag) {
                bagItemList.Add(bag);
            }
        } );
        
        yield return e;
        
        // Each bag is added once for every matching item number, so a number listed twice in const
        // data adds the same bag twice.
        foreach ( InventoryListResponsePacket.Bag bagItem in bagItemList ) {
            foreach ( int item in items )  {
                if ( bagItem.itemNo == item ) {
                    m_RepairItemList.Add( bagItem );
                }
            }
        }
        
    }
    
}
