/*
 * Wraps map loading, offline server calls and many game requests as Unity coroutines that report
 * their results through a callback instead of a return value. Map loading gathers the field's
 * music and any extra paths, loads them one at a time through AssetBundleManager, and hands the
 * filled dictionary to the caller once every load has finished. Most request methods send one
 * packet through NetManager.inst.ExchangePacket or one named command through
 * GameCommandApi.CallCommand, then pass the reply, or one field of it, to dst. The offline and
 * title calls instead sign in on a separate socket for each request through OfflineConnectTask and
 * close it after the single exchange. A few tasks chain several requests in a fixed order, such as
 * the avatar refresh and the character list, which also collects pushed look packets while it
 * waits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public partial class CommonApi : CommonUtil
{
    /// <summary>
    /// Variant without extra paths: it passes an empty array, so only the field's music is loaded.
    /// </summary>
    public static Coroutine LoadMapResourceStart(System.Action<CompactDictionary<string, Object>> dst, MobfieldInResponse mobfieldin, bool test_only)
    {
        var task = LoadMapResourceTask(dst, mobfieldin, test_only, new string[] { });
        return CommonUtilBase.StartCoroutine(task);
    }

    /// <summary>
    /// Starts the load on the shared coroutine runner and returns the Coroutine, so a caller can
    /// yield on it to wait until dst has been called.
    /// </summary>
    public static Coroutine LoadMapResourceStart(System.Action<CompactDictionary<string, Object>> dst, MobfieldInResponse mobfieldin, bool test_only, string[] add_resource_paths)
    {
        var task = LoadMapResourceTask(dst, mobfieldin, test_only, add_resource_paths);
        return CommonUtilBase.StartCoroutine(task);
    }

    /// <summary>
    /// Does the load itself; a caller yields on it directly or starts it through
    /// LoadMapResourceStart. dst is called once, at the end, with every resource that was found. A
    /// path that fails to load has no entry, so the dictionary can hold fewer entries than there
    /// were paths.
    /// </summary>
    public static IEnumerator LoadMapResourceTask(System.Action<CompactDictionary<string, Object>> dst, MobfieldInResponse mobfieldin, bool test_only, string[] add_resource_paths)
    {
        if (dst == null)
        {
            Debug.LogError("第一引数(dst)がnullだよ LoadMapResourceTask");
        }
        if (mobfieldin == null)
        {
            Debug.LogError("第二引数(mapInfo)がnullだよ LoadMapResourceTask");
        }
        if (add_resource_paths == null)
        {
            // Replacing null with an empty array lets the copy loop below run without a separate
            // check.
            add_resource_paths = new string[] { };
        }

        // Filled by the load callbacks in LoadResource and keyed by the requested path.
        var resourceDefine = new CompactDictionary<string, Object>();

        // Logs the count before any load starts, to help match later "not found" errors to this
        // request.
        Debug.Log("(UIS)ロードするリソースの数  add:" + add_resource_paths.Length);

        // The field's music is loaded with the map, so that the field change finds it by name.
        List<string> addResourcePaths = new List<string>();
        // The field is looked up by the map's geometry number. If no field matches, or the field
        // has no music name, only the caller's paths are loaded.
        FieldElement fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(mobfieldin.inFieldGeometryNumber);
        if (fieldElement != null && !string.IsNullOrEmpty(fieldElement.bgm_name))
        {
            addResourcePaths.Add(fieldElement.bgm_name);
        }
        // Caller-supplied paths are loaded after the field's music. Their position in the load
        // order is fixed by this append.
        foreach (var path in add_resource_paths)
        {
            addResourcePaths.Add(path);
        }
        // Everything queued loads here one at a time. Each load waits until AssetBundleManager
        // reports it is idle, so only one bundle request is in flight at any moment.
        foreach (var path in addResourcePaths)
        {
            LoadResource(resourceDefine, path);
            while (AssetBundleManager.IsLoading())
            {
                yield return null;
            }
        }

        // Runs only after the last load has finished. With no paths at all the loop is skipped and
        // dst gets an empty dictionary in the same frame.
        dst(resourceDefine);
    }

    /// <summary>
    /// Starts one asynchronous load and records its result in list from the callback. The method
    /// itself returns at once; LoadMapResourceTask waits on AssetBundleManager.IsLoading to know
    /// when the callback has run.
    /// </summary>
    private static void LoadResource(CompactDictionary<string, Object> list, string path)
    {
        AssetBundleManager.LoadResourceStart
                (
                    (error, resource) => {
                        // A missing resource is logged and leaves no entry, so callers must expect
                        // the key to be absent.
                        if (resource == null)
                            {
                                Debug.LogError("ファイルが見つからなかったよ :" + path);
                            }
                            else
                            {
                                // The dictionary is keyed by the requested path, which callers
                                // look the resource up by, so a second load of the same path
                                // returns here before Add. The first one loaded wins.
                                if (list.ContainsKey(path))
                                {
                                    return;
                                }
                                Debug.Log("LoadResourceした :" + path);
                                list.Add(path, resource);
                            }
                        }, path
                );
    }

    /// <summary>
    /// マップのシーンをロードする
    /// </summary>
    /// <param name="dst">ロードしたマップのGameObject</param>
    /// <param name="path">ファイルパス</param>
    /// <param name="owner">呼び出し元</param>
    public static IEnumerator LoadMapScene(System.Action<GameObject> dst, string path, MonoBehaviour owner)
    {
        // owner is not read here; the wait below yields to whichever runner drives this iterator.
        Debug.Log("マップのシーンのロードをするよー!");

        // Both locals are captured by the load callback, which is how its result reaches the code
        // after the wait loop.
        GameObject loaded_map = null;
        bool is_loading = true;

        // The map bundle holds the map's model, which is placed in the loaded scene. The callback
        // clears is_loading in every case, so the wait loop below always ends; a missing file
        // leaves loaded_map null.
        AssetBundleManager.LoadResourceStart((filename, resource) =>
        {
            // The `as` test treats a resource of any other type the same as a missing one: it is
            // logged and loaded_map stays null.
            if (resource as GameObject == null)
            {
                Debug.LogError("ファイルが見つからなかったよ :" + filename);
            }
            else
            {
                // Instantiate places a copy in the scene; that copy is what dst receives.
                loaded_map = (GameObject)Object.Instantiate(resource);
            }
            is_loading = false;
        }, path);

        while (is_loading)
        {
            yield return null;
        }

        Debug.Log("マップのシーンのロードが終わりました");
        // dst may receive null, so callers must handle a map that failed to load.
        dst(loaded_map);
    }

    /// <summary>
    /// ランダムキャラ取得通信
    /// </summary>
    public static Coroutine RandomCharaGetStart(System.Action<RandomCharaListGetResponsePacket.Element[]> dst)
    {
        // Only the element array from the reply reaches dst; the rest of the packet is dropped.
        return NetManager.inst.ExchangePacket<RandomCharaListGetResponsePacket>(
            (packet) => dst(packet.infoS),
            new RandomCharaListGetRequest());
    }


    /// <summary>
    /// ジュエル再ロードまでの残り時間取得通信
    /// </summary>
    public static Coroutine GetJuelRestTimeStart(System.Action<int> dst)
    {
        // The command's first reply field is the remaining time as an integer. A negative value is
        // reported as 0, so a reply of "-1" gives 0 and "120" gives 120. int.Parse throws on text
        // that is not a number.
        return GameCommandApi.CallCommand((data) =>
            {
                var result = int.Parse(data[0]);

                if (result < 0)
                {
                    dst(0);
                }
                else
                {
                    dst(result);
                }
            }, "schedule_stone_charge_get_time");
    }


    /// <summary>
    /// オフラインプレイのConnect
    /// </summary>
    public static IEnumerator OfflineConnectTask<T>(System.Action<T> dst, AccountInfo accinfo, RequestPacket request) where T : ResponsePacket
    {
        // This method is not an iterator, so the setting is read when it is called, not when the
        // coroutine starts. Both branches reach NeoOfflineConnectTask, because
        // OldOfflineConnectTask forwards straight to it.
        if (TorrelixSetting.Instance.IgnoreNeoAuthLogin) {
            return OldOfflineConnectTask<T>(dst, accinfo, request);
        }
        else {
            return NeoOfflineConnectTask<T>(dst, accinfo, request);
        }
    }

    /// <summary>
    /// Signs in to the title server on a socket of its own, sends the one request and hands its
    /// reply to dst, then closes the socket. Without a socket dst is not called.
    /// </summary>
    public static IEnumerator NeoOfflineConnectTask<T>(System.Action<T> dst, AccountInfo accinfo, RequestPacket request) where T : ResponsePacket
    {
        TcpSocketWrapper socket = null;
        // The host list comes from the current server mapping and is handed to the sign-in task.
        HostAndPort[] hostAndports = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
        // Only the socket from the sign-in callback is kept; its result value is not read. The
        // task is started on the shared runner and waited on before going on.
        yield return CommonUtilBase.StartCoroutine(AuthLoginTask((result, newSocket) => socket = newSocket, accinfo, hostAndports, 10f, NetManager.inst));
        if (socket == null)
        {
            yield break;
        }
        // The exception argument of the reply callback is ignored, and dst receives whatever
        // response object the exchange passes.
        yield return CommonUtilBase.StartCoroutine(socket.exchangePaketStart<T>((res, exception) => dst(res), request));
        // The socket is closed only after the exchange coroutine has finished, so the reply is
        // read first.
        socket.closeSocket();
    }

    public static IEnumerator OldOfflineConnectTask<T>(System.Action<T> dst, AccountInfo info, RequestPacket request) where T : ResponsePacket
    {
        // Kept as a separate entry point, but it runs the same sign-in path as
        // NeoOfflineConnectTask.
        return NeoOfflineConnectTask<T>(dst, info, request);
    }

    /// <summary>
    /// [オフライン]稽古場再挑戦
    /// </summary>
    /// <param name="dst"></param>
    public static Coroutine OfflineReviveStart(System.Action<bool> dst)
    {
        // The first reply field is read as a flag: any nonzero value, for example "1", gives true,
        // and "0" gives false.
        return GameCommandApi.CallCommand((data) => dst(int.Parse(data[0]) != 0), "offline_revive_req");
    }

    /// <summary>
    /// オフライン用アイテム消費API
    /// </summary>
    [System.Obsolete("廃止予定です。ShopProductConsumeAtOfflineStartByGameProductIdに切り替えて下さい。")]
    public static Coroutine ShopProductConsumeAtOfflineStartObsolete(System.Action<ServerApiResult> dst, AccountInfo info, int product_no, int target_character_no = 0)
    {
        // Each call opens its own socket through OfflineConnectTask. This offline variant differs
        // from the title variant only in the third request argument, true here.
        return CommonUtilBase.StartCoroutine(OfflineConnectTask<ShopProductConsumeResponse>(
            (response) => dst(response.result),
            info,
            new ShopProductConsumeRequest(product_no, target_character_no, true)
            ));
    }

    /// <summary>
    /// The product is identified by game_product_id alone, so the product number argument is sent
    /// as 0.
    /// </summary>
    public static Coroutine ShopProductConsumeAtOfflineStartByGameProductId(System.Action<ServerApiResult> dst, AccountInfo info, int game_product_id, int target_character_no)
    {
        return CommonUtilBase.StartCoroutine(OfflineConnectTask<ShopProductConsumeResponse>(
            (response) => dst(response.result),
            info,
            new ShopProductConsumeRequest(0, target_character_no, true, game_product_id)
            ));
    }

    /// <summary>
    /// [オフライン/タイトル]アイテム消費API
    /// </summary>
    [System.Obsolete("廃止予定です。ShopProductConsumeAtTitleStartByGameProductIdniに切り替えて下さい。")]
    public static Coroutine ShopProductConsumeAtTitleStartObsolete(System.Action<ServerApiResult> dst, AccountInfo info, int product_no, int target_character_no = 0)
    {
        // Same request shape as the offline variant, but with the third request argument false.
        return CommonUtilBase.StartCoroutine(OfflineConnectTask<ShopProductConsumeResponse>(
            (response) => dst(response.result),
            info,
            new ShopProductConsumeRequest(product_no, target_character_no, false)
            ));
    }

    /// <summary>
    /// Title-side counterpart of the game-product-id call: product number 0 and the third argument
    /// false.
    /// </summary>
    public static Coroutine ShopProductConsumeAtTitleStartByGameProductId(System.Action<ServerApiResult> dst, AccountInfo info, int game_product_id, int target_character_no)
    {
        return CommonUtilBase.StartCoroutine(OfflineConnectTask<ShopProductConsumeResponse>(
            (response) => dst(response.result),
            info,
            new ShopProductConsumeRequest(0, target_character_no, false, game_product_id)
            ));
    }

    /// <summary>
    /// Sent over the main NetManager connection, not a separate socket. dst gets the result
    /// together with the additional statuses from the reply.
    /// </summary>
    public static Coroutine ShopRandomStatusProductGain(System.Action<ServerApiResult, InventoryListResponsePacket.AdditionalStatus_New[]> dst, AccountInfo info,int game_product_id,int target_character_no)
    {
         var request=new ShopRandomStatusProductGainRequest(game_product_id,target_character_no);

        return NetManager.inst.ExchangePacket<ShopRandomStatusProductGainResponse>(
        (response) =>
        {
            dst(response.result, response.additional_status);
        },
       request);
    }


    /// <summary>
    /// The title variant goes through OfflineConnectTask on its own socket and always sends 0 as
    /// the target character number.
    /// </summary>
    public static Coroutine ShopRandomStatusProductGainAtTitle(System.Action<ServerApiResult, InventoryListResponsePacket.AdditionalStatus_New[]> dst, AccountInfo info, int game_product_id)
    {
        return CommonUtilBase.StartCoroutine(OfflineConnectTask<ShopRandomStatusProductGainResponse>(
        (response) => dst(response.result, response.additional_status),
        info, new ShopRandomStatusProductGainRequest(game_product_id, 0)));
    }

    public static Coroutine FortRepairStart(System.Action<ServerApiResult> dst, int object_id)
    {
        // object_id is sent as the command's argument. The first reply field is parsed and cast to
        // ServerApiResult.
        return GameCommandApi.CallCommand(
            (data) => dst((ServerApiResult)int.Parse(data[0])),
            "cmd_fort_repair",
            object_id
            );
    }

    /// <summary>
    /// The items that follow the result in a command's reply, three values each: unique id, item
    /// number and amount. A reply with the result only gives none.
    /// </summary>
    static MinimumItemInfo[] ReadMinimumItemInfoS(string[] data)
    {
        // Field 0 is the result, and every full group of three fields after it becomes one item;
        // integer division drops an incomplete trailing group. A reply of 7 fields gives (7 - 1) /
        // 3 = 2 items, read from fields 1 to 3 and 4 to 6. One field gives 0 items, and zero
        // fields give (-1) / 3 = 0 because C# division truncates toward zero.
        MinimumItemInfo[] items = new MinimumItemInfo[(data.Length - 1) / 3];
        for (int i = 0; i < items.Length; i++)
        {
            items[i].item_uid = long.Parse(data[1 + i * 3]);
            items[i].item_no = int.Parse(data[2 + i * 3]);
            items[i].item_amount = int.Parse(data[3 + i * 3]);
        }
        return items;
    }

    /// <summary>
    /// Passes only the simple info array from the reply.
    /// </summary>
    public static Coroutine FortInfoListingStart(System.Action<SiegeFortSimpleInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<FortInfoListResponse>(
        (response)=> dst(response.siege_fort_simple_info),
       new FortInfoListRequest());
    }

    /// <summary>
    /// dst takes a nullable value, so it can be called with null when the reply carries no detail.
    /// </summary>
    public static Coroutine FortInfoDetailStart(System.Action<SiegeFortDetailInfo?> dst)
    {
        return NetManager.inst.ExchangePacket<FortInfoDetailResponse>(
        (response)=> dst(response.fort_detail),
       new FortInfoDetailRequest());
    }

    /// <summary>
    /// Single-item overload, chosen by dst's type, using the non-"_ex" command. It keeps only the
    /// first parsed item, and FirstOrDefault gives a default MinimumItemInfo when the reply lists
    /// none. to_garage is sent as 1 or 0.
    /// </summary>
    public static Coroutine FortGainItemStart(System.Action<ServerApiResult, MinimumItemInfo> dst,bool to_garage)
    {
        return GameCommandApi.CallCommand(
            (data) => dst((ServerApiResult)int.Parse(data[0]), ReadMinimumItemInfoS(data).FirstOrDefault()),
            "cmd_fort_gain_item",
            ((to_garage) ? 1 : 0)
            );
    }

    /// <summary>
    /// List overload, which uses the "_ex" command and hands every parsed item to dst.
    /// </summary>
    public static Coroutine FortGainItemStart(System.Action<ServerApiResult, MinimumItemInfo[]> dst, bool to_garage)
    {
        return GameCommandApi.CallCommand(
            (data) => dst((ServerApiResult)int.Parse(data[0]), ReadMinimumItemInfoS(data)),
            "cmd_fort_gain_item_ex",
            ((to_garage) ? 1 : 0)
            );
    }
	
	/// <summary>
    /// 分解 第一錬成
    /// </summary>
	/// <returns>The start.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="gain_item_no">Gain item no.</param>
	/// <param name="cost_item_uidS">Cost item uid.</param>
    public static Coroutine RecycleStart(System.Action<CreationResponsePacket> dst, int gain_item_no, long[] cost_item_uidS)
	{
        // Cost items are given by unique id. The item-info list and the trailing int array are
        // sent empty, and the boolean flag is false.
        return NetManager.inst.ExchangePacket<CreationResponsePacket>(
            (packet) => dst(packet),
            new CreatinRequest(CreatinRequest.CreationMode.Recycle, gain_item_no, cost_item_uidS, new MinimumItemInfo[]{ } , false, new int[] { }));
    }
	
	/// <summary>
	/// The opposite of RecycleStart: the uid list is sent empty and the cost is given as item
	/// infos. The other arguments are the same.
	/// </summary>
	public static Coroutine RecycleStartByCoin(System.Action<CreationResponsePacket> dst, int gain_item_no, MinimumItemInfo[] costItems)
	{
		var cost_item_uidS = new long[] { };

		return NetManager.inst.ExchangePacket<CreationResponsePacket>(
            (packet) => dst(packet),
            new CreatinRequest(CreatinRequest.CreationMode.Recycle, gain_item_no, cost_item_uidS, costItems, false, new int[] { }));
    }
	
	/// <summary>
    /// 分解 第二錬成
    /// </summary>
	/// <returns>The start.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="recipe_no">Recipe_no.</param>
	/// <param name="base_item_uid">Base item_uid.</param>
	/// <param name="plus_item_uidS">Plus item_uid.</param>
	public static Coroutine RecycleSecondStart(System.Action<CreationResponsePacket> dst, int recipe_no, long base_item_uid, long[] plus_item_uidS)
    {
		// The base item's uid goes first, followed by the additional uids in their given order;
		// base 10 with [20, 30] is sent as [10, 20, 30]. AddRange throws ArgumentNullException if
		// plus_item_uidS is null.
		var new_uids = new List<long>();
		new_uids.Add(base_item_uid);
		new_uids.AddRange(plus_item_uidS);

        return NetManager.inst.ExchangePacket<CreationResponsePacket>(
            (packet) => dst(packet),
            new CreatinRequest(CreatinRequest.CreationMode.RecycleSecond, recipe_no, new_uids.ToArray(), new MinimumItemInfo[] { }, false, new int[] { }));
    }
	
	/// <summary>
    /// 挑戦モード用 ルーム建て
    /// </summary>
	/// <param name="waitTime_sec">自分が入室できるまで 時間  ⇒ 0 で時間制限なし </param>
	public static Coroutine ChallengeMakeRoomStart(System.Action<MapApiResult> dst,
                                                   System.Int32             maximum_jon,
                                                   System.Int32             timeLimit_sec,
                                                   System.Int32             waitTime_sec,
                                                   System.String            comment,
                                                   System.String            password,
                                                   FieldVsRule              rule,
                                                   System.Int32             rule_option,
                                                   System.Int32             mission_no,
                                                   System.Int32             limit_lv_min,
                                                   System.Int32             limit_lv_max,
												   System.Int32             campaignId,
                                                   System.Int32             combatPowerMin,
                                                   System.Int32             combatPowerMax )
    {
        // Builds a room request in Challenge mode. The first argument and the team, flag, string
        // and -1 arguments are fixed here, so a caller cannot set them. Only the map result from
        // the reply reaches dst.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(
            (packet) => dst(packet.map_result),
            new PvpMakeRoomRequest(
                                        0, 
                                        maximum_jon,
                                        timeLimit_sec,
                                        waitTime_sec,
                                        comment, 
                                        password,
                                        (rule),
                                        rule_option,
                                        PvpRoomMode.Challenge,
                                        mission_no,
                                        limit_lv_min,
                                        limit_lv_max,
                                        false,
                                        default(PvRuleElement.TeamType),
                                        false,
                                        0,
                                        -1,
                                        string.Empty,
                                        false,
										campaignId,
                                        combatPowerMin,
                                        combatPowerMax));
    }
	
	/// <summary>
    /// 挑戦モード用 ルームリスト
    /// </summary>
	/// <returns>The start.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="serch_organize_type">Serch organize type.</param>
	public static  Coroutine ChallengeListRoomStart(System.Action<System.Int64,PvpRoomInfo[]> dst, PvpRoomSerchOrganizeType serch_organize_type)
    {
        // dst receives the reply's wait time and its room array, in that order. The organize type
        // is sent as its integer value.
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(
            (packet) => dst(packet.waitTime,packet.rooms),
            new PvpListRequest(false, (System.Int32)serch_organize_type, PvpRoomMode.Challenge, PvRuleElement.TeamType.SEACH_ALL, false)); // 常にフルルーム以下を検索する
    }
	
	/// <summary>
    /// 挑戦モードアイテムチェック
    /// </summary>
	/// <returns>The start.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="floor_id">Floor identifier.</param>
	public static Coroutine ChallengeItemListStart(System.Action<ChallengeItemListResponse> dst, int floor_id)
    {
		// Returns the whole reply packet so the caller can read every item list field.
		return NetManager.inst.ExchangePacket<ChallengeItemListResponse>(
            (packet) => dst(packet),
			new ChallengeItemListRequest(floor_id));
    }
	
	/// <summary>
	/// Overload without a floor: the request is sent with floor id 0.
	/// </summary>
	public static Coroutine ChallengeItemListStart(System.Action<ChallengeItemListResponse> dst)
    {
		return NetManager.inst.ExchangePacket<ChallengeItemListResponse>(
            (packet) => dst(packet),
			new ChallengeItemListRequest(0));
    }
	
	/// <summary>
    /// 挑戦モードラストストックアイテムチェック
    /// </summary>
	/// <returns>The start.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="cost_item_uid">Cost item uid.</param>
	public static Coroutine ChallengeItemExpertStart(System.Action<ServerApiResult> dst, long cost_item_uid)
    {
		// Only the result code reaches dst; the cost item is named by its unique id.
		return NetManager.inst.ExchangePacket<ChallengeItemExpertResponse>(
			(packet) => dst(packet.result),
			new ChallengeItemExpertRequest(cost_item_uid));
		
    }
	
	/// <summary>
    /// 挑戦モード再挑戦アイテムチェック
    /// </summary>
	/// <returns>The start.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="floor_id">Floor identifier.</param>
	public static Coroutine ChallengeItemPayStart(System.Action<ServerApiResult> dst, int floor_id)
    {
		// The floor id is the only request input, and only the result code is returned.
		return NetManager.inst.ExchangePacket<ChallengeItemPayResponse>(
			(packet) => dst(packet.result),
			new ChallengeItemPayRequest(floor_id));
    }
	
	/// <summary>
    /// 挑戦モードアイテム消費
    /// </summary>
	/// <returns>The start.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="floor_id">Floor identifier.</param>
	/// <param name="to_garage">If set to <c>true</c> to garage.</param>
	public static Coroutine ChallengeItemGainStart(System.Action<ServerApiResult> dst, int floor_id, bool to_garage, CatalogItemInfo request_item, short amount)
    {
		// The floor, garage flag, requested catalog item and amount all go into a single request;
		// dst gets only the result code.
		return NetManager.inst.ExchangePacket<ChallengeItemGainResponse>(
            (packet) => dst(packet.result),
			new ChallengeItemGainRequest(floor_id, to_garage, request_item, amount));
    }
	
   /// <summary>
    /// 挑戦モードクリアリスト
    /// </summary>
	/// <returns>The start.</returns>
	/// <param name="dst">Dst.</param>
	public static Coroutine ChallengeDungeonGetClearListStart(System.Action<DungeonClearInfo[]> dst)
	{
		// Passes the clear info array from the reply.
		return NetManager.inst.ExchangePacket<ChallengeDungeonClearListResponsePacket>(
			(packet) => dst(packet.infoS),
			new ChallengeDungeonClearListRequest());
	}
	
	/// <summary>
	/// Plain variant; the _WaitDialog variant below sends the same request through
	/// ExchangePacketWithDialog.
	/// </summary>
	public static Coroutine GetEquipBuffListStart(System.Action<BuffExInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<EquipBuffListResponsePacket>(
         (packet) => dst(packet.BuffEx),
        new EquipBuffListRequestPacket());
    }

    /// <summary>
    /// cancelAction is handed to ExchangePacketWithDialog together with the request, and the buff
    /// list is extracted from the reply the same way.
    /// </summary>
    public static Coroutine GetEquipBuffListStart_WaitDialog(System.Action<BuffExInfo[]> dst, System.Action cancelAction)
    {
        return NetManager.inst.ExchangePacketWithDialog<EquipBuffListResponsePacket>(
         (packet) => dst(packet.BuffEx),
        cancelAction, new EquipBuffListRequestPacket());
    }

    /// <summary>
    /// リザルト情報を取得する(1ラインだけ)
    /// </summary>
    /// <returns>The start.</returns>
    /// <param name="dst">Dst.</param>
    public static Coroutine PvpCountResultGetStart(System.Action<PvpCountResultResponse> dst)
    {
        // Returns the whole reply packet unchanged.
        return NetManager.inst.ExchangePacket<PvpCountResultResponse>(
         (packet) => dst(packet),
        new PvpCountResultRequest());
    }

    /// <summary>
    /// Also used by UpdatePlayerAvater to read the current equipment.
    /// </summary>
    public static Coroutine GetEquipInfoListStart(System.Action<EquipListResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
         (packet) => dst(packet),
        new EquipListRequestPacket());
    }


    /// <summary>
    /// Dialog variant of the equipment list; cancel is passed to ExchangePacketWithDialog.
    /// </summary>
    public static Coroutine GetEquipInfoListStart_WaitDialog(System.Action<EquipListResponsePacket> dst, System.Action cancel)
    {
        return NetManager.inst.ExchangePacketWithDialog<EquipListResponsePacket>(
         (packet) => dst(packet),
        cancel, new EquipListRequestPacket());
    }

    /// <summary>
    /// Rebuilds the own player's avatar from the equipment and bag the server holds now, then
    /// calls dst.
    /// </summary>
    public static IEnumerator UpdatePlayerAvater(System.Action dst)
    {
        // Each yield waits for the started request to finish, so the equipment reply is stored
        // before the bag request starts, and both are stored before the avatar is set.
        EquipListResponsePacket equip = null;
        yield return GetEquipInfoListStart(packet => { equip = packet; });
        InventoryListResponsePacket bag = null;
        yield return GetInventoryItemListStart(packet => { bag = packet; });
        // The avatar is set on PlayerController.inst from the equipment packet and the bag
        // contents, and dst runs only after this task has finished.
        yield return AvatarUtil.SetAvatarTask(PlayerController.inst, equip, bag.inBag);
        dst();
    }

    /// <summary>
    /// Returns the whole status packet.
    /// </summary>
    public static Coroutine GetCharaStatusStart(System.Action<ChrStatResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
         (packet) => dst(packet),
        new ChrStatRequestPacket());
    }

    /// <summary>
    /// Dialog variant of the status request; cancel is passed to ExchangePacketWithDialog.
    /// </summary>
    public static Coroutine GetCharaStatusStart_WaitDialog(System.Action<ChrStatResponsePacket> dst, System.Action cancel)
    {
        return NetManager.inst.ExchangePacketWithDialog<ChrStatResponsePacket>(
         (packet) => dst(packet),
        cancel, new ChrStatRequestPacket());
    }




    //マイキャラ情報一覧(全て自分のキャラだけですよ♡)
    public static Coroutine GetMyCharaDetailList(System.Action<PlayerInfo[]> dst)
    {
        // Starts the detail task on the shared runner, so a caller can yield on the returned
        // Coroutine.
        return CommonUtilBase.StartCoroutine(GetMyCharaDetailListInternal(dst));
    }

    /// <summary>
    /// The character list, each with the look that the server pushes after it. The look handler is
    /// set before the request, so looks sent with the list are kept; a look that has not come
    /// within ten seconds leaves that character with the list's info only. Without a list dst is
    /// not called.
    /// </summary>
    static IEnumerator GetMyCharaDetailListInternal(System.Action<PlayerInfo[]> dst)
    {
        ChrListResponsePacket chrListPacket = null;
        List<ChrAvatar2ResponsePacket> chrAvatar2Packets = new List<ChrAvatar2ResponsePacket>();
        // Keeps every pushed look packet and ignores other packet types. Packets for characters
        // not in the list are stored too, but no character matches them later.
        PacketRecieveHandler handler = (packetType, packet) =>
        {
            if (packetType == PacketType.PACKET_TYPE_CHRAVATAR2)
            {
                chrAvatar2Packets.Add((ChrAvatar2ResponsePacket)packet);
            }
        };
        NetManager.inst.packetRecieveEvent += handler;
        yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>(obj => chrListPacket = obj, new ChrListRequestPacket());
        // Time.realtimeSinceStartup is not affected by Time.timeScale, so the ten-second wait
        // holds even while the game is paused.
        float limit = Time.realtimeSinceStartup + 10f;
        // The loop counts packets, not distinct characters: with 3 characters it stops after any 3
        // look packets. It also stops at once when the list reply is null, or when the time limit
        // is reached.
        while (chrListPacket != null && chrAvatar2Packets.Count < chrListPacket.inChrNum && Time.realtimeSinceStartup < limit)
        {
            yield return null;
        }
        // The handler is removed before any exit, including the early return, so it does not stay
        // attached to NetManager.
        NetManager.inst.packetRecieveEvent -= handler;
        if (chrListPacket == null)
        {
            yield break;
        }

        // The array length follows inChrNum, and each character is read from inCharaInfo at the
        // same index.
        PlayerInfo[] playerInfos = new PlayerInfo[chrListPacket.inChrNum];
        for (int i = 0; i < playerInfos.Length; ++i)
        {
            ChrListResponsePacket.LoginCharacterInfo charaInfo = chrListPacket.inCharaInfo[i];
            playerInfos[i].SetInfo(charaInfo);
            // Find returns the first look packet with the matching character number. A character
            // with no look keeps only the info from the list.
            ChrAvatar2ResponsePacket avatar = chrAvatar2Packets.Find(packet => packet.inCharactorNumber == charaInfo.inCharaNo);
            if (avatar != null)
            {
                playerInfos[i].SetInfo(avatar);
            }
        }
        dst(playerInfos);
    }


    public static Coroutine AreaPartyGetMyAcceptParty(System.Action<PartyAcceptInfo> dst)
    {
        // Passes the accept info from the reply.
        return NetManager.inst.ExchangePacket<AreaPartyGetMyAcceptPartyResponse>(
            (packet) => dst(packet.AcceptInfo),
            new AreaPartyGetMyAcceptPartyRequest());
    }

    public static Coroutine GuildChangeMasterAsk(System.Action<ServerApiResult> dst, int charNo)
    {
        // charNo names the character to ask; only the result code is returned.
        return NetManager.inst.ExchangePacket<GuildChangeMasterAskResponse>(
            (packet) => dst(packet.result),
            new GuildChangeMasterAskRequest(charNo));
    }

    public static Coroutine GuildChangeMasterAns(System.Action<ServerApiResult> dst, int ans)
    {
        // The answer value is sent as an integer, and only the result code is returned.
        return NetManager.inst.ExchangePacket<GuildChangeMasterAnsResponse>(
            (packet) => dst(packet.result),
            new GuildChangeMasterAnsRequest(ans));
    }

    public static Coroutine GuildSetSubLeader(System.Action<ServerApiResult> dst, int subLeaderNo, int flg)
    {
        // The sub-leader number and flg are sent as given; dst gets the result code.
        return NetManager.inst.ExchangePacket<GuildSetSubLeaderResponse>(
            (packet) => dst(packet.result),
            new GuildSetSubLeaderRequest(subLeaderNo, flg));
    }

    /// <summary>
    /// Request without a force number; the overload below adds one.
    /// </summary>
    public static Coroutine WvWGetforceInfo(System.Action<WvWForceInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<WvWGetforceInfoResponse>(
            (packet) => dst(packet.infoS),
            new WvWGetforceInfoRequest());
    }
    /// <summary>
    /// Same reply handling as the overload above, but the request carries force_no.
    /// </summary>
    public static Coroutine WvWGetforceInfo(System.Action<WvWForceInfo[]> dst,int force_no)
    {
        return NetManager.inst.ExchangePacket<WvWGetforceInfoResponse>(
            (packet) => dst(packet.infoS),
            new WvWGetforceInfoRequest(force_no));
    }
    /// <summary>
    /// Passes the area info array from the reply.
    /// </summary>
    public static Coroutine WvWGetAreaInfo(System.Action<WvWAreaInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<WvWGetAreaInfoResponse>(
            (packet) => dst(packet.infoS),
            new WvWGetAreaInfoRequest());
    }
    public static Coroutine WvWGetFieldInfo(System.Action<WvWFieldInfo[],WvWFieldOBj[]> dst)
    {
        // dst receives the field infos and the field objects as two separate arrays from the same
        // reply.
        return NetManager.inst.ExchangePacket<WvWGetFieldInfoResponse>(
            (packet) => dst(packet.infoS , packet.objinfoS),
            new WvWGetFieldInfoRequest());
    }
}
