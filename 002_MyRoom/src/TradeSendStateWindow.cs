/*
 * Runs a trade panel that shows the player's current outgoing trade and how many trades they can
 * still send today, and sends a tap on its bar to a follow-up window for that trade's stage.
 * GetCourseInfo sets the daily maximum from constant data plus course bonuses. InfoUpdate then
 * fetches today's send count, the applying trade and any matching request, works out a SendState
 * and refreshes the labels. A click goes through OnChildClick and OnClickTask to
 * StateBarSelectExec, which opens a window for the current state. For Interruption and Complete it
 * then makes a download call that either shows a result, retries to the garage or shows an error.
 * The parent object is hidden while a child window is open and, when that window closes, is either
 * shown again with a fresh InfoUpdate or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public sealed class TradeSendStateWindow : UiPanelControl
{
	public enum SendState
	{
		Non,
		Step1,
		Step2,
		Interruption,
		Complete
	}

	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel NameLabel;

	[SerializeField]
	private UILabel PlayerNoLabel;

	[SerializeField]
	private UILabel StateLabel;

	[SerializeField]
	private UILabel ApplyNumLabel;

	[SerializeField]
	private UILabel TextLabel;

	[SerializeField]
	private TradeMenuWindow TradeMenu;

	/// <summary>
	/// Daily send limit. It starts at 5, is replaced from the TRADE_NUM_POSSIBLE constant in Awake
	/// and GetCourseInfo, and is then raised by course bonuses.
	/// </summary>
	private int sendPossibleMaxCount = 5;

	/// <summary>
	/// Sends left today. InfoUpdate sets it to the limit minus the server's send count, never below
	/// 0. StateBarSelectExec refuses a new trade when it is 0 or less.
	/// </summary>
	private int sendPossibleCount = 5;

	/// <summary>
	/// Parent object taken in Awake. It is what gets hidden, shown and destroyed around child
	/// windows, and OnChildClick reads its TradeMenuWindow.
	/// </summary>
	private GameObject parent;

	private string sendPlayerName = string.Empty;

	/// <summary>
	/// Set after the first UpdateCourseInfo finishes, so each instance fetches course info from the
	/// server at most once.
	/// </summary>
	private bool m_IsGetCourseInfo;

	private bool m_isTradeBarUpdating;

	/// <summary>
	/// Trade this player has applied; null means there is none. InfoUpdate clears it and reloads it
	/// each time it runs.
	/// </summary>
	private TradeListResponse.TradeDisplayInfo? applyingTradeInfo;

	/// <summary>
	/// Request found for the applying trade's display_no. In the Complete state it may be loaded
	/// later by exchange number.
	/// </summary>
	private TradeListResponse.TradeDisplayInfo? requestTradeInfo;

	/// <summary>
	/// Character number from the profile of the trade's limit_player_no. It is passed on to the
	/// Step1 and Step2 windows.
	/// </summary>
	private int sendPlayerNo;

	/// <summary>
	/// True from an accepted bar click until the opened child window's callback runs. It is exposed
	/// through isTradeContent.
	/// </summary>
	private bool m_tradeContent;

	private SendState state;

	/// <summary>
	/// Set true at the start of every click task. In this class it is cleared only in Awake and
	/// OnEnable.
	/// </summary>
	public bool IsTradeBarUpdating
	{
		get { return m_isTradeBarUpdating; }
	}

	public bool isTradeContent
	{
		get { return m_tradeContent; }
	}

	protected override void Awake()
	{
		base.Awake();
		parent = transform.parent.gameObject;
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_NUM_POSSIBLE);
		if (constElement != null)
		{
			// Only value[0] is used; int.Parse throws if it is not a whole number.
			sendPossibleMaxCount = int.Parse(constElement.value[0]);
		}
		TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3048);
		// Shows 0 remaining until InfoUpdate supplies the real count.
		ApplyNumLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3056), 0);
		m_isTradeBarUpdating = false;
		TextLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3055), sendPossibleMaxCount);
	}

	protected void OnEnable()
	{
		m_isTradeBarUpdating = false;
	}

	public IEnumerator GetCourseInfo()
	{
		// Re-reads the base limit first, so repeated calls do not stack bonuses. Example: base 5
		// with a bonus of 2 gives 7, and calling again resets to 5 before adding 2.
		ConstElement numPossible = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_NUM_POSSIBLE);
		if (numPossible != null)
		{
			sendPossibleMaxCount = int.Parse(numPossible.value[0]);
		}
		if (!m_IsGetCourseInfo)
		{
			// The callback ignores its result; only the refresh matters before the course type is
			// read below.
			yield return GameSystem.inst.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo(delegate(bool obj)
			{
			}, GameSystem.inst));
			m_IsGetCourseInfo = true;
		}
		// Stays 0 if the callback is never invoked.
		int courseType = 0;
		yield return MyPageCourseInfo.GetEnableCourseType_1Day(delegate(int ret)
		{
			courseType = ret;
		}, AccountInfo.inst.user_course_types);
		// The bonus checks are separate ifs, so a course type that matches several predicates gets
		// every matching bonus added.
		if (MyPageCourseInfo.IsCourseType_Normal300_(courseType) || MyPageCourseInfo.IsCourseType_Normal350_(courseType))
		{
			ConstElement add300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_300);
			if (add300 != null)
			{
				sendPossibleMaxCount += int.Parse(add300.value[0]);
			}
		}
		if (MyPageCourseInfo.IsCourseType_Normal500_(courseType))
		{
			ConstElement add500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_500);
			if (add500 != null)
			{
				sendPossibleMaxCount += int.Parse(add500.value[0]);
			}
		}
		if (MyPageCourseInfo.IsCourseType_Normal700_(courseType))
		{
			ConstElement add700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_700);
			if (add700 != null)
			{
				sendPossibleMaxCount += int.Parse(add700.value[0]);
			}
		}
		if (MyPageCourseInfo.IsCouseType_All_(courseType))
		{
			ConstElement addAll = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_ALL);
			if (addAll != null)
			{
				sendPossibleMaxCount += int.Parse(addAll.value[0]);
			}
		}
		// Resets the remaining count to the full limit; InfoUpdate later lowers it by the server's
		// send count.
		sendPossibleCount = sendPossibleMaxCount;
	}

	public IEnumerator InfoUpdate()
	{
		TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3048);
		// The connect dialog stays up across all the server calls below and is removed at the end
		// of the method.
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.TradeGetDailyUpCountStart(delegate(int send_cnt, int req_cnt)
		{
			// Example: limit 7 with send_cnt 3 leaves 4; send_cnt 9 gives -2, which is clamped to
			// 0.
			sendPossibleCount = sendPossibleMaxCount - send_cnt;
			if (sendPossibleCount < 0)
			{
				sendPossibleCount = 0;
			}
		});
		ApplyNumLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3056), sendPossibleCount);
		TextLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3055), sendPossibleMaxCount);
		// Cleared so values from an earlier update cannot feed into the state chosen below.
		applyingTradeInfo = null;
		requestTradeInfo = null;
		yield return TradeMenuWindow.GetApplyingTradeInfo(delegate(TradeListResponse.TradeDisplayInfo? info)
		{
			applyingTradeInfo = info;
		});
		if (applyingTradeInfo.HasValue)
		{
			// The request is looked up only when an applying trade exists, keyed by its
			// display_no.
			yield return TradeMenuWindow.GetRequestTradeInfo(delegate(TradeListResponse.TradeDisplayInfo? req)
			{
				requestTradeInfo = req;
			}, applyingTradeInfo.Value.display_no);
		}
		// Order of priority: no trade gives Non; finished or refused gives Interruption even if an
		// exchange number is set; a nonzero exchange_display_no gives Complete; a found request
		// gives Step2; anything else gives Step1.
		if (!applyingTradeInfo.HasValue)
		{
			state = SendState.Non;
		}
		else if (applyingTradeInfo.Value.finished || applyingTradeInfo.Value.refused)
		{
			state = SendState.Interruption;
		}
		else if (applyingTradeInfo.Value.exchange_display_no != 0L)
		{
			state = SendState.Complete;
		}
		else if (requestTradeInfo.HasValue)
		{
			state = SendState.Step2;
		}
		else
		{
			state = SendState.Step1;
		}
		string sendPlayerName = string.Empty;
		int playerNo = 0;
		if (state != SendState.Non)
		{
			// Looks up the profile of the trade's limit_player_no and fills both the local
			// playerNo and the sendPlayerNo field.
			yield return CommonApi.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo prof)
			{
				sendPlayerName = prof.character_name;
				sendPlayerNo = (playerNo = prof.character_no);
			}, applyingTradeInfo.Value.limit_player_no);
		}
		if (state == SendState.Non)
		{
			// With no trade, the single name line sits at y 0; otherwise it moves up to y 10 to
			// make room for the player number line.
			NameLabel.transform.SetLocalPosY(0f);
			NameLabel.text = StringTable.GetStringTable((StringTable.TableData)3049);
			PlayerNoLabel.text = string.Empty;
			StateLabel.enabled = false;
		}
		else
		{
			NameLabel.text = sendPlayerName;
			NameLabel.transform.SetLocalPosY(10f);
			PlayerNoLabel.text = string.Format(Module.gxl<string>(1329863099u), StringTable.GetStringTable((StringTable.TableData)3059), playerNo);
			switch (state)
			{
			case SendState.Step1:
				StateLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3058), 1);
				if (!StateLabel.enabled)
				{
					StateLabel.enabled = true;
				}
				break;
			case SendState.Step2:
				StateLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3058), 2);
				if (!StateLabel.enabled)
				{
					StateLabel.enabled = true;
				}
				break;
			case SendState.Interruption:
				StateLabel.text = StringTable.GetStringTable((StringTable.TableData)3052);
				if (!StateLabel.enabled)
				{
					StateLabel.enabled = true;
				}
				break;
			case SendState.Complete:
				StateLabel.text = StringTable.GetStringTable((StringTable.TableData)3053);
				if (!StateLabel.enabled)
				{
					StateLabel.enabled = true;
				}
				break;
			}
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Downloads the trade identified by info's display_no and exchange_display_no, with to_garage
	/// passed to the server. Result 16 shows the result window. Results 22, 23 or 34 on a
	/// non-garage attempt retry once with to_garage true. Every other outcome shows an OK window
	/// and then destroys the parent.
	/// </summary>
	private IEnumerator InterruptionExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text)
	{
		yield return CommonApi.TradeDownloaddStart(delegate(ServerApiResult s_res)
		{
			if (s_res == (ServerApiResult)16)
			{
				parent.SetActive(false);
				TradeResultWindow.Create(delegate(GameConstants.WindowResult res2)
				{
					m_tradeContent = false;
					if (!to_garage)
					{
						// Only on the non-garage path, each returned item with a positive item_no
						// is reported to the quest progress manager, and item shortcuts are
						// refreshed.
						for (int i = 0; i < info.itemS.Length; i++)
						{
							if (info.itemS[i].item_no > 0)
							{
								SceneManager.questProgressManager.SetTargetItemInfo(info.itemS[i].item_no, info.itemS[i].item_amount);
							}
						}
						CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
					}
					Destroy(parent);
				}, StringTable.GetStringTable((StringTable.TableData)3098), StringTable.GetStringTable((StringTable.TableData)3101), mess_text, item_text);
			}
			else if (!to_garage && (s_res == (ServerApiResult)22 || s_res == (ServerApiResult)23 || s_res == (ServerApiResult)34))
			{
				// The retry runs as a separate coroutine, not yielded, so this one finishes while
				// it runs; it passes a different message text.
				StartCoroutine(InterruptionExec(info, true, StringTable.GetStringTable((StringTable.TableData)3102), item_text));
			}
			else if (to_garage && s_res == (ServerApiResult)22)
			{
				parent.SetActive(false);
				OkWindowExec.Create(delegate(bool res2)
				{
					m_tradeContent = false;
					Destroy(parent);
				}, StringTable.GetStringTable((StringTable.TableData)3109), StringTable.GetStringTable((StringTable.TableData)3103));
			}
			else
			{
				parent.SetActive(false);
				OkWindowExec.Create(delegate(bool res2)
				{
					m_tradeContent = false;
					Destroy(parent);
				}, StringTable.GetStringTable((StringTable.TableData)3109), (s_res == (ServerApiResult)17) ? StringTable.GetStringTable((StringTable.TableData)3112) : StringTable.GetStringTable((StringTable.TableData)3110));
			}
		}, info.display_no, info.exchange_display_no, to_garage);
	}

	/// <summary>
	/// Follows the same result handling as InterruptionExec but reads the trade from
	/// applyingTradeInfo, which only the Complete state calls it with. It adds a branch for result
	/// 5 that reopens the panel and refreshes it instead of destroying it.
	/// </summary>
	private IEnumerator CompleteExec(bool to_garage, string mess_text, string item_text)
	{
		yield return CommonApi.TradeDownloaddStart(delegate(ServerApiResult s_res)
		{
			if (s_res == (ServerApiResult)16)
			{
				parent.SetActive(false);
				TradeResultWindow.Create(delegate(GameConstants.WindowResult res2)
				{
					// After a non-garage success, shortcuts and quest target info are refreshed
					// without naming any items.
					if (!to_garage)
					{
						CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
						CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(null, null));
					}
					m_tradeContent = false;
					Destroy(parent);
				}, StringTable.GetStringTable((StringTable.TableData)3104), StringTable.GetStringTable((StringTable.TableData)3105), mess_text, item_text);
			}
			else if (!to_garage && (s_res == (ServerApiResult)22 || s_res == (ServerApiResult)23 || s_res == (ServerApiResult)34))
			{
				StartCoroutine(CompleteExec(true, StringTable.GetStringTable((StringTable.TableData)3106), item_text));
			}
			else if (to_garage && s_res == (ServerApiResult)22)
			{
				parent.SetActive(false);
				OkWindowExec.Create(delegate(bool res2)
				{
					m_tradeContent = false;
					Destroy(parent);
				}, StringTable.GetStringTable((StringTable.TableData)3100), StringTable.GetStringTable((StringTable.TableData)3103));
			}
			else if (s_res == (ServerApiResult)5)
			{
				parent.SetActive(false);
				OkWindowExec.Create(delegate(bool res2)
				{
					m_tradeContent = false;
					parent.SetActive(true);
					// Reloads from the server because the trade state may have changed.
					StartCoroutine(InfoUpdate());
				}, StringTable.GetStringTable((StringTable.TableData)3100), StringTable.GetStringTable((StringTable.TableData)3111));
			}
			else
			{
				parent.SetActive(false);
				OkWindowExec.Create(delegate(bool res2)
				{
					m_tradeContent = false;
					Destroy(parent);
				}, StringTable.GetStringTable((StringTable.TableData)3100), (s_res == (ServerApiResult)17) ? StringTable.GetStringTable((StringTable.TableData)3112) : StringTable.GetStringTable((StringTable.TableData)3111));
			}
		}, applyingTradeInfo.Value.display_no, applyingTradeInfo.Value.exchange_display_no, to_garage);
	}

	private IEnumerator StateBarSelectExec()
	{
		switch (state)
		{
		case SendState.Non:
			// Every branch hides the parent before opening its child window; each callback then
			// shows it again or destroys it.
			parent.SetActive(false);
			// With no sends left, only a message is shown, and the panel reappears without an
			// InfoUpdate.
			if (sendPossibleCount <= 0)
			{
				OkWindowExec.Create(delegate(bool o_res)
				{
					parent.SetActive(true);
					m_tradeContent = false;
				}, StringTable.GetStringTable((StringTable.TableData)3054), StringTable.GetStringTable((StringTable.TableData)3057));
			}
			else
			{
				TradeContentSelectWindow.Create(delegate(GameConstants.WindowResult res)
				{
					parent.SetActive(true);
					m_tradeContent = false;
					StartCoroutine(InfoUpdate());
				});
			}
			break;
		case SendState.Step1:
			parent.SetActive(false);
			TradeApplyingCheckWindow.Create(delegate(GameConstants.WindowResult res)
			{
				m_tradeContent = false;
				parent.SetActive(true);
				StartCoroutine(InfoUpdate());
			}, applyingTradeInfo.Value, StringTable.GetStringTable((StringTable.TableData)3076), StringTable.GetStringTable((StringTable.TableData)3078), NameLabel.text, sendPlayerNo);
			break;
		case SendState.Step2:
			parent.SetActive(false);
			TradeEstablishedWindow.Create(delegate(GameConstants.WindowResult res)
			{
				m_tradeContent = false;
				// Any result other than 1 sets Interruption here, but the InfoUpdate started next
				// works out the state again from server data.
				if (res != (GameConstants.WindowResult)1)
				{
					state = SendState.Interruption;
				}
				parent.SetActive(true);
				StartCoroutine(InfoUpdate());
			}, applyingTradeInfo.Value, requestTradeInfo.Value, NameLabel.text, sendPlayerNo);
			break;
		case SendState.Interruption:
		{
			string returnText = string.Empty;
			int premiumCount = 0;
			// Builds the returned-items text. Items not found in itemData are skipped and do not
			// add to the premium count.
			for (int i = 0; i < applyingTradeInfo.Value.itemS.Length; i++)
			{
				ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(applyingTradeInfo.Value.itemS[i].item_no);
				if (item != null)
				{
					string type = string.Empty;
					yield return CommonUtil.GetWeaponTypeInfo(applyingTradeInfo.Value.itemS[i].item_uid, item.isWeapon, delegate(string arg)
					{
						type = arg;
					});
					returnText = returnText + item.jpName + type + Module.gxo<string>(2204322407u) + applyingTradeInfo.Value.itemS[i].item_amount + Module.gxm<string>(2072520009u);
					// used_premium_flgS may be shorter than itemS, so only flags that exist are
					// counted.
					if (applyingTradeInfo.Value.used_premium_flgS.Length > i && applyingTradeInfo.Value.used_premium_flgS[i])
					{
						premiumCount++;
					}
				}
			}
			if (applyingTradeInfo.Value.money > 0)
			{
				returnText = returnText + CommonUtil.GetTextOfMoneyAmount(applyingTradeInfo.Value.money, false) + Module.gxl<string>(4081637453u);
			}
			// The premium ticket line is added only when the ticket item number is known and found
			// in item data.
			if (premiumCount > 0)
			{
				int? ticketNo = StreetStallManager.inst.PremiumTicketItemNo;
				if (ticketNo.HasValue)
				{
					ItemElement ticket = GlobalResources.GLOBAL_RESOURCES.itemData.find(ticketNo.Value);
					if (ticket != null)
					{
						returnText = returnText + ticket.jpName + Module.gxn<string>(963861669u) + premiumCount + Module.gxl<string>(636078490u);
					}
				}
			}
			yield return InterruptionExec(applyingTradeInfo.Value, false, string.Empty, returnText);
			break;
		}
		case SendState.Complete:
		{
			// If InfoUpdate found no request, it is fetched by the exchange number with list type
			// 3 and the first result is taken. An empty result leaves it null, and the received
			// text stays empty.
			if (!requestTradeInfo.HasValue)
			{
				yield return CommonApi.TradeListStart(delegate(TradeListResponse.TradeDisplayInfo[] infos, bool e)
				{
					if (infos.Length > 0)
					{
						requestTradeInfo = infos[0];
					}
				}, (TradeListRequest.ListType)3, new long[] { applyingTradeInfo.Value.exchange_display_no });
			}
			string receiveText = string.Empty;
			if (requestTradeInfo.HasValue)
			{
				foreach (MinimumItemInfo itemInfo in requestTradeInfo.Value.itemS)
				{
					ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.item_no);
					if (item != null)
					{
						string type = string.Empty;
						yield return CommonUtil.GetWeaponTypeInfo(itemInfo.item_uid, item.isWeapon, delegate(string arg)
						{
							type = arg;
						});
						receiveText = receiveText + item.jpName + type + Module.gxl<string>(18416406u) + itemInfo.item_amount + Module.gxl<string>(636078490u);
					}
				}
				if (requestTradeInfo.Value.money > 0)
				{
					// Shows the net amount. Example: money 1000 with commission_amount 50 shows
					// 950.
					receiveText = receiveText + CommonUtil.GetTextOfMoneyAmount(requestTradeInfo.Value.money - requestTradeInfo.Value.commission_amount, false) + Module.gxo<string>(3439766098u);
				}
			}
			yield return CompleteExec(false, string.Empty, receiveText);
			break;
		}
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// Ignores clicks while the parent's TradeMenuWindow reports a button push.
		if (parent.GetComponent<TradeMenuWindow>().IsPushButton)
		{
			return;
		}
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Set before the name check, so even clicks on other children mark the bar as updating.
		m_isTradeBarUpdating = true;
		string sendText = component.name;
		// Only the child with this name acts, and only while TradeMenu is neither closing nor in
		// its AcShop mode.
		if (sendText != null && sendText == Module.gxp<string>(3041794438u) && !TradeMenu.isClose && !TradeMenu.isAcShop)
		{
			m_tradeContent = true;
			yield return StateBarSelectExec();
		}
	}

	/// <summary>
	/// Returns a one-element list holding the name label's parent object.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(NameLabel.transform.parent.gameObject);
		return list;
	}
}
