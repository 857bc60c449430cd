/*
 * Static helpers shared across screens: fitting several player names into one label with an
 * omission marker, showing the mail-received notice, pricing guild facility rentals, formatting a
 * remaining time, and swapping shaders on preview models. Most methods are thin network wrappers
 * that build one request packet, pass it to NetManager.inst.ExchangePacket with a lambda, and
 * forward the response or selected fields to the caller's dst callback. They return the Coroutine
 * so the caller can yield until the exchange finishes. Map moves funnel into MapChange, and
 * MapChangeInConstElement and GuildRoomEntry first resolve the map number from a named constant in
 * GlobalResources.GLOBAL_RESOURCES.constData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// よく使用される共通処理などを集めたクラス.
/// </summary>
public partial class CommonApi : CommonUtil {

	//------------------------------------------------------------------------------------------
	// ローカル処理
	//------------------------------------------------------------------------------------------
	/// <summary>
	/// 指定リスト表示用ラベルから,略称名を取得する
	/// </summary>
	/// <returns></returns>
	public static string GetMultiAddressNameOmission(string[] player_names, UILabel label)
	{
		// Built up from here as names are kept; it stays empty and is returned as-is when there
		// are no names or no label.
		string omission_text = string.Empty;
		if (player_names == null || player_names.Length == 0 || label == null)
		{
			return omission_text;
		}
		//プレイヤーネーム途中省略処理
		
		UIFont font = label.trueTypeFont;	//仮
		// The width budget is the label's current printed width, so the label should already be
		// laid out at the size the text must fit.
		float max_width = label.printedSize.x;
		string slash = "/";		//仮
		// Every width, the separator's, the omission marker's and each name's, is scaled by the
		// label's local X scale so they compare in the same units as max_width.
		float slashWidth = font.CalculatePrintedSize(slash, label.effectiveSpacingX, label.effectiveSpacingY).x * label.transform.localScale.x;
		string omission = "・・・/";	//仮
		float omissionWidth = font.CalculatePrintedSize(omission, label.effectiveSpacingX, label.effectiveSpacingY).x * label.transform.localScale.x;
		
		// Widths are measured once up front because the fitting loop below may read each name's
		// width twice, as the current name and as the next one.
		float[] player_name_widths = new float[player_names.Length];
		//事前に名前の幅を取得しておく
		for (int i = 0; i < player_names.Length; i++)
		{
			player_name_widths[i] = font.CalculatePrintedSize(player_names[i], label.effectiveSpacingX, label.effectiveSpacingY).x * label.transform.localScale.x;
		}

		// Ends as the index of the last name shown in full. It starts at 0, so the first name is
		// always shown even if it alone is wider than the label.
		int end_addr = 0;			//省略対象から外れるプレイヤー番号
		int roop_addr = 0;
		float roop_addr_width = 0;
		// Greedy fit. Names [30, 40, 50], slash 5, marker 20, max 100: at index 0 the width is 30,
		// and 30+5+40+20=95 fits, so a slash is added (35). At index 1 the width is 75, and
		// 75+5+50=130 does not fit, so the loop breaks with end_addr=1 and the result is
		// name0/name1 plus the marker.
		for (roop_addr = 0; roop_addr < player_name_widths.Length; roop_addr++)
		{
			// Set before the fit check, so after a break end_addr is the name whose successor did
			// not fit. If no break happens it is the last index and every name is shown.
			end_addr = roop_addr;
			roop_addr_width += player_name_widths[roop_addr];

			// Only a following name can overflow. When the current name is the last one the loop
			// simply ends, keeping it.
			if (roop_addr + 1 < player_name_widths.Length)
			{
				//次の名前まで表示した場合の幅
				float next_addr_width = roop_addr_width;
				next_addr_width += slashWidth;
				next_addr_width += player_name_widths[roop_addr + 1];
				// The marker only matters if something would still be hidden after the next name.
				// Showing the final name needs no trailing marker.
				if (roop_addr + 2 < player_name_widths.Length)
				{
					//さらに後ろが残るなら省略表示の幅も加える
					next_addr_width += omissionWidth;
				}

				//表示幅を超えるなら終了
				if (next_addr_width > max_width)
				{
					break;
				}

				// The separator is charged only after the next name is known to fit, so the
				// running width always matches text ending in a slash before the next name.
				roop_addr_width += slashWidth;
			}
		}

		// Joins the names before end_addr, each followed by a slash. The inner check is always
		// true here, because roop_addr is below end_addr and therefore below the last index.
		for (roop_addr = 0; roop_addr < end_addr; roop_addr++)
		{
			omission_text += player_names[roop_addr];
			if (roop_addr + 1 < player_names.Length)
			{
				omission_text += slash;
			}
		}

		// The last kept name is appended with no slash of its own. The marker, which carries its
		// own trailing separator, follows only when names were cut.
		omission_text += player_names[end_addr];
		if (end_addr < player_names.Length - 1)
		{
			omission_text += omission;
		}
		
		return omission_text;
	}

	//------------------------------------------------------------------------------------------
	// UI, 演出処理
	//------------------------------------------------------------------------------------------

	//メール受取時の呼び出しを行う通知メッセージ演出処理
	public static void NotifyMailRecieveTask(MailNotifyWindow.NotifyType notify_type)
	{
		// With no current server info, or during maintenance, no notice is shown.
		if (ServerInfo.currentServerInfo == null || TorrelixSetting.Instance.MentenansExist)
		{
			return;
		}
		// Three effects per notice: a tweened message is queued, the mail icon is added to the
		// menu, and the per-type notify flag is raised for MailNotifyWindow.
		TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(StringTable.GetStringTable((StringTable.TableData)2477) , ApplyMessage.TYPE.MAIL));
		MenuIconExec.AddIcon(MenuIconDatas.IconKind.Mail);
		MailNotifyWindow.SetNotifyFlag(notify_type, true);
	}

	//------------------------------------------------------------------------------------------
	// GP計算処理
	//------------------------------------------------------------------------------------------
	/// <summary>
	/// 拠点施設を日数分の貸し出し料を計算する
	/// </summary>
	/// <returns></returns>
	public static int CalculateGuildFacilityRentalGP(int rental_gp_par_day ,int rental_day)
	{
		// Optional override of the discount divisor, read from the first value of a named
		// constant.
		ConstElement discount_day_data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_RENTAL_COST_BASE_VALUE);
		// The default divisor, kept when the constant is missing, empty or not a valid float.
		float discount_keta = 70.0f;

		if (discount_day_data != null && !string.IsNullOrEmpty(discount_day_data.value[0]))
		{
			//割引設定済なのでそっちを使う
			if (!float.TryParse(discount_day_data.value[0], out discount_keta))
			{
				// TryParse leaves zero in the out variable on failure, so the default has to be
				// restored here.
				discount_keta = 70.0f;
			}
		}
		// The discount grows with the square of the days. For 100 GP per day, 7 days and a divisor
		// of 70: 100*7*(7/70.0) = 70. The division is done in float because discount_keta is a
		// float, and the cast truncates toward zero.
		int discount = (int)(rental_gp_par_day * rental_day * (rental_day / discount_keta));
        // Continuing the example, 700 - 70 = 630 GP. When rental_day equals the divisor, the
        // discount equals the whole undiscounted price.
        return rental_gp_par_day * rental_day - discount;
	}

	/// <summary>
	/// 経過時間テキスト取得
	/// </summary>
	/// <returns></returns>
	public static string GetRestTimeText(System.TimeSpan rest_time,bool is_date_indication)
	{
		int minutes = 0;

		string retText = string.Empty;
		
		// Times of an hour or more are shown as whole days or hours, and shorter times are shown
		// in minutes.
		if (rest_time.TotalHours >= 1 )
		{
			// Days are used only when the caller asks for them and at least one full day remains.
			// For example, 1 day 5 hours gives (int)1.2 + 1 = 2.
			if (is_date_indication && rest_time.TotalDays >= 1)
			{
				//残り日数に端数があれば切り上げて日数を表示する
				retText = string.Format(StringTable.GetStringTable((StringTable.TableData)4637), (int)rest_time.TotalDays + 1);
			}
			else
			{
				//残り時間に端数があれば切り上げて時間を表示する
				retText = string.Format(StringTable.GetStringTable((StringTable.TableData)4768), (int)rest_time.TotalHours + 1);
			}
		}
		else
		{
			//残り時間が1時間未満の場合は分を切り上げて表示する
			minutes = (int)rest_time.TotalMinutes;
			// Zero or negative remaining time shows 0 minutes rather than rounding up to 1.
			if (rest_time.TotalSeconds <= 0)
			{
				minutes = 0;
			}
			else
			{
				// Truncation followed by +1 rounds up. For example, 30 min 20 s shows 31, and 10
				// seconds shows 1.
				minutes++;
			}
			retText = string.Format(StringTable.GetStringTable((StringTable.TableData)4778), minutes);

		}
		return retText;
	}

    //------------------------------------------------------------------------------------------
    //プレビュー表示
    //------------------------------------------------------------------------------------------

    /// <summary>
    /// プレビュー表示シェーダー変更
    /// </summary>
    public static void ChangePreviewShader(GameObject preview_object)
    {
        // Without includeInactive, Unity returns only renderers on active objects, so renderers
        // under inactive children keep their shaders.
        Renderer[] renderers = preview_object.GetComponentsInChildren<Renderer>();
        if (renderers != null)
        {
            for (int idx = 0; idx < renderers.Length; idx++)
            {
                Renderer renderer = renderers[idx];
                // Renderers with no material array are left untouched.
                if (renderer.materials == null)
                {
                    continue;
                }

                // A fresh array is filled and assigned as a whole, because the renderer only takes
                // new materials through the materials setter.
                Material[] mats = new Material[renderer.materials.Length];
                for (int idx2 = mats.Length - 1; idx2 >= 0; idx2--)
                {
                    // Each material is copied before its shader changes, so the change applies to
                    // this renderer's instances and not to the source material. Reading
                    // renderer.materials itself already gives per-renderer instances in Unity.
                    mats[idx2] = new Material(renderer.materials[idx2]);

                    //シェーダー変更
                    Shader changedShader = avatargen.shaders.GetPrevModelShader(mats[idx2].shader.name);

                    // When the shader name has no preview counterpart, the copy keeps its original
                    // shader.
                    if (null != changedShader)
                    {
                        mats[idx2].shader = changedShader;
                    }
                }
                renderer.materials = mats;
            }
        }
    }

    //-----------------------------------------------------------------------------
    // ラグ/ゲンドバール 共通
    //-----------------------------------------------------------------------------
    /// <summary>
    /// リーグ初期化準備 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueDataInitStart(System.Action<LeagueDataInitResponse> dst) {
        // Pattern shared by the wrappers below: the response object is passed straight to dst
        // inside the ExchangePacket callback, and the returned Coroutine lets the caller wait for
        // that callback.
        return NetManager.inst.ExchangePacket<LeagueDataInitResponse>( (result) => {
                dst(result);
            }, new LeagueDataInitRequest() );
    }

    /// <summary>
    /// リーグ参加申請状況取得 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueStatusGetStart(System.Action<LeagueStatusGetResponse> dst) {
        // キャラNo、ギルドNo-1 を指定したことで、
        // 全てのキャラから状態を取得できるようにした。
        return NetManager.inst.ExchangePacket<LeagueStatusGetResponse>( (result) => {
                dst(result);
            }, new LeagueStatusGetRequest(-1) );
    }

    /// <summary>
    /// リーグ参加申請状況取得 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    /// <param name="character_no">確認するキャラ</param>
    public static UnityEngine.Coroutine LeagueStatusGetStart(System.Action<LeagueStatusGetResponse> dst, int character_no) {
        // キャラNo、ギルドNo-1 を指定したことで、
        // 選択キャラの状態を取得できるようにした。
        return NetManager.inst.ExchangePacket<LeagueStatusGetResponse>( (result) => {
                dst(result);
            }, new LeagueStatusGetRequest(character_no) );
    }

    /// <summary>
    /// リーグ参加申請 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    /// <param name="entryRule">SOLO or TEAM</param>
    public static UnityEngine.Coroutine LeagueEntryStart(System.Action<LeagueEntryResponse> dst, int entryRule) {
        // entryRule is passed through unchanged to the request.
        return NetManager.inst.ExchangePacket<LeagueEntryResponse>( (result) => {
                dst(result);
            }, new LeagueEntryRequest(entryRule) );
    }

    /// <summary>
    /// リーグ参加申請キャンセル 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueEntryCancelStart(System.Action<LeagueEntryCancelResponse> dst) {
        return NetManager.inst.ExchangePacket<LeagueEntryCancelResponse>( (result) => {
                dst(result);
            }, new LeagueEntryCancelRequest() );
    }

    /// <summary>
    /// リーグ取得PvランキングAPI 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueGetPvRankingStart(System.Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type) {
        // This overload always asks for feature number 1 and passes false as the second request
        // argument, unlike the "Last" variants.
        return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>( (result) => {
                dst(result);
            }, new LeaguePvRankingRequest( (int)type, false, 1 ) );
    }

    /// <summary>
    /// リーグ直近Pvランキング取得API 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueGetLastPvRankingStart(System.Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type) {
      // This is the same request as the current-ranking call except that the second argument is
      // true. The feature number is fixed at 1 here as well.
      return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>( (result) => {
              dst(result);
          }, new LeaguePvRankingRequest( (int)type, true, 1 ) );
    }

    /// <summary>
    /// リーグ取得Pvランキング 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    /// <param name="type">個人or団体</param>
    /// <param name="featureNo">反映するランキング番号(1〜)</param>
    public static UnityEngine.Coroutine LeagueGetPvRankingStart(System.Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type, int featureNo) {
        // Same as the two-argument overload, but the caller picks the feature number, which starts
        // at 1.
        return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>( (result) => {
                dst(result);
            }, new LeaguePvRankingRequest( (int)type, false, featureNo ) );
    }

    /// <summary>
    /// リーグ直近Pvランキング取得API 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    /// <param name="type">個人or団体</param>
    /// <param name="featureNo">反映するランキング番号(1〜)</param>
    public static UnityEngine.Coroutine LeagueGetLastPvRankingStart(System.Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type, int featureNo) {
      // The "Last" flag is true, with a caller-chosen feature number.
      return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>( (result) => {
              dst(result);
          }, new LeaguePvRankingRequest( (int)type, true, featureNo ) );
    }

    /// <summary>
    /// リーグエントリー者リストを取得 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueListEntryStart(System.Action<LeagueListEntryResponse> dst) {
      return NetManager.inst.ExchangePacket<LeagueListEntryResponse>( (result) => {
              dst(result);
          }, new LeagueListEntryRequest() );
    }

    /// <summary>
    /// リーグマッチング情報取得API 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueGetMatchingInfoStart(System.Action<LeagueMatchingInfoResponse> dst) {
        return NetManager.inst.ExchangePacket<LeagueMatchingInfoResponse>( (result) => {
                dst(result);
            }, new LeagueMatchingInfoRequest() );
    }

    /// <summary>
    /// リーグ対戦結果取得 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueResultGetStart(System.Action<LeagueResultGetResponse> dst) {
        // -1 is sent when no character is specified, matching the status query above. The overload
        // below sends a specific character number instead.
        return NetManager.inst.ExchangePacket<LeagueResultGetResponse>( (result) => {
                dst(result);
            }, new LeagueResultGetRequest(-1) );
    }    

    /// <summary>
    /// リーグ対戦結果取得 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    /// <param name="character_no">確認するキャラ</param>
    public static UnityEngine.Coroutine LeagueResultGetStart(System.Action<LeagueResultGetResponse> dst, int character_no) {
        return NetManager.inst.ExchangePacket<LeagueResultGetResponse>( (result) => {
                dst(result);
            }, new LeagueResultGetRequest(character_no) );
    }


    //-----------------------------------------------------------------------------
    // ラグ 団体
    //-----------------------------------------------------------------------------

    /// <summary>
    /// リーグ団体初期化準備 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueGvDataInitStart(System.Action<LeagueGvDataInitResponse> dst) {
      // The Gv wrappers below follow the same pass-through pattern, each with its own Gv request
      // and response types.
      return NetManager.inst.ExchangePacket<LeagueGvDataInitResponse>( (result) => {
              dst(result);
          }, new LeagueGvDataInitRequest() );
    }

    /// <summary>
    /// リーグ団体参加申請 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueGvEntryReadyStart(System.Action<LeagueGvEntryReadyResponse> dst) {
      return NetManager.inst.ExchangePacket<LeagueGvEntryReadyResponse>( (result) => {
              dst(result);
          }, new LeagueGvEntryReadyRequest() );
    }

    /// <summary>
    /// リーグ団体参加申請取消 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueGvEntryReadyCancelStart(System.Action<LeagueGvEntryReadyCancelResponse> dst) {
      return NetManager.inst.ExchangePacket<LeagueGvEntryReadyCancelResponse>( (result) => {
              dst(result);
          }, new LeagueGvEntryReadyCancelRequest() );
    }

    /// <summary>
    /// リーグ団体参加申請情報取得 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueGetGvEntryReadyInfoStart(System.Action<LeagueGvEntryReadyInfoResponse> dst) {
        return NetManager.inst.ExchangePacket<LeagueGvEntryReadyInfoResponse>( (result) => {
                dst(result);
            }, new LeagueGvEntryReadyInfoRequest() );
    }

    /// <summary>
    /// リーグ団体参加申請状況取得 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueGvStatusGetStart(System.Action<LeagueGvStatusGetResponse> dst) {
        // -1 is sent when no guild is given. The overload below sends guild_no.
        return NetManager.inst.ExchangePacket<LeagueGvStatusGetResponse>( (result) => {
                dst(result);
            }, new LeagueGvStatusGetRequest(-1) );
    }

    /// <summary>
    /// リーグ団体参加申請状況取得 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueGvStatusGetStart(System.Action<LeagueGvStatusGetResponse> dst, int guild_no) {
        return NetManager.inst.ExchangePacket<LeagueGvStatusGetResponse>( (result) => {
                dst(result);
            }, new LeagueGvStatusGetRequest(guild_no) );
    }

    /// <summary>
    /// リーグ団体取得Pvランキング 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueGetGvRankingStart(System.Action<LeagueGvRankingResponse> dst, LeagueUtil.RankingType type) {
        // Unlike the Pv ranking request, the Gv ranking request takes no feature number. Only the
        // type and the "Last" flag are sent.
        return NetManager.inst.ExchangePacket<LeagueGvRankingResponse>( (result) => {
                dst(result);
            }, new LeagueGvRankingRequest((int)type, false) );
        }

    /// <summary>
    /// リーグ団体直近Pvランキング取得 開始.
    ///	</summary>
    /// <returns>コルーチン</returns>
    /// <param name="dst">結果を受け取る</param>
    public static UnityEngine.Coroutine LeagueGetLastGvRankingStart(System.Action<LeagueGvRankingResponse> dst, LeagueUtil.RankingType type) {
        // Identical to LeagueGetGvRankingStart except that the flag is true.
        return NetManager.inst.ExchangePacket<LeagueGvRankingResponse>( (result) => {
                dst(result);
            }, new LeagueGvRankingRequest((int)type, true) );
        }



    //------------------------------------------------------------------------------------------
    //PvP関連
    //------------------------------------------------------------------------------------------
    /// <summary>
    /// [練習用]個人フリーなルーム一覧を取得.
    /// </summary>
    public static UnityEngine.Coroutine LeagueListRoomForInspectStart(System.Action<long, PvpRoomInfo[]> dst) {
        // 練習モードは団体戦はありえないので、SOLO固定
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>( (result) => {
                // Only the wait time and the room array reach the caller; the rest of the response
                // packet is not passed on.
                dst( result.waitTime, result.rooms );
            }, new PvpListRequest(
                true /* 個人戦 */,
                0,
                PvpRoomMode.League,
                PvRuleElement.TeamType.FREE,
                false /* フレンドに絞らない */
                )
        );
    }

    /// <summary>
    /// 無名定数(MapChange)を使用して、指定画面に遷移させます.
    /// </summary>
    /// <param name="const_name">画面情報のある無名定数名.</param>	
    public static void MapChangeInConstElement(string const_name, int entrance_no = 0 ) {

        //指定共通画面に遷移する
        ConstElement _jump_scene_no = GlobalResources.GLOBAL_RESOURCES.constData.Find(const_name);
        // Stays 0 unless the constant parses, but MapChange is called only on a successful parse,
        // so 0 is never used as a destination.
        int dest_map_no = 0;

        // Nothing happens, and nothing is reported, if the constant is missing, its first value is
        // empty, or it is not an integer.
        if (_jump_scene_no != null && !string.IsNullOrEmpty(_jump_scene_no.value[0]) && int.TryParse(_jump_scene_no.value[0], out dest_map_no))
        {
            MapChange( dest_map_no, entrance_no );
        }
    }

    /// <summary>
    /// マップ遷移.
    /// </summary>
    /// <param name="map_no">遷移先マップ番号.</param>	
    public static void MapChange( int map_no, int entrance_no = 0 ) {
        // The entrance number is cast to byte, so values outside 0–255 wrap (256 looks up entrance
        // 0).
        FieldEntranceElement _entrance = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(map_no, (byte)entrance_no);
        // No matching entrance means a command with the map number only. Otherwise the entrance's
        // stored X/Y/Z position is sent with the map number.
        if (_entrance == null) {
            // 該当エントランス番号が指定されていない場合はマップ番号のみで遷移する
            GameCommandApi.RequestCommand(
                Module.gxm<string>(1440401534u),
                new object[] { map_no } );
        }
        else {
            // マップ番号とエントランス番号を元に位置を決定する
            GameCommandApi.RequestCommand(
                Module.gxp<string>(528262789u),
                new object[] { map_no, _entrance.position_x, _entrance.position_y, _entrance.position_z } );
        }
    }

    //------------------------------------------------------------------------------------------
    //特別ログイン報酬・復帰atボーナス
    //------------------------------------------------------------------------------------------
    /// <summary>
    /// />復帰atボーナス情報取得.
    /// </summary>
    public static UnityEngine.Coroutine ComeBackCheck(System.Action<ComeBackCheckResponsePacket> dst)
    {
        // The response is passed to dst unchanged.
        return NetManager.inst.ExchangePacket<ComeBackCheckResponsePacket>((result) =>
        {
            dst(result);
        }, new ComeBackCheckRequestPacket());
    }


    /// <summary>
    /// />復帰atボーナス情報取得.
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static IEnumerator ComeBackChecks(System.Action<ComeBackCheckResponsePacket[]> dst)
    {
        // As an IEnumerator this runs only when started as a coroutine. Yielding the inner
        // Coroutine waits for the exchange before the method ends.
        yield return NetManager.inst.ExchangePacket<ComeBackCheckResponsePacket>((result) =>
        {
            // The single response is wrapped in a one-element array to match the array callback.
            dst(new ComeBackCheckResponsePacket[] { result });
        }, new ComeBackCheckRequestPacket());
    }


    /// <summary>
    /// 特別ログイン報酬情報取得
    /// </summary>
    /// <param name="timeout_time"></param>
    /// <returns></returns>
    public static UnityEngine.Coroutine ExtraLoginBonusCheck(System.Action<ExtraLoginBonusResponsePacket> dst, float timeout_time)
    {
        // timeout_time is passed to ExchangePacket as an extra argument.
        return NetManager.inst.ExchangePacket<ExtraLoginBonusResponsePacket>((result) =>
        {
            dst(result);
        }, new ExtraLoginBonusRequestPacket(), timeout_time);

    }

    //---------------------------------------------------------------------
    //ギルドルーム処理
    //---------------------------------------------------------------------

    /// <summary>
    /// ギルドルーム入口
    /// </summary>
    public static void GuildRoomEntry()
    {
        // The map number comes from a named constant and entrance 0 is requested. If that constant
        // cannot be resolved, MapChangeInConstElement does nothing.
        MapChangeInConstElement(Module.gxo<string>(2467719570u), 0);
    }


    /// <summary>
    /// ギルドルーム施設入る
    /// </summary>
    public static UnityEngine.Coroutine GuildRoomFacilityEntry(System.Action<ServerApiResult, long, GuildRoomFacilityInfo[], GuildRoomSectionInfo> dst, int facility_index)
    {
        // The second request argument is fixed to false. dst always receives the result code, so
        // callers can check it before using the other values.
        return NetManager.inst.ExchangePacket<GuildRoomFacilityEntryResponsePacket>((result) =>
        {
            // The response is split into its result code, room uid, facility list and section info
            // before being handed to dst.
            dst(result.result, result.room_uid, result.info, result.section_info);
        }, new GuildRoomFacilityEntryRequestPacket(facility_index, false));
    }

    /// <summary>
    /// ギルドルーム施設レンタル
    /// </summary>
    public static UnityEngine.Coroutine GuildRoomFacilityRental(System.Action<ServerApiResult> dst, int facility_index, int facility_type, int rental_date, bool bNewRental)
    {
        // Only the result code is passed to dst. The rental arguments go into the request
        // unchanged, including the bNewRental flag.
        return NetManager.inst.ExchangePacket<GuildRoomFacilityRentalResponsePacket>((result) =>
        {
            dst(result.result);
        }, new GuildRoomFacilityRentalRequestPacket(facility_index,facility_type, rental_date, bNewRental));
    }
}
