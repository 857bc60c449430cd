/*
 * Shows the player's friend list as a reusable set of bar objects, fetches it from the server and
 * orders it by a sort type picked from a dropdown. InfoUpdate pulls the list, then CreateBars
 * fills or reuses bars, then Sort reorders friendBarList, and AlignmentBars copies that order into
 * the UI hierarchy. selectEnable is false while a fetch is running, and both the update button and
 * bar clicks are ignored until it turns true again. A click on a valid bar raises onClickFriendBar
 * with that bar's FriendInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

namespace PortraitChat
{
	/// <summary>
	/// ポートレートチャットの相手選択画面で使用する一覧
	/// </summary>
    public class PortraitChatFriendList : UiPanelControl
    {
		/// <summary>
		/// Template for new bars; each clone is placed under the template's own parent, so the bars
		/// and the template are siblings.
		/// </summary>
		[SerializeField] private PortraitChatFriendBar _barPrefab = null;
		[SerializeField] private Text _pcNameLabel = null;
		[SerializeField] private Text _levelLabel = null;
		[SerializeField] private Text _jobLabel = null;
		[SerializeField] private Text _onlineLabel = null;
		[SerializeField] private Text _updateButtonLabel = null;
		[SerializeField] private Dropdown _sortButton = null;
		[SerializeField] private Button _updateButton = null;

		public class ClickBarEvent : UnityEvent<FriendInfo> { }
		private ClickBarEvent _onClickFriendBar = new ClickBarEvent();

		protected PortraitChatFriendBar barPrefab { get { return _barPrefab; } }
		protected Text pcNameLabel { get { return _pcNameLabel; } }
		protected Text levelLabel { get { return _levelLabel; } }
		protected Text jobLabel { get { return _jobLabel; } }
		protected Text onlineLabel { get { return _onlineLabel; } }
		protected Text updateButtonLabel { get { return _updateButtonLabel; } }
		protected Dropdown sortButton { get { return _sortButton; } }
		protected Button updateButton { get { return _updateButton; } }
		public virtual ClickBarEvent onClickFriendBar { get { return _onClickFriendBar; } }
		/// <summary>
		/// False from Awake until the first fetch ends, and again during every refresh.
		/// </summary>
		public bool selectEnable { get; protected set; }
		protected FriendInfo[] friendInfoList { get; set; }
		protected List<PortraitChatFriendBar> friendBarList { get; set; }
		protected SortType sortType { get; set; }
		/// <summary>
		/// The dropdown option index is cast straight to this enum, so member order must match the
		/// options CreatePullDownButton builds; MAX_COUNT only marks the end of the loop.
		/// </summary>
		public enum SortType
		{
			LastTalk,
			LastLogin,
			Name,
			LevelAsc,
			LevelDesc,
			Job,
			MAX_COUNT,
		}

		protected override void Awake()
		{
			base.Awake();

			friendBarList = new List<PortraitChatFriendBar>();
			selectEnable = false;
			// CreatePullDownButton sets the dropdown to index 0 without calling Sort, so this
			// default must stay equal to the first enum member.
			sortType = SortType.LastTalk;

			CreatePullDownButton();

			pcNameLabel.text = StringTable.GetStringTable(StringTable.TableData._99);
			jobLabel.text = StringTable.GetStringTable(StringTable.TableData._100);
			onlineLabel.text = StringTable.GetStringTable(StringTable.TableData._101);
			updateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData._97);
		}

		protected virtual void Start()
		{
			CommonUtilBase.StartCoroutine(InfoUpdate());
			updateButton.onClick.AddListener(OnClickUpdate);
		}

		private void OnClickUpdate()
		{
			if (selectEnable == false)
			{
				return;
			}
			CommonUtilBase.StartCoroutine(InfoUpdate());
		}

		/// <summary>
		/// Blocks selection, waits for the listing call, rebuilds bars and reapplies the current
		/// sort type, so a refresh keeps the user's chosen order.
		/// </summary>
		protected virtual IEnumerator InfoUpdate()
		{
			selectEnable = false;
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.ListingFriend((in_info) => { friendInfoList = in_info; }, true);
			CommonUtilBase.DeleteConnectDialog();
			// The panel can be destroyed during the wait; Unity's overloaded null check stops the
			// coroutine before it touches destroyed bars.
			if (this == null)
			{
				yield break;
			}
			CreateBars(friendInfoList);
			Sort(sortType);
			selectEnable = true;
		} 

		/// <summary>
		/// Records the type so later refreshes reuse it, then sorts every bar in friendBarList,
		/// including hidden ones.
		/// </summary>
		protected virtual void Sort(SortType type)
		{
			sortType = type;
			switch (type)
			{
				case SortType.LastTalk:
				{
					// Collects whisper log entries whose character_id is not the local player's,
					// so a friend's position is the index of their last entry in this array.
					var targetList = System.Array.FindAll(GameSystem.inst.chatDatas.allLogDatas, info => info.chat_type.type == ChatType.WHIS && info.character_id != PlayerController.inst.fieldPlayer.playerNo);
					friendBarList.Sort((a, b) => 
					{
						var aIndex = System.Array.FindLastIndex(targetList, info => info.character_id == a.friendInfo.inCharaNo);
						var bIndex = System.Array.FindLastIndex(targetList, info => info.character_id == b.friendInfo.inCharaNo);
						var result = 0;
						if (aIndex >= 0)
						{
							if (bIndex >= 0)
							{
								// A larger index comes first: a at 3 and b at 7 gives 4, so b
								// sorts before a.
								result = bIndex - aIndex;
							}
							else
							{
								// Friends found in the log come before friends who are not.
								result = -1;
							}
						}
						else if (bIndex >= 0)
						{
							result = 1;
						}
						else
						{
							// Friends with no log entry fall back to the LastLogin order:
							// inLogined descending, then login_date descending.
							result = b.friendInfo.inLogined.CompareTo(a.friendInfo.inLogined);
							if (result == 0)
							{
								result = b.friendInfo.login_date.CompareTo(a.friendInfo.login_date);
							}
						}
						return result;
					});
				}
				break;
				case SortType.LastLogin:
				{
					friendBarList.Sort((a, b) => 
					{
						var result = b.friendInfo.inLogined.CompareTo(a.friendInfo.inLogined);
						if (result == 0)
						{
							result = b.friendInfo.login_date.CompareTo(a.friendInfo.login_date);
						}
						return result;
					});
				}
				break;
				case SortType.LevelDesc:
				{
					friendBarList.Sort((a, b) => { return b.friendInfo.inLevel - a.friendInfo.inLevel; });
				}
				break;
				case SortType.LevelAsc:
				{
					friendBarList.Sort((a, b) => { return a.friendInfo.inLevel - b.friendInfo.inLevel; });
				}
				break;
				case SortType.Job:
				{
					friendBarList.Sort((a, b) => { return a.friendInfo.inJobNo - b.friendInfo.inJobNo; });
				}
				break;
				case SortType.Name:
				{
					friendBarList.Sort((a, b) => { return string.CompareOrdinal(a.friendInfo.inCharaName, b.friendInfo.inCharaName); });
				}
				break;
			}
			AlignmentBars();
		}

		protected void CreateBars(FriendInfo[] friendInfoList)
		{
			// An empty result still shows one bar, filled by SetEmptyFriendInfo.
			if (friendInfoList.Length > 0)
			{
				CreateFriendBars(friendInfoList);
			}
			else
			{
				CreateEmptyFriendBar();
			}
		}

		protected virtual void CreateFriendBars(FriendInfo[] friendInfoList)
		{
			// Bars beyond the new count are only hidden, never destroyed, so they can be reused on
			// a later refresh.
			if (friendInfoList.Length < friendBarList.Count)
			{
				DeleteBars(friendInfoList.Length);
			}
			for (int i = 0; i < friendInfoList.Length; i++)
			{
				PortraitChatFriendBar bar = null;
				if (friendBarList.Count > i)
				{
					bar = friendBarList[i];
				}
				else
				{
					// A bar is created only when the list has no bar left to reuse at this index,
					// so the click listener is added once per bar.
					bar = Instantiate(barPrefab, barPrefab.transform.parent);
					bar.onClick.AddListener(OnClickBar);
					friendBarList.Add(bar);
				}
				bar.gameObject.SetActive(true);
				bar.SetInfo(friendInfoList[i]);
			}
		}

		protected virtual void CreateEmptyFriendBar()
		{
			// Hides every bar except the first, which is reused to show the empty state.
			DeleteBars(1);
			PortraitChatFriendBar bar = null;
			if (friendBarList.Count > 0)
			{
				bar = friendBarList[0];
			}
			else
			{
				bar = Instantiate(barPrefab, barPrefab.transform.parent);
				bar.onClick.AddListener(OnClickBar);
				friendBarList.Add(bar);
			}
			bar.gameObject.SetActive(true);
			bar.SetEmptyFriendInfo();
		}

		protected virtual void DeleteBars(int startIndex = 0)
		{
			for (int i = startIndex; i < friendBarList.Count; i++)
			{
				friendBarList[i].gameObject.SetActive(false);
			}
		}

		protected virtual void AlignmentBars()
		{
			for (int i = 0; i < friendBarList.Count; i++)
			{
				// Sibling order follows list order, so the sorted list becomes the on-screen
				// order.
				friendBarList[i].transform.SetSiblingIndex(i);
			}
		}

		protected virtual void OnClickBar(PortraitChatFriendBar bar)
		{
			if (selectEnable == false)
			{
				return;
			}

			var fInfo = bar.friendInfo;
			// Bars whose info has character number 0 raise no event.
			if (fInfo.inCharaNo == 0)
			{
				return;
			}
			onClickFriendBar.Invoke(bar.friendInfo);
		}

		protected virtual void CreatePullDownButton()
		{
			var list = new List<string>();
			// Options are added in enum order, which keeps the dropdown index equal to the
			// SortType value.
			for (SortType type = SortType.LastTalk; type < SortType.MAX_COUNT; type++)
			{
				list.Add(GetSortTypeLabel(type));
			}

			sortButton.AddOptions(list);
			sortButton.value = 0;
			sortButton.onValueChanged.AddListener(OnSelectSortType);
		}

		protected virtual string GetSortTypeLabel(SortType type)
		{
			switch (type)
			{
				case SortType.LastTalk: return StringTable.GetStringTable(StringTable.TableData._96);
				case SortType.LastLogin: return StringTable.GetStringTable(StringTable.TableData._410);
				case SortType.Name: return StringTable.GetStringTable(StringTable.TableData._405);
				case SortType.LevelAsc: return StringTable.GetStringTable(StringTable.TableData._2437);
				case SortType.LevelDesc: return StringTable.GetStringTable(StringTable.TableData._2438);
				case SortType.Job: return StringTable.GetStringTable(StringTable.TableData._406);
			}
			// Only reached for MAX_COUNT or an unknown value; a new SortType member needs its own
			// case here or its option label is null.
			return null;
		}

		protected virtual void OnSelectSortType(int index)
		{
			Sort((SortType)index);
		}
    }
}
