/*
 * Static wrappers that send one request packet each through NetManager.inst.ExchangePacket and
 * hand the response, or just its result, to the caller's callback. They return the Coroutine so a
 * caller can yield on it and wait for the exchange to end. A few helpers chain these calls inside
 * their own coroutines: one totals bag stacks per item number, and one empties the sub bag move by
 * move. The rest manage the UI around logout and quitting, toggle bloom on the 3D camera, and
 * build a defense-mode PvP room request.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public partial class CommonApi : CommonUtil {

	/// <summary>
	/// Passes the whole purchase response to dst, so the caller reads both the result and any other
	/// returned data from it.
	/// </summary>
	public static Coroutine PurchaseMyRoomItem (System.Action<MyRoomPurchaseFurniureResponsePacket> dst, int product_id, int item_count)
	{
		return NetManager.inst.ExchangePacket<MyRoomPurchaseFurniureResponsePacket> (r => dst (r), new MyRoomPurchaseFurniureRequestPacket (product_id, item_count));
	}

	public static Coroutine SellMyRoomItem (System.Action<MyRoomSellFurniureResponsePacket> dst, long item_unique_no)
	{
		return NetManager.inst.ExchangePacket<MyRoomSellFurniureResponsePacket> (r => dst (r), new MyRoomSellFurniureRequestPacket (item_unique_no));
	}

	/// <summary>
	/// Only r.Result reaches dst; the rest of the response is dropped here.
	/// </summary>
	public static Coroutine ChangeMyRoomFriendOpen (System.Action<ServerApiResult> dst, bool open_flg)
	{
		return NetManager.inst.ExchangePacket<MyRoomChangeOpenStatusResponsePacket> (r => dst (r.Result), new MyRoomChangeOpenStatusRequestPacket (open_flg));
	}

	public static Coroutine CheckMyRoomEnter (System.Action<ServerApiResult> dst, int character_no)
	{
		return NetManager.inst.ExchangePacket<MyRoomCheckEnterResponsePacket> (r => dst (r.Result), new MyRoomCheckEnterRequestPacket (character_no));
	}

	/// <summary>
	/// Result and Infos are forwarded together straight from the response, so Infos arrives
	/// whatever Result says.
	/// </summary>
	public static Coroutine GetMyRoomFriendInfo (System.Action<ServerApiResult,MyRoomFriendInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<MyRoomGetFriendResponsePacket> (r => dst (r.Result, r.Infos), new MyRoomGetFriendRequestPacket ());
	}

	public static Coroutine GetMyRoomEnableRooms (System.Action<ServerApiResult,MyRoomFriendInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<MyRoomGetEnableRoomsResponsePacket>(r => dst(r.Result, r.Infos), new MyRoomGetEnableRoomsRequestPacket ());
	}

	public static Coroutine AddMyRoomFriend (System.Action<ServerApiResult> dst, int friend_character_no)
	{
		return NetManager.inst.ExchangePacket<MyRoomAddFriendResponsePacket> (r => dst (r.Result), new MyRoomAddFriendRequestPacket (friend_character_no));
	}

	public static Coroutine RemoveMyRoomFriend (System.Action<ServerApiResult> dst, int friend_character_no)
	{
		return NetManager.inst.ExchangePacket<MyRoomRemoveFriendResponsePacket> (r => dst (r.Result), new MyRoomRemoveFriendRequestPacket (friend_character_no));
	}

	/// <summary>
	/// Because of params, calling this with no ids still sends one request, carrying an empty
	/// array.
	/// </summary>
	public static Coroutine AddMyRoomFriends (System.Action<ServerApiResult> dst, params int[] friend_character_nos)
	{
		return NetManager.inst.ExchangePacket<MyRoomAddFriendsResponsePacket> (r => dst (r.Result), new MyRoomAddFriendsRequestPacket (friend_character_nos));
	}

	public static Coroutine RemoveMyRoomFriends (System.Action<ServerApiResult> dst, params int[] friend_character_nos)
	{
		return NetManager.inst.ExchangePacket<MyRoomRemoveFriendsResponsePacket> (r => dst (r.Result), new MyRoomRemoveFriendsRequestPacket (friend_character_nos));
	}

	/// <summary>
	/// The person value goes into a MyRoomRegistCapacityRequestPacket, and only the result is
	/// passed back.
	/// </summary>
	public static Coroutine ChangeMyRoomProfileOpen (System.Action<ServerApiResult> dst, int person)
	{
		return NetManager.inst.ExchangePacket<MyRoomRegistCapacityResponsePacket> (r => dst (r.Result), new MyRoomRegistCapacityRequestPacket (person));
	}

	public static Coroutine GetMyRoomCreateInfo (System.Action<MyRoomGetCreateInfoResponsePacket> dst)
	{
		// dst is handed to ExchangePacket as is, with no wrapping lambda, so it receives the full
		// response packet.
		return NetManager.inst.ExchangePacket<MyRoomGetCreateInfoResponsePacket> (dst, new MyRoomGetCreateInfoRequestPacket ());
	}

	public static Coroutine GetMyRoomDeliveryInfo (System.Action<MyRoomGetDeliveryInfoResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket<MyRoomGetDeliveryInfoResponsePacket> (dst, new MyRoomGetDeliveryInfoRequestPacket ());
	}

	public static Coroutine MyRoomDeliveryItem (System.Action<ServerApiResult> dst, int recipe_id, MyRoomDeliveryItemInfo[] delivery_items)
	{
		return NetManager.inst.ExchangePacket<MyRoomDeliveryItemResponsePacket> (r => dst (r.Result), new MyRoomDeliveryItemRequestPacket (recipe_id, delivery_items));
	}

	public static Coroutine CreateStartMyRoomRecipe (System.Action<ServerApiResult> dst, int recipe_id, int slot_id)
	{
		return NetManager.inst.ExchangePacket<MyRoomStartCreateResponsePacket> (r => dst (r.Result), new MyRoomStartCreateRequestPacket (recipe_id, slot_id));
	}

	public static Coroutine AcceptMyRoomRecipe (System.Action<ServerApiResult> dst, int slot_id)
	{
		return NetManager.inst.ExchangePacket<MyRoomReceiveCreateItemResponsePacket> (r => dst (r.Result), new MyRoomReceiveCreateItemRequestpacket (slot_id));
	}
	
	/// <summary>
	/// This one-argument overload passes true, so locked items are left out of the totals.
	/// </summary>
	public static Coroutine GetItemStacksStart (System.Action<CompactDictionary<int, int>> dst) 
	{
		return NetManager.inst.StartCoroutine( GetItemStacksTask(dst, true) );
	}

	/// <summary>
	/// Both overloads run GetItemStacksTask on NetManager.inst, so the task runs for as long as
	/// that object keeps running coroutines.
	/// </summary>
	public static Coroutine GetItemStacksStart (System.Action<CompactDictionary<int, int>> dst, bool exclude_lock_item)
	{
		return NetManager.inst.StartCoroutine(GetItemStacksTask(dst, exclude_lock_item));
	}
	
	/// <summary>
	/// dst is always invoked exactly once, after the bag listing; the dictionary may be empty.
	/// </summary>
	public static IEnumerator GetItemStacksTask(System.Action<CompactDictionary<int, int>> dst, bool exclude_lock_item) 
	{
		// Starting from an empty array means that if the listing callback never assigns, the loop
		// below runs zero times and dst still gets an empty dictionary.
		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];
		// Yielding on the listing coroutine holds this task until the bag list has come back; the
		// callback's second argument is ignored.
		yield return ListupBagStart((res, _) => bags = res);

		var dict = new CompactDictionary<int, int>();
		// With exclude_lock_item false every entry passes the filter; with true, entries whose
		// locked flag is set are skipped.
		foreach (var bag in bags.Where (b => !exclude_lock_item || !b.locked)) 
		{
			// The key is created with 0 first so the += below always has an entry to add to.
			if (!dict.ContainsKey(bag.itemNo)) 
			{
				dict.Add(bag.itemNo, 0);
			}
			// Stacks are summed per item number, so several bag entries of one item collapse
			// into a single count. For example, entries of 3 and 5 for the same item give 8.
			dict[bag.itemNo] += bag.itemCount;
		}
		dst (dict);
	}

	/// <summary>
	/// Moves every stack of the sub bag into the bag, one request after another.
	/// </summary>
	public static IEnumerator AllDumpInSubbagItem()
	{
		// An empty array here means a listing that never calls back leads to no moves at all.
		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];
		yield return ListupSubBagStart((res, _) => bags = res, InventoryType.SubBag);

		foreach (var bag in bags)
		{
			// Each move is yielded before the next starts, so requests go one at a time. The
			// result is ignored, so a failed move does not stop the ones after it. Each move
			// carries the whole stack count.
			yield return MoveFromGarageStart(result => { }, InventoryType.SubBag, bag.itemUniqueNo, bag.itemCount);
		}
	}

	/// <summary>
	/// reinItemCount defaults to 0 when the caller leaves it out.
	/// </summary>
	public static Coroutine ReincarnationExecStart(System.Action<ReinCarnationExecResponsePacket> dst, short reinItemCount = 0)
	{
		return NetManager.inst.ExchangePacket<ReinCarnationExecResponsePacket>(r => dst(r), new ReinCarnationExecRequestPacket(reinItemCount));
	}

	public static Coroutine ReincarnationHistoryStart(System.Action<ReinCarnationHistoryResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket<ReinCarnationHistoryResponsePacket>(r => dst(r), new ReinCarnationHistoryRequestPacket());
	}
	/// <summary>
	/// Sends the item's unique id together with the bonus skill item number to replace and the one
	/// to put in its place.
	/// </summary>
	public static Coroutine ReincarnationBonusSkillChangeStart(System.Action<ReinCarnationChangeBonusSkillResponsePacket> dst,
															   long itemUID,
															   int srcBonusSkillItemNo,
															   int changeBonusSkillItemNo)
	{

		return NetManager.inst.ExchangePacket<ReinCarnationChangeBonusSkillResponsePacket>(r => dst(r),
			new ReinCarnationChangeBonusSkillRequestPacket(itemUID, srcBonusSkillItemNo, changeBonusSkillItemNo));
	}

	public static Coroutine ReincarnationBonusSkillLearningStart(System.Action<ReinCarnationLearningBonusSkillResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket<ReinCarnationLearningBonusSkillResponsePacket>(r => dst(r), new ReinCarnationLearningBonusSkillRequestPacket());
	}
	public static Coroutine ReincarnationBonusSkillChangeCheckStart(System.Action<ReinCarnationChangeCheckBonusSkillResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket<ReinCarnationChangeCheckBonusSkillResponsePacket>(r => dst(r), new ReinCarnationChangeCheckBonusSkillRequestPacket());
	}

	//--- WvW ---
	public static Coroutine WvWGetRankInfo(System.Action<WvWGetRankInfoResponsePacket> dst)
	{
        return NetManager.inst.ExchangePacket<WvWGetRankInfoResponsePacket>(r => dst(r), new WvWGetRankInfoRequestPacket());
	}
	/// <summary>
	/// Registration returns only the result; any other data in the response is not passed on.
	/// </summary>
	public static Coroutine WvWRegisterRank(System.Action<ServerApiResult> dst, int rank_id)
	{
		return NetManager.inst.ExchangePacket<WvWRegisterRankResponsePacket>(r => dst(r.Result), new WvWRegisterRankRequestPacket(rank_id));
	}
	public static Coroutine WvWMoveStart(System.Action<WvWMoveResponsePacket> dst, int wvw_move_id)
	{
		return NetManager.inst.ExchangePacket<WvWMoveResponsePacket>(r => dst(r), new WvWMoveRequestPacket(wvw_move_id));
	}

	//--- ItemExchange ---
	public static Coroutine ItemExchangeStart(System.Action<ItemExchangeExecResponsePacket> dst, int item_exchagne_id)
	{
		return NetManager.inst.ExchangePacket<ItemExchangeExecResponsePacket>(r => dst(r), new ItemExchangeExecRequestPacket(item_exchagne_id));

	}


	//--- ElementCase ---
	public static Coroutine ElementCaseInStart(System.Action<ServerApiResult> dst, long item_uid, int amount, InventoryType src_inventory)
	{
		return NetManager.inst.ExchangePacket<ElementCaseInResponse>(r => dst(r.result), new ElementCaseInRequest(item_uid, amount, src_inventory));
	}
	/// <summary>
	/// dst_inventory names the inventory the amount is moved into.
	/// </summary>
	public static Coroutine ElementCaseOutStart(System.Action<ServerApiResult> dst, long item_uid, int amount, InventoryType dst_inventory)
	{
		return NetManager.inst.ExchangePacket<ElementCaseOutResponse>(r => dst(r.result), new ElementCaseOutRequest(item_uid, amount, dst_inventory));
	}
	public static Coroutine ListupElementCaseStart(System.Action<InventoryListResponsePacket.Bag[], int> dst)
	{
		// The list entries and the case capacity come back as two separate callback arguments.
		return NetManager.inst.ExchangePacket<ElementCaseListResponse>(r => dst(r.dataS, r.capacity), new ElementCaseListRequest());
	}
	public static Coroutine ElementCaseGetAddStatusStart(System.Action<ElementCaseGetAddStatusResponse> dst)
	{
		return NetManager.inst.ExchangePacket<ElementCaseGetAddStatusResponse>(r => dst(r), new ElementCaseGetAddStatusRequest());
	}


	//--- Recycle ---
	public static Coroutine RecyclePointGetPoint(System.Action<Recycle.RecycleGetInfoResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket<Recycle.RecycleGetInfoResponsePacket>(r => dst(r),new Recycle.RecycleGetInfoRequestPacket());
	}
	/// <summary>
	/// The whole array of items to convert goes out in a single request.
	/// </summary>
	public static Coroutine RecyclePointConvertPoint(System.Action<Recycle.RecycleExchageItemForPointResponsePacket> dst,
															Recycle.ExchangeItemInfo[] changeItems)
	{
		return NetManager.inst.ExchangePacket<Recycle.RecycleExchageItemForPointResponsePacket>(
			r => dst(r),
			new Recycle.RecycleExchageItemForPointRequestPacket(changeItems)
		);
	}
	/// <summary>
	/// tradeCount is a byte, so one request can ask for 0 to 255 trades.
	/// </summary>
	public static Coroutine RecyclePointTradeItem(System.Action<Recycle.RecycleExchagePointForItemResponsePacket> dst, 
													int shopItemID, byte tradeCount)
	{
		return NetManager.inst.ExchangePacket<Recycle.RecycleExchagePointForItemResponsePacket>(
			r => dst(r),
			new Recycle.RecycleExchagePointForItemRequestPacket(shopItemID,tradeCount)
		);
	}

	//--- Bank ---
	public static Coroutine BankDepositStart(System.Action<BankDepositResponse> dst, int depositMoney)
	{
		// Amounts are ints, and the full response is forwarded so the caller can read the outcome
		// from it.
		return NetManager.inst.ExchangePacket<BankDepositResponse>(r => dst(r), new BankDepositRequest(depositMoney));
	}
	public static Coroutine BankWithdrawStart(System.Action<BankWithdrawResponse> dst, int withdrawMoney)
	{
		return NetManager.inst.ExchangePacket<BankWithdrawResponse>(r => dst(r), new BankWithdrawRequest(withdrawMoney));
	}
	public static Coroutine BankGetStatusStart(System.Action<BankStatusResponse> dst)
	{
		return NetManager.inst.ExchangePacket<BankStatusResponse>(r => dst(r), new BankStatusRequest());
	}
	//--- Bank END ---

	//--- Party ---
	public static Coroutine PartyGetBonusInfoStart(System.Action<PartyGetBonusInfoResponse> dst)
	{
		return NetManager.inst.ExchangePacket<PartyGetBonusInfoResponse>(r => dst(r), new PartyGetBonusInfoRequest());
	}
	//---

	//--- Relief ---
	public static Coroutine ReliefSetting(System.Action<ReliefSetingsResponsePacket> dst,long roomUid,bool relief )
	{
		// Sends the room uid and the relief flag together in one settings request.
		return NetManager.inst.ExchangePacket<ReliefSetingsResponsePacket>(r => dst(r), new ReliefSetingsRequestPacket(roomUid, relief));
	}
	public static Coroutine ReliefList(System.Action<ReliefListResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket<ReliefListResponsePacket>(r => dst(r), new ReliefListRequestPacket());
	}
	//--- 

	public static YesNoExec CreateLogoutDialog(Action<bool> dst)
    {
        string text = string.Empty;
		if (CommonIsVerba(ServerInfo.currentServerInfo))
		{
			text = CommonLocalizedText(4115);
		}
		else
		{
			text = string.Concat(CommonLocalizedText(1089), Environment.NewLine, CommonLocalizedText(1090));
		}
		return YesNoExec.Create(r => dst(r), CommonLocalizedText(1088), text);
	}

	// The server group that shows the single logout message: the WvW group.
	static bool CommonIsVerba(ServerInfo info)
	{
		// Decides by the serverGroupNo of the given server info alone.
		return GameConstants.IsWvWServer(info.serverGroupNo);
	}

	static string CommonLocalizedText(int no)
	{
		// Thin lookup into StringTable by number, used for every text of the logout dialog.
		return StringTable.GetStringTable(no);
	}

	/// <summary>
	/// Counts text elements rather than chars, so a character built from several chars, such as a
	/// surrogate pair or a letter with a combining mark, is kept whole. For example, "abcde" with
	/// textMax 3 gives "abc", and a text at or under the limit is returned unchanged. A null input
	/// gives an empty string. A negative textMax reaches SubstringByTextElements with a negative
	/// length, and that call throws.
	/// </summary>
	public static string StringLengthCheck(string in_text, int textMax)
    {
        var text = in_text;
        if (text == null)
            return string.Empty;
        System.Globalization.StringInfo stringInfo = new System.Globalization.StringInfo(text);
        if (stringInfo.LengthInTextElements > textMax)
            text = stringInfo.SubstringByTextElements(0, textMax);
        return text;
    }

	/// <summary>
	/// Never ends by itself: it yields null once per frame forever, so whoever starts it must stop
	/// it. On a frame where Return is pressed, it passes the debug field's text to the callback if
	/// the object and its Text component are found. Then it writes the log panel's lines to the
	/// error log.
	/// </summary>
	public static IEnumerator DebugInputTask(System.Action<string> text)
    {
		while(true)
        {
            if(Input.GetKeyDown(KeyCode.Return))
            {
                var textObject = GameObject.Find("DebugInputField/Text");
                if(textObject)
                {
                    var v = textObject.GetComponent<Text>();
                    if(v)
                    {
                        text?.Invoke(v.text);
                    }
                }
                var log = GameObject.Find("Log/Panel/Text");
                if(log)
                {
                    var v = log.GetComponent<Text>();
                    if(v)
                    {
                        // Splits only on "\r\n", so lines separated by a lone "\n" stay one entry.
                        // The lines are logged in reverse order, last line first.
                        foreach (var x in v.text.Split(new[] { "\r\n" }, StringSplitOptions.None).Reverse()) {
                            Debug.LogError(x);
                        }
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Returns the existing component if there is one, otherwise adds one. Unity's == null also
    /// treats a destroyed component as missing.
    /// </summary>
    public static T GetOrAddComponent<T>(GameObject game_object) where T :Component
    {
        var component = game_object.GetComponent<T>();
        if(component == null)
        {
            component = game_object.AddComponent<T>();
        }
        return component;
    }

    public static void LogoutTask()
    {
        // The main UI is hidden before the dialog appears; LogoutAnswer shows it again when the
        // answer is no.
        UIManager.MainUIVisible = false;
        CreateLogoutDialog(LogoutAnswer);
    }

    /// <summary>
    /// The logout question's answer (the menu's and the back key's): no gives the main UI back, yes
    /// logs out (the server told) and returns to the title.
    /// </summary>
    public static void LogoutAnswer(bool result)
    {
        if (!result)
        {
            UIManager.MainUIVisible = true;
        }
        else
        {
            // The logout request is started first, then the return-to-title coroutine is run
            // through CommonUtilBase.
            NetManager.inst.LogoutStart();
            CommonUtilBase.StartCoroutine(CommonUtil.ReturnToTitle());
        }
    }

    public static void ExitRoomStart()
    {
        NetManager.inst.StartCoroutine(ExitRoomTask());
    }

    public static IEnumerator ExitRoomTask()
    {
        // WaitForSeconds uses scaled time, so a changed Time.timeScale changes how long this waits
        // before quitting.
        yield return new WaitForSeconds(3);

        Application.Quit();
    }

	public static void SetBloom(bool flag)
    {
		// The camera is found by its full scene path, and every branch below uses the result.
		var targetGameObject = GameObject.Find("AppMain/Root/Container/3D/3DBase/3DCamera(Clone)");
        var fastBloom = targetGameObject.GetComponent<BloomOptimized>();
        // Turning bloom off deactivates the whole camera object and destroys its bloom component
        // if it has one.
        if(!flag)
        {
			targetGameObject.SetActive(false);
            if(fastBloom!= null)
            {
                GameObject.Destroy(fastBloom);
                fastBloom = null;
            }
        }
        else
        {
			var rendSetting = UnityEngine.Object.FindObjectOfType<SceneRenderSettings>();
			// Turning bloom on does anything only when a SceneRenderSettings exists and its
			// bloomNotUsed flag is false; otherwise the camera is left as it was.
			if (rendSetting != null && !rendSetting.bloomNotUsed)
            {
				targetGameObject.SetActive(true);
                if(fastBloom == null)
                {
                    fastBloom = targetGameObject.AddComponent<BloomOptimized>();
                }
                // The shader is loaded again on each enable, and threshold and intensity are
                // copied from the scene's render settings every time.
                fastBloom.fastBloomShader = Resources.Load<Shader>("Shaders/FastBloom");
				fastBloom.threshold = rendSetting.bloomThreshold;
				fastBloom.intensity = rendSetting.bloomIntensity;
            }
        }
    }

    public static UnityEngine.Coroutine DefenseMakeRoomStart(System.Action<ServerApiResult, MapApiResult> dst,
											int map_no,
											int maximum_jon,
											int timeLimit_sec,
											int waitTime_sec,
											string comment,
											string password,
											int mission_no,
											int limit_lv_min,
											int limit_lv_max,
											int limit_rein_min,
											int limit_rein_max,
											int combatPowerMin,
											int combatPowerMax)
	{
		// Only the listed parameters vary. The rule and room mode are fixed to Defense, and the
		// remaining request arguments are fixed values (0, false, SEACH_ALL, false, an empty
		// string, false, 0). Both the server result and the map result are forwarded to dst.
		return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket> (r => dst (r.result, r.map_result),
			new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, FieldVsRule.Defense, 0, PvpRoomMode.Defense, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.SEACH_ALL, false, limit_rein_min, limit_rein_max, string.Empty, false, 0, combatPowerMin, combatPowerMax));
	}
}
