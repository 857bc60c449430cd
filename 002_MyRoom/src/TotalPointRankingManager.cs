/*
 * Builds the total point ranking screen. Awake registers the object as the shared instance behind
 * Inst and creates empty bag lists, then Start runs Init as a coroutine. Init shows a connect
 * dialog and waits on CommonApi requests whose callbacks fill the fields. It then resolves the
 * event element from the fetched status, removes the dialog and opens the main menu. Close,
 * reached when the menu reports Close, clears the instance and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TotalPointRankingManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in Close, so Inst is null before Awake and after Close.
    /// </summary>
    static private TotalPointRankingManager inst = null;
    private GameObject m_nowWindow = null;

    private TotalPointRankingEventStatusGetResponse m_eventStatus;  // イベント状況取得
    private TotalPointRankingEventElement m_eventData;              // 総合ポイントランキングイベント情報

    private int m_npcNo;
    private string m_npcName = null;

    private EquipListResponsePacket m_equipData;    // 装備情報リスト

    private List<InventoryListResponsePacket.Bag> m_inventoryList = null;
    private List<InventoryListResponsePacket.Bag> m_garageList = null;

    // インスタンス
    public static TotalPointRankingManager Inst
    {
        get { return inst; }
    }

    // イベント状態
    public TotalPointRankingEventStatusGetResponse EVENTSTATUS
    {
        get { return m_eventStatus; }
        set { m_eventStatus = value; }
    }

    // イベント情報
    public TotalPointRankingEventElement EVENTDATA
    {
        get { return m_eventData; }
    }
    
    public int NPCNo
    {
        // Setting the number also looks up and caches the NPC's name from the global NPC data;
        // there is no getter.
        set { m_npcNo = value; m_npcName = GlobalResources.GLOBAL_RESOURCES.npcData.find(m_npcNo).name; }
    }

    // 貯蔵庫データ
    public List<InventoryListResponsePacket.Bag> InventryList
    {
        get { return m_inventoryList; }
    }

    // ガレージデータ
    public List<InventoryListResponsePacket.Bag> GarageList
    {
        get { return m_garageList; }
    }

    // 装備データ
    public EquipListResponsePacket EQUIPDATA
    {
        get { return m_equipData; }
    }

    void Awake()
    {
        inst = this;

        m_inventoryList = null;
        m_garageList = null;
        // The lists start empty because the inventory and garage callbacks append with AddRange
        // rather than replace.
        m_inventoryList = new List<InventoryListResponsePacket.Bag>();
        m_garageList = new List<InventoryListResponsePacket.Bag>();
    }

	private IEnumerator Start()
	{
		yield return StartCoroutine(Init());
	}

    // マスターデータの変換・レスポンスでの情報取得
    private IEnumerator Init()
    {
        CommonUtilBase.CreateConnectDialog();

        // 総合ポイントランキングマスターデータ
        yield return InitTotalPointRankingEventData();

        // イベント状況取得
        yield return GetTotalPointRankingStatus();

        // 総合ポイントランキングイベントデータ取得
        GetTotalPointRankingEventData();

        // 貯蔵庫アイテム取得
        yield return GetItemsInInventory();

        // ガレージアイテム取得
        yield return GetItemsInGarage();

        CommonUtilBase.DeleteConnectDialog();

        CreateMainMenu();
    }

    /// <summary>
    /// マスターデータコンバート エフェクト表示データ初期化
    /// </summary>
    private IEnumerator InitTotalPointRankingEventData()
    {
        // 総合ポイントランキングデータ初期化
        yield return CommonApi.TotalPointRankingEventDataInitStart(response => {
        });
    }

    // イベント状態取得
    private IEnumerator GetTotalPointRankingStatus()
    {
        yield return CommonApi.TotalPointRankingEventStatusGetStart(res =>
        {
            m_eventStatus = res;
        });
    }

    // 総合ポイントランキングイベントデータ取得
    private void GetTotalPointRankingEventData()
    {
        // This reads event_id from the status fetched earlier in Init, so it must run after
        // GetTotalPointRankingStatus has set m_eventStatus, which is still null before then.
        m_eventData = GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventData.find(m_eventStatus.event_id);
    }

    /// <summary>
    /// 貯蔵庫取得処理
    /// </summary>
    private IEnumerator GetItemsInInventory()
    {
        yield return CommonApi.GetInventoryItemListStart(item =>
        {
            m_inventoryList.AddRange(item.inBag);
        });
    }

    /// <summary>
    /// ガレージ情報取得処理
    /// </summary>
    private IEnumerator GetItemsInGarage()
    {
        yield return CommonApi.ListupGarageStart((arg1, arg2) =>
        {
            // Only the first callback argument is kept as garage bags; the second is ignored.
            m_garageList.AddRange(arg1);
        });
    }

    /// <summary>
    /// 装備データ取得
    /// </summary>
    private IEnumerator GetEquipData()
    {
        yield return CommonApi.GetEquipInfoListStart(response =>
        {
            // The response becomes EQUIPDATA, which returns null until this runs.
            m_equipData = response;
        });
    }

    /// <summary>
    /// 総合ポイントランキングメインメニュー作成
    /// </summary>
    private void CreateMainMenu()
    {
        // Any window result other than Close leaves the manager alive.
        TotalPointRankingMainMenu.Create(res =>
        {
            // 閉じられた時
            if (res == GameConstants.WindowResult.Close)
                Close();
        });
    }

    // 画面終了時処理
    public void Close()
    {
        // The instance is cleared before destruction so later Inst reads return null rather than a
        // destroyed object.
        inst = null;
        DestroyImmediate(gameObject);
    }
}
