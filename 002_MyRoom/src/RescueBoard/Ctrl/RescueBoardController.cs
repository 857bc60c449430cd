/*
 * Runs a rescue board window that lists rescue entries from the server in pages of ten reused
 * bars, and lets the player join an entry or view its host's profile. Create makes a GameObject
 * holding the controller, Awake builds the window and hooks its buttons, and Start creates the
 * bars before the first refresh. RefreshRescueInfoList fetches the list and then fills the bars,
 * and the doProcess flag drops any refresh that overlaps a running one. A page change reruns
 * UpdateBarList, and barUpdateId lets a newer fill cancel an older one. Clicking a bar hides the
 * board behind a three-choice dialog whose answer picks the next step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RescueBoard.UI;

namespace RescueBoard.Ctrl
{
	public class RescueBoardController : MonoBehaviour
	{
		/// <summary>
		/// Bars are created once and reused on every page, so this is also the page size used for
		/// paging.
		/// </summary>
		private static readonly int BAR_MAX = 10;

		/// <summary>
		/// These are the values the dialog hands back. SELECT_BACK doubles as the default when no
		/// choice arrives.
		/// </summary>
		private const sbyte SELECT_BACK = 0;
		private const sbyte SELECT_RESCUE = 1;
		private const sbyte SELECT_PROFILE = 2;

		RescueBoardWindow boardWindow;
		bool doProcess;
		/// <summary>
		/// Each UpdateBarList run increments this counter. A running fill compares its own copy
		/// against it to learn it has been superseded.
		/// </summary>
		int barUpdateId;

		List<RescueInfoBar> rescueInfoBarList = new List<RescueInfoBar>();
		/// <summary>
		/// Holds the filtered server entries, and a bar's Index points into this list.
		/// </summary>
		List<ReliefListResponsePacket.ReliefInfo> rescuePacketList = new List<ReliefListResponsePacket.ReliefInfo>();

		/// <summary>
		/// Starts as an empty delegate. Create overwrites it with the caller's callback rather than
		/// adding to it.
		/// </summary>
		public event System.Action OnClose = delegate (){};

		public static RescueBoardController Create(System.Action onClose)
		{
			// Unity calls Awake during AddComponent, so the window already exists when Create
			// returns.
			var inst = new GameObject().AddComponent<RescueBoardController>();
			inst.OnClose = onClose;
			return inst;
		}

		void Awake()
		{
			boardWindow = RescueBoardWindow.Create();
			SettingText();
			boardWindow.OnCloseButtonClick += Close;
			boardWindow.OnUpdateButtonClick += () => StartCoroutine(RefreshRescueInfoList());

			// The page argument is ignored because UpdateBarList reads the current page from
			// BarPageCtrl itself.
			boardWindow.BarPageCtrl.UpdateFunc = page =>
			{
				StartCoroutine(UpdateBarList());
			};

			boardWindow.ScrollBarPanel.BarClickFunc = OnBarClick;
		}

		IEnumerator Start()
		{
			CreateSelectBar();
			// The bars must exist first, because UpdateBarList indexes rescueInfoBarList by slot.
			yield return RefreshRescueInfoList();
		}

		void SettingText()
		{
			boardWindow.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.qp_rescueboard_Title);
			boardWindow.TitleRescueInfo.RoomCreateNameLabel.text = StringTable.GetStringTable(StringTable.TableData.qp_rescueboard_host);
			boardWindow.TitleRescueInfo.RoomNameLabel.text = StringTable.GetStringTable(StringTable.TableData.qp_rescueboard_roomname);
			boardWindow.TitleRescueInfo.NumLabel.text = StringTable.GetStringTable(StringTable.TableData.qp_rescueboard_Member);

			boardWindow.CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.qp_options_cancel);
			boardWindow.UpdateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.qp_rescueboard_reload);
		}

		void Close()
		{
			// The callback runs before the window and this controller are destroyed.
			OnClose();
			
			if (boardWindow)
			{
				Destroy(boardWindow.gameObject);
			}
			Destroy(this.gameObject);
		}

		void CreateSelectBar()
		{
			var scrollBar = boardWindow.ScrollBarPanel;

			var barPrefab = (GameObject)Resources.Load("QuestPlus/Prefabs/RescueInfoBar");
			for (int i = 0; i < BAR_MAX; i++)
			{
				var bar = CommonApiBase.CreatePreUI(barPrefab, scrollBar.BarRoot.transform).GetComponent<RescueInfoBar>();
				scrollBar.AddBar(bar.gameObject);
				rescueInfoBarList.Add(bar);
				// Each bar stays hidden until UpdateBarList fills it.
				bar.gameObject.SetActive(false);
			}
			scrollBar.BarRoot.Reposition();
		}

		IEnumerator RefreshRescueInfoList()
		{
			// A refresh is already running, so this request is dropped.
			if (doProcess)
			{
				yield break;
			}

			doProcess = true;
			yield return GetRescueInfoList();

			yield return UpdateBarList();

			doProcess = false;

			boardWindow.SetFocusComponent();
		}

		IEnumerator GetRescueInfoList()
		{
			// The list is cleared before the request, so an empty response leaves no entries to
			// show.
			rescuePacketList.Clear();

			CommonUtilBase.CreateConnectDialog();

			// パケット送信
			var packet = new ReliefListRequestPacket();
			yield return NetManager.inst.ExchangePacket<ReliefListResponsePacket>(list =>
			{
				if (list.infoS.Length > 0)
				{
					// 参加人数が1人以上の救援情報のみ保管
					for (int i = 0; i < list.infoS.Length; i++)
					{
						// Only entries with at least one participant are kept.
						if (list.infoS[i].currentJoin > 0)
						{
							rescuePacketList.Add(list.infoS[i]);
						}
					}
				}
			},
			packet, 10f);

			CommonUtilBase.DeleteConnectDialog();

			BarPageControl barPageControl = boardWindow.BarPageCtrl;

			// The page count comes from the filtered count, and each fetch jumps back to page 1.
			barPageControl.CalcMaxPage(rescuePacketList.Count, BAR_MAX);
			barPageControl.NowPage = 1;
		}

		IEnumerator UpdateBarList()
		{
			int updateId = ++barUpdateId;
			// For example, with page index 2 the start is 20, so the bars show entries 20 to 29.
			// With 23 entries, bars 0 to 2 get filled and bars 3 to 9 are hidden.
			int StartIdx = boardWindow.BarPageCtrl.NowPageAsIdx * BAR_MAX;
			for (int i = 0; i < BAR_MAX; i++, StartIdx++)
			{
				if (StartIdx >= rescuePacketList.Count)
				{
					rescueInfoBarList[i].gameObject.SetActive(false);
					continue;
				}

				var barInfo = rescueInfoBarList[i];
				var temp = rescuePacketList[StartIdx];
				barInfo.Index = StartIdx;
				// If the quest is not found, the label keeps whatever text the bar showed before.
				var quest = GlobalResources.GLOBAL_RESOURCES.questData.find(temp.questNo);
				if (quest != null)
				{
					barInfo.RoomNameLabel.text = quest.quest_name;
				}

				barInfo.NumLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.qp_rescueboard_numformat), temp.currentJoin, temp.maxJoin);

				// ※キャラクタープロフィール
				yield return CommonApi.GetCharacterProfileStart(dst =>
				{
					if (updateId == barUpdateId)
					{
						barInfo.RoomCreateNameLabel.text = dst.character_name;
					}
				}, temp.createCharacterNo);

				// This fill was superseded, so it stops without activating or repositioning bars,
				// leaving them to the newer run.
				if (updateId != barUpdateId)
				{
					yield break;
				}

				barInfo.gameObject.SetActive(true);
			}

			// The empty-state display depends on the total entry count, not on the current page.
			boardWindow.SetUseNoneBar(rescuePacketList.Count <= 0);

			boardWindow.ScrollBarPanel.BarRoot.Reposition();
			boardWindow.ScrollBarPanel.ScrollReset();
		}

		void OnBarClick(GameObject obj)
		{
			var rescueinfo = obj.GetComponent<RescueInfoBar>();
			StartCoroutine(CheckDoRescue(rescueinfo));
		}

		IEnumerator CheckDoRescue(RescueInfoBar rescueinfo)
		{
			sbyte nextAction = SELECT_BACK;
			var yesNoUi = YesNoWindowWithButton.Create(selected =>
			{
				nextAction = selected;
			});

			// The board is hidden while the dialog is open and shown again on Back.
			boardWindow.gameObject.SetActive(false);

			yesNoUi.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.qp_rescueboard_menu1), string.Format(StringTable.GetStringTable(StringTable.TableData.qp_rescueboard_menu2), rescueinfo.RoomCreateNameLabel.text, rescueinfo.RoomNameLabel.text));
			yesNoUi.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.qp_rescueboard_yes), StringTable.GetStringTable(StringTable.TableData.qp_common_no), StringTable.GetStringTable(StringTable.TableData.qp_rescueboard_report));

			// This waits until the dialog object is destroyed, relying on Unity's destroyed-object
			// check.
			yield return new WaitWhile(() => yesNoUi);

			switch (nextAction)
			{
				case SELECT_BACK: boardWindow.gameObject.SetActive(true); break;
				// The bar's Index selects the entry to join, and the board stays hidden.
				case SELECT_RESCUE: StartCoroutine(StartRescueProcess(rescuePacketList[rescueinfo.Index])); break;
				case SELECT_PROFILE: FriendProfileExec.Create(result =>
				{
				if(result == FriendManager.Result.Back)
					{
						// Coming back from the profile reopens the same dialog for this bar.
						StartCoroutine(CheckDoRescue(rescueinfo));
					}
				}, rescuePacketList[rescueinfo.Index].createCharacterNo); break;
				default: break;
			}
		}

		IEnumerator StartRescueProcess(ReliefListResponsePacket.ReliefInfo info)
		{
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;

			CommonUtilBase.CreateConnectDialog();

			// パケット送信
			var packet = new ReliefMoveMapRequestPacket(info.crossFieldNo, info.baseFieldNo, info.portNo, info.room_uid);
			yield return NetManager.inst.ExchangePacket<ReliefMoveMapResponsePacket>(response =>
			{			
			}, packet, 10f);

			CommonUtilBase.DeleteConnectDialog();

			// On a failed result, an error dialog appears, and the board is shown again once it is
			// dismissed.
			if(result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				var okw = OkWindowExec.Create(ok =>
				{
				}
				, StringTable.GetStringTable(StringTable.TableData.qp_error_quest_jump_notproper)
				, StringTable.GetStringTable(StringTable.TableData.qp_error_quest_jump_notresource));

				yield return new WaitWhile(() => okw);

				boardWindow.gameObject.SetActive(true);
			}

			yield return null;
		}
	}
}
