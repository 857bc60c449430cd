/*
 * Wraps the client's server calls as static methods: siege alliance applications, guild guardians,
 * the hair salon and the collection book. It also loads the assets a field needs before entry.
 * Each request method fills a parameter object specific to its response, builds an HTTP.Request
 * with a route and a handler that casts the returned object to the matching response type, and
 * starts request.Send() as a coroutine. Callers get results only through the dst callback.
 * LoadPrehaveAssetResource is itself a coroutine: it gathers paths and effects, loads them while
 * updating NetManager progress, and hands the filled dictionary to dst.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// Sends a siege application built from type, reqNum, index and the two factor values, and dst
	/// receives only the result field of the response. No error delegate is assigned here, unlike
	/// the guardian calls, so ErrorResponseCallback is not wired for this request.
	/// </summary>
	public static void ReqSServerBest(System.Action<ServerApiResult> dst, DateTime date, int type, int reqNum, int index, int factor1, int factor2)
	{
		SiegeSendAppResponse.SendSiegeSendAppParameter parameter = new SiegeSendAppResponse.SendSiegeSendAppParameter();
        parameter.type = type;
        parameter.req_num = reqNum;
        parameter.index = index;
		parameter.factor1 = factor1;
		parameter.factor2 = factor2;
		// send_date is the caller's DateTime converted by Common.toTimeStamp, and every siege and
		// guardian call in this class sets it the same way.
		parameter.send_date = Common.toTimeStamp(date);
		// The handler casts obj to SiegeSendAppResponse. If the request handed over another type,
		// the cast would throw InvalidCastException inside the handler before dst runs.
		HTTP.Request request = new HTTP.Request("", parameter, (obj) => {
            SiegeSendAppResponse response = (SiegeSendAppResponse)obj;
            dst(response.result);
		});
		// The method returns as soon as the send coroutine is started, so dst runs later from the
		// response handler and callers must not expect results on return.
		StartCoroutine(request.Send());
	}

	/// <summary>
	/// Fetches the applications for one type and index. dst gets the infoS array from the response
	/// unchanged, and nothing here checks it before passing it on.
	/// </summary>
	public static void ReqSGetAppliedServerBest(System.Action<AllianceData[]> dst, DateTime date, int type, int index)
	{
		SiegeGetAppListResponse.GetSiegeGetAppListParameter parameter = new SiegeGetAppListResponse.GetSiegeGetAppListParameter();
        parameter.type = type;
        parameter.index = index;
		parameter.send_date = Common.toTimeStamp(date);
		HTTP.Request request = new HTTP.Request("", parameter, (obj) => {
            SiegeGetAppListResponse response = (SiegeGetAppListResponse)obj;
            dst(response.infoS);
		});
		StartCoroutine(request.Send());
	}

	/// <summary>
	/// Answers an application from the alliance named by ope_alliance_id. is_approve and
	/// approve_level are sent as plain ints exactly as given, and dst receives only the result.
	/// </summary>
	public static void ReqSAppRes(System.Action<ServerApiResult> dst, DateTime date, int type, long ope_alliance_id, int is_approve, int approve_level)
	{
		SiegeAnsAppResResponse.SendSiegeAnsAppResParameter parameter = new SiegeAnsAppResResponse.SendSiegeAnsAppResParameter();
        parameter.type = type;
        parameter.ope_alliance_id = ope_alliance_id;
        parameter.is_approve = is_approve;
        parameter.approve_level = approve_level;
		parameter.send_date = Common.toTimeStamp(date);
		HTTP.Request request = new HTTP.Request("", parameter, (obj) => {
            SiegeAnsAppResResponse response = (SiegeAnsAppResResponse)obj;
            dst(response.result);
		});
		StartCoroutine(request.Send());
	}

	/// <summary>
	/// Sends only type and send_date, and dst receives the single info object of type AllianceApp
	/// rather than an array.
	/// </summary>
	public static void ReqSGetBestList(System.Action<AllianceApp> dst, DateTime date, int type)
	{
		SiegeRecAppAnsResponse.GetSiegeRecAppAnsParameter parameter = new SiegeRecAppAnsResponse.GetSiegeRecAppAnsParameter();
        parameter.type = type;
		parameter.send_date = Common.toTimeStamp(date);
		HTTP.Request request = new HTTP.Request("", parameter, (obj) => {
            SiegeRecAppAnsResponse response = (SiegeRecAppAnsResponse)obj;
            dst(response.info);
		});
		StartCoroutine(request.Send());
	}

	public static void ReqSGetAllianceGuild(System.Action<AllianceData[]> dst, DateTime date)
	{
		// Only send_date is set on this parameter, so the caller cannot narrow the request. dst
		// gets whatever infoS array comes back.
		SiegeGetAllianceGuildResponse.GetSiegeGetAllianceGuildParameter parameter = new SiegeGetAllianceGuildResponse.GetSiegeGetAllianceGuildParameter();
		parameter.send_date = Common.toTimeStamp(date);
		HTTP.Request request = new HTTP.Request("", parameter, (obj) => {
            SiegeGetAllianceGuildResponse response = (SiegeGetAllianceGuildResponse)obj;
            dst(response.infoS);
		});
		StartCoroutine(request.Send());
	}

	public static void ReqSAllianceRelease(System.Action<ServerApiResult> dst, DateTime date)
	{
		// Like the other siege calls above, this sends no route-specific fields beyond send_date
		// and assigns no error delegate, and dst gets only the result.
		SiegeAllianceReleaseResponse.GetSiegeAllianceReleaseParameter parameter = new SiegeAllianceReleaseResponse.GetSiegeAllianceReleaseParameter();
		parameter.send_date = Common.toTimeStamp(date);
		HTTP.Request request = new HTTP.Request("", parameter, (obj) => {
            SiegeAllianceReleaseResponse response = (SiegeAllianceReleaseResponse)obj;
            dst(response.result);
		});
		StartCoroutine(request.Send());
	}
	
	// ================= 守護神通信 =================
	
	public static void ReqGuardianDelive(System.Action<ServerApiResult> dst
									   , DateTime date
									   , ushort guardian_oid
									   , ushort guardian_id
									   , ulong faction_oid
									   , ulong account_id)
	{
		// Identifies the guardian by both guardian_oid and guardian_id and also sends faction and
		// account. The argument order here is faction_oid before account_id, which differs from
		// the get calls below, so callers must match each signature.
		GuildGuardianDeliveResponse.GetGuildGuardianDeliveParameter parameter = new GuildGuardianDeliveResponse.GetGuildGuardianDeliveParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.guardian_oid = guardian_oid;
		parameter.guardian_id = guardian_id;
		parameter.faction_oid = faction_oid;
		parameter.account_id = account_id;
		
		// The guardian calls name their route explicitly, and each one assigns an error delegate
		// the same way.
		HTTP.Request request = new HTTP.Request("guild_guardian/delive", parameter, (obj) => {
			GuildGuardianDeliveResponse response = (GuildGuardianDeliveResponse)obj;
			
			dst (response.result);
		});
		// The error delegate forwards the ServerErrorInfo to ErrorResponseCallback and does not
		// call dst itself.
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}
	
	public static void ReqGuildGuardianGetDelive(System.Action<GuardianDeliveData[]> dst
												 , DateTime date
												 , ulong account_id
												 , ulong faction_oid)
	{
		// Asks for delivery records by account and faction. dst receives infoS as a
		// GuardianDeliveData array.
		GuildGuardianGetDeliveResponse.GetGuildGuardianGetDeliveParameter parameter = new GuildGuardianGetDeliveResponse.GetGuildGuardianGetDeliveParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.account_id = account_id;
		parameter.faction_oid = faction_oid;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/get_delive", parameter, (obj) => {
			GuildGuardianGetDeliveResponse response = (GuildGuardianGetDeliveResponse)obj;
			
			dst (response.infoS);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}

	public static void ReqGuardianGet(System.Action<GuardianGetData> dst
								  , DateTime date
								  , ushort guardian_oid)
	{
		// Reads one guardian by guardian_oid alone. This response exposes its data as Info, with a
		// capital letter, instead of info or infoS.
		GuildGuardianGetResponse.GetGuildGuardianGetParameter parameter = new GuildGuardianGetResponse.GetGuildGuardianGetParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.guardian_oid = guardian_oid;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/get", parameter, (obj) => {
			GuildGuardianGetResponse response = (GuildGuardianGetResponse)obj;
			
			dst (response.Info);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}
	
	public static void ReqGuildGuardianGetInfo(System.Action<GuardianData[]> dst
											   , DateTime date
											   , ulong account_id
											   , ulong faction_oid)
	{
		// Uses the parameter type nested in GuildGuardianGetInfoResponse, carrying account and
		// faction only. dst gets the GuardianData array.
		GuildGuardianGetInfoResponse.GetGuildGuardianLvUpParameter parameter = new GuildGuardianGetInfoResponse.GetGuildGuardianLvUpParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.account_id = account_id;
		parameter.faction_oid = faction_oid;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/get_info", parameter, (obj) => {
			GuildGuardianGetInfoResponse response = (GuildGuardianGetInfoResponse)obj;
			
			dst (response.infoS);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}
	
	public static void ReqGuardianLvUp(System.Action<ServerApiResult> dst
									   , DateTime date
									   , ushort guardian_oid
									   , ushort guardian_id
									   , ulong account_id
									   , ulong faction_oid
									   , int status_no)
	{
		// Sends both guardian keys, account, faction and status_no as given. dst sees only the
		// result, so any updated guardian values would have to be read with one of the get calls.
		GuildGuardianLvUpResponse.GetGuildGuardianLvUpParameter parameter = new GuildGuardianLvUpResponse.GetGuildGuardianLvUpParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.guardian_oid = guardian_oid;
		parameter.guardian_id = guardian_id;
		parameter.account_id = account_id;
		parameter.faction_oid = faction_oid;
		parameter.status_no = status_no;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/lv_up", parameter, (obj) => {
			GuildGuardianLvUpResponse response = (GuildGuardianLvUpResponse)obj;
			
			dst (response.result);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}
	
	public static void ReqGuardianStUp(System.Action<ServerApiResult> dst
									   , DateTime date
									   , ushort guardian_oid

									   , ushort guardian_id
									   , ulong account_id
									   , ulong faction_oid
									   , int status_no
									   , bool proxy_confirm
									   , string proxy_oid)
	{
		// Carries the same identifying fields as ReqGuardianLvUp plus proxy_confirm and proxy_oid.
		// Both are copied into the parameter exactly as passed, whatever their combination.
		GuildGuardianStUpResponse.GetGuildGuardianStUpParameter parameter = new GuildGuardianStUpResponse.GetGuildGuardianStUpParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.guardian_oid = guardian_oid;

		parameter.guardian_id = guardian_id;
		parameter.account_id = account_id;
		parameter.faction_oid = faction_oid;
		parameter.status_no = status_no;
		parameter.proxy_confirm = proxy_confirm;
		parameter.proxy_oid = proxy_oid;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/st_up", parameter, (obj) => {
			GuildGuardianStUpResponse response = (GuildGuardianStUpResponse)obj;

			dst (response.result);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}
	
	public static void ReqGuardianStUpConfirm(System.Action<ServerApiResult, string> dst
									   , DateTime date
									   , ushort guardian_oid
									   
									   , ushort guardian_id
									   , ulong account_id
									   , ulong faction_oid
									   , int status_no)
	{
		// Sends the stat-up fields without the proxy pair and passes two values to dst: the result
		// and the response's proxy_text string.
		GuildGuardianStUpConfirmResponse.GetGuildGuardianStUpConfirmParameter parameter = new GuildGuardianStUpConfirmResponse.GetGuildGuardianStUpConfirmParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.guardian_oid = guardian_oid;
		
		parameter.guardian_id = guardian_id;
		parameter.account_id = account_id;
		parameter.faction_oid = faction_oid;
		parameter.status_no = status_no;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/st_up_confirm", parameter, (obj) => {
			GuildGuardianStUpConfirmResponse response = (GuildGuardianStUpConfirmResponse)obj;
			
			dst (response.result, response.proxy_text);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}

	public static void ReqGuardianFacilityUp(System.Action<ServerApiResult> dst
									  , DateTime date
									  , ushort guardian_oid
									  , string facility_name_id
									  , ulong account_id
									  , ulong faction_oid)
	{
		// Targets one facility by facility_name_id for the given guardian, account and faction,
		// posting to guild_guardian/facility_up.
		GuildGuardianFacilityUpResponse.GetGuildGuardianFacilityUpParameter parameter = new GuildGuardianFacilityUpResponse.GetGuildGuardianFacilityUpParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.guardian_oid = guardian_oid;
		parameter.facility_name_id = facility_name_id;
		parameter.account_id = account_id;
		parameter.faction_oid = faction_oid;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/facility_up", parameter, (obj) => {
			GuildGuardianFacilityUpResponse response = (GuildGuardianFacilityUpResponse)obj;
			
			dst (response.result);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		
		StartCoroutine(request.Send());
	}
	
	public static void ReqGuildGuardianFacilityUp(System.Action<ServerApiResult> dst
												  , DateTime date
												  , ulong faction_oid
												  , int pt)
	{
		// Posts to the same route with the same parameter type as ReqGuardianFacilityUp. It sets
		// only faction_oid and pt, so guardian_oid, facility_name_id and account_id keep whatever
		// values the parameter type starts with.
		GuildGuardianFacilityUpResponse.GetGuildGuardianFacilityUpParameter parameter = new GuildGuardianFacilityUpResponse.GetGuildGuardianFacilityUpParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.faction_oid = faction_oid;
		parameter.pt = pt;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/facility_up", parameter, (obj) => {
			GuildGuardianFacilityUpResponse response = (GuildGuardianFacilityUpResponse)obj;
			
			dst (response.result);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		
		StartCoroutine(request.Send());
	}
	
	public static void ReqGuildGuardianGetFacilityInfo(System.Action<FacilityData[]> dst
													   , DateTime date
													   , ulong faction_oid)
	{
		// Asks for facility data by faction only, using the parameter type nested in
		// GuildGuardianGetFacilityInfoResponse. dst gets a FacilityData array.
		GuildGuardianGetFacilityInfoResponse.GetGuildGuardianLvUpParameter parameter = new GuildGuardianGetFacilityInfoResponse.GetGuildGuardianLvUpParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.faction_oid = faction_oid;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/get_facility_info", parameter, (obj) => {
			GuildGuardianGetFacilityInfoResponse response = (GuildGuardianGetFacilityInfoResponse)obj;
			
			dst (response.infoS);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}

	public static void ReqGuardianChange(System.Action<ServerApiResult> dst
										 , DateTime date
										 , ushort guardian_oid
										 , ushort guardian_id
										 , ulong faction_oid
										 , ulong account_id
										 , int button_flag)
	{
		// button_flag is sent as an int together with both guardian keys, faction and account, and
		// only the result comes back.
		GuildGuardianChangeResponse.GetGuildGuardianChangeParameter parameter = new GuildGuardianChangeResponse.GetGuildGuardianChangeParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.guardian_oid = guardian_oid;
		parameter.guardian_id = guardian_id;
		parameter.faction_oid = faction_oid;
		parameter.account_id = account_id;
		parameter.button_flag = button_flag;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/change", parameter, (obj) => {
			GuildGuardianChangeResponse response = (GuildGuardianChangeResponse)obj;
			
			dst (response.result);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}
	
	public static void ReqGuardianRelease(System.Action<ServerApiResult> dst
										 , DateTime date
										 , ushort guardian_oid
										 , ushort guardian_id)
	{
		// Release and the rebirth call below send the same two guardian keys and differ only in
		// route and response type.
		GuildGuardianReleaseResponse.GetGuildGuardianReleaseParameter parameter = new GuildGuardianReleaseResponse.GetGuildGuardianReleaseParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.guardian_oid = guardian_oid;
		parameter.guardian_id = guardian_id;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/release", parameter, (obj) => {
			GuildGuardianReleaseResponse response = (GuildGuardianReleaseResponse)obj;
			
			dst (response.result);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}

	public static void ReqGuardianRebirth(System.Action<ServerApiResult> dst
												 , DateTime date
												 , ushort guardian_oid
												 , ushort guardian_id)
	{
		GuildGuardianRebirthResponse.GetGuildGuardianRebirthParameter parameter = new GuildGuardianRebirthResponse.GetGuildGuardianRebirthParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.guardian_oid = guardian_oid;
		parameter.guardian_id = guardian_id;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/rebirth", parameter, (obj) => {
			GuildGuardianRebirthResponse response = (GuildGuardianRebirthResponse)obj;
			
			dst (response.result);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}

	public static void ReqGuildGuardianGetInfoLAlli(System.Action<GuardianData[]> dst
													, DateTime date
													, ulong account_id
													, ulong faction_oid
													, ushort[] guardian_oid)
	{
		// The guardian_oid array goes out as one field, so a single request covers several
		// guardians of the account and faction. dst gets one GuardianData array for all of them.
		GuildGuardianGetInfoLAlliResponse.GetGuildGuardianGetInfoLAlliParameter parameter = new GuildGuardianGetInfoLAlliResponse.GetGuildGuardianGetInfoLAlliParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.account_id = account_id;
		parameter.faction_oid = faction_oid;
		parameter.guardian_oid = guardian_oid;
		
		HTTP.Request request = new HTTP.Request("guild_guardian/get_info_l_alli", parameter, (obj) => {
			GuildGuardianGetInfoLAlliResponse response = (GuildGuardianGetInfoLAlliResponse)obj;
			
			dst (response.infoS);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}
	
	public static void ReqGuildGuardianGetInfoLAllAlliance(System.Action<GuardianData[]> dst
														   , DateTime date
														   , ulong alliance_id
														   , ushort[] guardian_oid)
	{
		// Keyed by alliance_id instead of account and faction. It takes the same guardian_oid
		// array as ReqGuildGuardianGetInfoLAlli and returns the same element type.
		GuildGuardianGetInfoLAllAllianceResponse.GetGuildGuardianGetInfoLAllAllianceParameter parameter = new GuildGuardianGetInfoLAllAllianceResponse.GetGuildGuardianGetInfoLAllAllianceParameter();
		parameter.send_date = Common.toTimeStamp(date);
		parameter.alliance_id = alliance_id;
		parameter.guardian_oid = guardian_oid;

		HTTP.Request request = new HTTP.Request("guild_guardian/get_info_l_all_alliance", parameter, (obj) => {
			GuildGuardianGetInfoLAllAllianceResponse response = (GuildGuardianGetInfoLAllAllianceResponse)obj;
			
			dst (response.infoS);
		});
		request.error = delegate (ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};
		StartCoroutine(request.Send());
	}
	
	// ================= ヘアサロン通信 =================
	
	// 髪編集
	public static void ReqHSModify(System.Action<ServerApiResult> dst
										 , int hair_type
										 , int wig_color_id
										 , int change_price)
	{
		// Neither hair salon call sets send_date. This one passes true as the extra HTTP.Request
		// argument, which the attach-head call leaves out.
		HairSalonModifyResponse.Parameter parameter = new HairSalonModifyResponse.Parameter();
		parameter.hair_type = hair_type;
		parameter.wig_color_id = wig_color_id;
		parameter.change_price = change_price;
		
		HTTP.Request request = new HTTP.Request("hair_salon/modify", parameter, (obj) => {
			HairSalonModifyResponse response = (HairSalonModifyResponse)obj;
			dst (response.result);
		}, true);
		StartCoroutine(request.Send());
	}
	
	// 頭部を変更する
	public static void ReqHSAttachHead(System.Action<ServerApiResult> dst
										 , long account_id
										 , int head_type)
	{
		// Builds the attach-head parameter nested in HairSalonModifyResponse, and its handler also
		// casts to HairSalonModifyResponse. Both hair calls therefore read result from the same
		// response type.
		HairSalonModifyResponse.HairSalonAttachHeadParameter parameter = new HairSalonModifyResponse.HairSalonAttachHeadParameter();
		parameter.account_id = account_id;
		parameter.head_type = head_type;
		
		HTTP.Request request = new HTTP.Request("hair_salon/attach_head", parameter, (obj) => {
			HairSalonModifyResponse response = (HairSalonModifyResponse)obj;
			dst (response.result);
		});
		StartCoroutine(request.Send());
	}

	//================= 図鑑通信 ==================

	public static void ReqAnalyze(System.Action<CollectBookAnalyzeResponse.Info> dst
		, System.DateTime date)
	{
		// Sends only send_date to book/analyze/, with false as the extra request argument. dst
		// gets the response's info object.
		CollectBookAnalyzeResponse.Parameter parameter = new CollectBookAnalyzeResponse.Parameter ();
		if (date != null)
			parameter.send_date = Common.toTimeStamp(date);

		HTTP.Request request = new HTTP.Request ("book/analyze/", parameter, (obj) => {
			CollectBookAnalyzeResponse response = (CollectBookAnalyzeResponse)obj;

			dst (response.info);
		}, false);
		StartCoroutine (request.Send ());
	}


	public static void ReqCollectBookDisplayList(System.Action<CollectBookDisplayListResponse.CollectBookItemInfo[]> dst
		, System.DateTime date
		, int category
		, int type_flag
		, string search_name
		, int cate_specify
		, int account_type
		, int item_specifi
		, bool reverse
		, int index)
	{
		// Copies every filter argument into the parameter. cate_specify lands in category_specify
		// and item_specifi in item_specify, so renaming either side needs care. index and reverse
		// are sent exactly as given.
		CollectBookDisplayListResponse.Parameter parameter = new CollectBookDisplayListResponse.Parameter ();
		if (date != null) {
			parameter.send_date = Common.toTimeStamp (date);
		}
		parameter.category = category;
		parameter.type_flag = type_flag;
		parameter.search_name = search_name;
		parameter.category_specify = cate_specify;
		parameter.account_type = account_type;
		parameter.item_specify = item_specifi;
		parameter.reverse = reverse;
		parameter.index = index;

		HTTP.Request request = new HTTP.Request ("book/display_list/", parameter, (obj) => {
			CollectBookDisplayListResponse response = (CollectBookDisplayListResponse)obj;

			dst (response.infoS);
		}, false);
		StartCoroutine (request.Send ());
	}

	public static void ReqCollectBookDisplayListShrot(System.Action<CollectBookDisplayListShortResponse.CollectBookItemInfo[]> dst
		, System.DateTime date)
	{
		// Requests the short list with send_date only. The next method reuses this parameter and
		// response type.
		CollectBookDisplayListShortResponse.Parameter parameter = new CollectBookDisplayListShortResponse.Parameter ();
		if (date != null) {
			parameter.send_date = Common.toTimeStamp (date);
		}

		HTTP.Request request = new HTTP.Request ("book/short_display_list/", parameter, (obj) => {
			CollectBookDisplayListShortResponse response = (CollectBookDisplayListShortResponse)obj;

			dst (response.infoS);
		}, false);
		StartCoroutine (request.Send ());
	}

	public static void ReqCollectBookDisplayListShortWordCheck(System.Action<CollectBookDisplayListShortResponse.CollectBookItemInfo[]> dst
		, System.DateTime date)
	{
		CollectBookDisplayListShortResponse.Parameter parameter = new CollectBookDisplayListShortResponse.Parameter ();
		if (date != null) {
			parameter.send_date = Common.toTimeStamp (date);
		}

		// Same parameter and response types as the short list, but posted to the checkWord
		// sub-route. dst still receives infoS.
		HTTP.Request request = new HTTP.Request ("book/short_display_list/checkWord/", parameter, (obj) => {
			CollectBookDisplayListShortResponse response = (CollectBookDisplayListShortResponse)obj;

			dst (response.infoS);
		}, false);
		StartCoroutine (request.Send ());
	}

	public static void ReqCollectBookPermissionSet(System.Action<ServerApiResult> dst
		, System.DateTime date
		, CollectBookPermissionGetResponse.AccessPermission parameters)
	{
		// The AccessPermission object built by the caller is sent as the request parameter exactly
		// as passed, with true as the extra request argument. dst gets only the result.
		HTTP.Request request = new HTTP.Request ("book/permission/set/", parameters, (obj) => {
			CollectBookPermissionSetResponse response = (CollectBookPermissionSetResponse)obj;

			dst (response.result);
		}, true);

		StartCoroutine (request.Send ());
	}

	public static void ReqCollectBookPermissionGet(System.Action<ServerApiResult, CollectBookPermissionGetResponse.AccessPermission> dst
		, System.DateTime date
		, CollectBookPermissionGetResponse.Parameter parameters)
	{
		// dst receives the result and an AccessPermission, the same type
		// ReqCollectBookPermissionSet sends, so a value read here can be edited and passed to the
		// set call.
		HTTP.Request request = new HTTP.Request ("book/permission/get/", parameters, (obj) => {
			CollectBookPermissionGetResponse response = (CollectBookPermissionGetResponse)obj;

			dst (response.result, response.info);
		}, true);

		StartCoroutine (request.Send ());
	}

	public static void ReqCollectBookRegisterPaper(System.Action<ServerApiResult> dst
		, System.DateTime date
		, CollectBookRegisterPaperResponse.Parameter parameters)
	{
		// Sends the caller's parameter to book/register_paper/. Unlike the display and permission
		// calls, it assigns an error delegate.
		HTTP.Request request = new HTTP.Request ("book/register_paper/", parameters, (obj) => {
			CollectBookRegisterPaperResponse response = (CollectBookRegisterPaperResponse)obj;

			dst (response.result);
		});

		request.error = delegate(ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};

		StartCoroutine (request.Send ());
	}

	public static void ReqCollectBookGetPaperResisteredId(System.Action<ServerApiResult, int> dst
		, System.DateTime date
		, CollectBookGetPaperResisteredIdResponse.Parameter parameters)
	{
		// dst receives two values, the result and the response's item_id as an int.
		HTTP.Request request = new HTTP.Request ("book/get_paper_registered_id/", parameters, (obj) => {
			CollectBookGetPaperResisteredIdResponse response = (CollectBookGetPaperResisteredIdResponse)obj;

			dst (response.result, response.item_id);
		});

		request.error = delegate(ServerErrorInfo errorinfo) {
			ErrorResponseCallback(errorinfo);
		};

		StartCoroutine (request.Send ());
	}

	/// <summary>
	/// Coroutine that collects the resource paths and effects a field needs, starts loading them,
	/// and waits until the dictionary holds an entry per path. It then hands the dictionary to dst,
	/// or, when test_only is true, unloads the entries again without calling dst. Nothing runs
	/// until it is iterated, so it must be started with StartCoroutine or yielded from another
	/// coroutine.
	/// </summary>
	public static IEnumerator LoadPrehaveAssetResource(System.Action<CompactDictionary<string, UnityEngine.Object>> dst, MobfieldInResponse mobfieldin, string[] add_resource_paths, bool test_only = false)
	{
		string low_suffix = SceneManager.inst.LowSuffix_Map;
		// The field number selects field objects and NPCs below. The separate geometry number
		// selects the FieldElement whose rule and BGM name are read.
		int fieldNo = mobfieldin.inFieldNumber;
		FieldElement field_data = GlobalResources.GLOBAL_RESOURCES.fieldData.find(mobfieldin.inFieldGeometryNumber);
		List<string> resource_paths = new List<string>();
		List<string> ai_skill_set_ids = new List<string>();
		// Holds only the reaction sound set added next, and is read only in the test_only branch,
		// where its names are loaded into mobManager.
		List<string> monserchipset_names = new List<string>();
		NPCData npc_data = GlobalResources.GLOBAL_RESOURCES.npcData;

		monserchipset_names.Add ("SE/SE_reaction");

		// Field object paths depend on the server time as well as the field number, so the same
		// field can yield a different list at another time. Duplicates are dropped as the paths
		// are copied in.
		string[] asset_paths = GlobalResources.GLOBAL_RESOURCES.fieldObjectData.GetResourcePaths(fieldNo, SceneManager.serverTimeManager.SeverTime, low_suffix);
		for(int i=0; i<asset_paths.Length; i++)
		{
			if(!resource_paths.Contains(asset_paths[i])) resource_paths.Add(asset_paths[i]);
		}
		// Only siege fields add their BGM name, and it is skipped if the same path is already
		// listed.
		if(field_data.field_rule == FieldVsRule.SIEGE)
		{
			if(!resource_paths.Contains(field_data.bgm_name)) resource_paths.Add(field_data.bgm_name);
		}
		// npcに入れたエフェクトの読み込み
		for(int i=0; i<npc_data.elements.Length; ++i)
		{
			// Resident effects of NPCs on this field are loaded right away, one at a time. They
			// are not counted in the progress values set later. NPCs whose effect id is empty, or
			// not found in effectData, are skipped.
			if(fieldNo == npc_data.elements[i].fieldNo)
			{
				if(npc_data.elements[i].resident_effect_id != string.Empty)
				{
					EffectElement effect_data_ = GlobalResources.GLOBAL_RESOURCES.effectData.find(npc_data.elements[i].resident_effect_id);
					if(effect_data_ != null)
					{
						yield return EffectManager.inst.LoadResidentEffectPrehabStart(effect_data_);
					}
				}
			}
		}

		// When a job NPC jump is active, its effects are loaded here, before the shared effect
		// list is built.
		if (JobNPCJampManager.IsJump)
			yield return JobNPCJampManager.EffectLoad ();

		List<EffectElement> ai_effect_data = GlobalResources.GLOBAL_RESOURCES.aiSkillSetData.GetEffectsByAISkillSetIds(ai_skill_set_ids.ToArray());

		// 常時エフェクトを足しておく
		List<EffectElement> pvp_effects = GlobalResources.GLOBAL_RESOURCES.effectData.GetNecessaryPvPEffects();
		// PvP effects are merged in with a Contains check, so an element already in ai_effect_data
		// is not added a second time.
		for (int i = 0; i < pvp_effects.Count; ++i)
		{
			if(!ai_effect_data.Contains(pvp_effects[i])) ai_effect_data.Add(pvp_effects[i]);
		}

		// add_resource_paths is appended with the same duplicate check used for the field asset
		// paths, as is the siege BGM, so the key count can reach resource_paths.Count when
		// loading waits at the end.
		for(int i=0; i<add_resource_paths.Length; i++)
		{
			if(!resource_paths.Contains(add_resource_paths[i])) resource_paths.Add(add_resource_paths[i]);
		}
		// This is set if any resource path or system effect path is not yet cached. It must be
		// computed after the final lists are built, which is why it comes after the extra paths are appended.
		bool needLoadCache = false;

		// One uncached path is enough to set the flag. The loop does not break, so every path is
		// still checked.
		foreach(string path in resource_paths)
		{
			if(!AssetBundleManager.IsFileCached(path))
			{
				needLoadCache = true;
			}
		}

		// システムエフェクトもキャッシュ済みか確認しておく
		foreach (EffectElement ef in ai_effect_data)
		{
			// Each effect path is the resource prefix plus the quality path SceneManager returns
			// for that effect, so this cache check follows the current effect quality.
			string path = GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath(ef);
			if (!AssetBundleManager.IsFileCached (path))
			{
				needLoadCache = true;
			}
		}

		CompactDictionary<string, UnityEngine.Object> list = new CompactDictionary<string, UnityEngine.Object> ();

		// Progress is reset, then sized at one step per resource path and one per effect. With 3
		// paths and 2 effects, progress_max is 5; progress_current reaches 3 after the path loop
		// and 5 after the effect loop.
		NetManager.inst.progress_current = 0;
		NetManager.inst.progress_max = 0;
		NetManager.inst.progress_max += resource_paths.Count + ai_effect_data.Count;
		// IsLoadingMapResource is set here and cleared only after the key-count wait below, before
		// the test_only branch.
		AssetBundleManager.inst.IsLoadingMapResource = true;
		for (int i=0; i<resource_paths.Count; ++i)
		{
			// LoadResource is not yielded, so progress_current counts started path loads rather
			// than finished ones. Completion is awaited by the key-count loop further down.
			LoadResource(list, resource_paths[i]);
			NetManager.inst.progress_current++;
		}

		// The effect prefab cache is cleared and the system effect quality changed only when
		// something was uncached and EffectManager reports that a quality change is needed. Either
		// condition alone skips this step, which runs before the effect loads below.
		if (needLoadCache && EffectManager.needChangeEffectQuality)
		{
			EffectManager.inst.ClearEffectPrefabChache();
			yield return EffectManager.ChangeSystemEffectQualityTask();
		}

		for (int i = 0; i < ai_effect_data.Count; ++i)
		{
			// Each effect load is yielded before progress_current is incremented, so effect
			// progress moves one step per yielded load.
			yield return EffectManager.inst.LoadResidentEffectPrehabStart(ai_effect_data[i]);
			NetManager.inst.progress_current++;
		}

		// LoadResource fills list asynchronously, so this loop waits until every path has an
		// entry. It counts keys, not paths; each path is listed once, so the counts can meet, but
		// a path that never produces an entry keeps this loop spinning forever.
		while (list.Keys.Count < resource_paths.Count)
			yield return null;

		AssetBundleManager.inst.IsLoadingMapResource = false;

		if (test_only)
		{
			// In test mode, every loaded entry is removed from AssetBundleManager again, passing
			// false as the second argument, and the dictionary reference is dropped.
			foreach (KeyValuePair<string, UnityEngine.Object> ite in list.GetEnumerable())
			{
				AssetBundleManager.inst.removeResource(ite.Key, false);
			}
			list = null;

			// mobManager extras are loaded only when a mob manager exists. yield break then ends
			// the coroutine without calling dst.
			if (SceneManager.mobManager != null)
			{
				for (int i=0; i<monserchipset_names.Count; i++)
					SceneManager.mobManager.loadResouceExtra(monserchipset_names[i]);
			}
			yield break;
		}

		// Outside test mode, dst is called once with the same dictionary that LoadResource filled.
		dst (list);
	}
}
