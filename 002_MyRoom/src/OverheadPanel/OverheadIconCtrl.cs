/*
 * Manages the small icons shown beside a player's name and guild name above their head, each one a
 * clone of a shared hidden template image parented to one of four anchor transforms. AddIcon
 * creates and records icons with a flag type, and the ClearIcon overloads, ExistIcon and
 * SetAllEnable act on that record by type mask. The per-feature update methods first clear their
 * own icon type and then add fresh ones, some at once and some from coroutines that wait for data.
 * Ranking and siege data are static and shared by every instance, filled by UpdatePvPData and
 * UpdateSiegeFortInfo, which must finish before the ranking and siege icons can use them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace OverheadPanel
{
	public class OverheadIconCtrl : MonoBehaviour
	{
		/// <summary>
		/// Each value is a single bit, so masks can be combined with | and tested with &amp;;
		/// ClearIcon and ExistIcon match an icon when it shares any bit with the given mask.
		/// </summary>
		[System.Flags]
		public enum IconType
		{
			PROPERTY = 0x01,
			ORDER = 0x02,
			TOWER = 0x04,
			WVW = 0x08,
			EV201509 = 0x10,
			REINCARNATION = 0x20,
			TEAMDEATHMATCH = 0x40,
			NICO_EVENT = 0x80,
			STATUS_EFFECT = 0x100,
			PVP_LEADER = 0x200,
		}

		/// <summary>
		/// Values select which of the four serialized anchors GetAnchor returns.
		/// </summary>
		public enum IconPositionType : int
		{
			NameLeft		= 0,
			NameRight		= 1,
			GuildNameLeft	= 2,
			GuildNameRight	= 3
		};

		/// <summary>
		/// Pairs a spawned image with its icon type so that removal and visibility can be filtered
		/// by type.
		/// </summary>
		public struct LifeBarIcon
		{
			public readonly UGUI.AtlasImage image;
			public readonly IconType type;


			public LifeBarIcon(UGUI.AtlasImage image, IconType type)
			{
				this.image = image;
				this.type = type;
			}
        };

		/// <summary>
		/// Tournament number mapped to the member lists of up to eight top-ranked entries, in
		/// request order; it stays null until the first UpdatePvPData run finishes, which is what
		/// isPvPDataLoaded reports.
		/// </summary>
		private static CompactDictionary<int, List<OfficialPvPteamMemberData[]>> m_PvPDataList = null;
        /// <summary>
        /// Tournament number mapped to up to eight ranked numbers, in ranking order, that
        /// AddPvPRankingIcon compares against the player's guild number.
        /// </summary>
        private static CompactDictionary<int, List<int>> m_GvGDataList = null;
        public static bool isPvPDataLoaded { get { return (m_PvPDataList != null); } }
		/// <summary>
		/// Filled by the callback set up in UpdateSiegeFortInfo; the siege methods read it without
		/// a null check, so it must be loaded before they run.
		/// </summary>
		private static SiegeFortSimpleInfo[] m_FortInfoArray = null;
		public static bool isSiegeFortInfoLoaded { get { return m_FortInfoArray != null; } }

		/// <summary>
		/// Kept in a static so that every UpdateSiegeFortInfo call passes the same delegate
		/// instance.
		/// </summary>
		private static System.Action<SiegeFortSimpleInfo[]> fortInfoUpdateCallback;

		/// <summary>
		/// Hidden template image shared by every instance and cloned by AddIcon; created on first
		/// use.
		/// </summary>
		private static UGUI.AtlasImage	originSprite;

		[SerializeField]
		private RectTransform _nameLeftAnchor = null;
		private RectTransform nameLeftAnchor { get { return _nameLeftAnchor; } }
		
		[SerializeField]
		private RectTransform _nameRightAnchor = null;
		private RectTransform nameRightAnchor { get { return _nameRightAnchor; } }
		
		[SerializeField]
		private RectTransform _guildLeftAnchor = null;
		private RectTransform guildLeftAnchor { get { return _guildLeftAnchor; } }
		
		[SerializeField]
		private RectTransform _guildRightAnchor = null;
		private RectTransform guildRightAnchor { get { return _guildRightAnchor; } }
		
		/// <summary>
		/// Every icon this instance has created and not yet destroyed; the clear methods destroy
		/// the GameObject and drop the entry together.
		/// </summary>
		private List<LifeBarIcon> iconList = new List<LifeBarIcon>();

        public bool initialized = false;

        /// <summary>
        /// Returns null for a value outside the four named positions; Instantiate then places the
        /// clone without a parent.
        /// </summary>
        private RectTransform GetAnchor(IconPositionType posType)
		{
			switch (posType)
			{
			case IconPositionType.NameLeft : return nameLeftAnchor;
			case IconPositionType.NameRight : return nameRightAnchor;
			case IconPositionType.GuildNameLeft : return guildLeftAnchor;
			case IconPositionType.GuildNameRight : return guildRightAnchor;
			}

			return null;
		}

		public void AddIcon(IconPositionType iconPosType, string spriteName, IconType iconType)
		{
			// The template is built once, kept across scene loads and left inactive, so clones
			// made from it also start inactive until SetAllEnable sets their active state.
			if(originSprite == null)
			{
				originSprite = new GameObject("AtlasSpriteOrigin", typeof(RectTransform)).AddComponent<UGUI.AtlasImage>();
				originSprite.raycastTarget = false;

				DontDestroyOnLoad(originSprite.gameObject);
				originSprite.gameObject.SetActive(false);
				originSprite.rectTransform.sizeDelta = new Vector2(30f, 30f);
			}

			// Clones the template under the anchor for the requested position and assigns the
			// named sprite from the main atlas.
			UGUI.AtlasImage	image			= GameObject.Instantiate<UGUI.AtlasImage>(originSprite, GetAnchor(iconPosType));
									AtlasResources.inst.SetMainSpriteAtlas(image, spriteName);

			iconList.Add(new LifeBarIcon(image, iconType));
		}

		/// <summary>
		/// Destroys every icon regardless of type and empties the list.
		/// </summary>
		public void ClearIcon()
		{
			LifeBarIcon targetIconInfo;
			for (int i = 0; i < iconList.Count; i++)
			{
				targetIconInfo = iconList[i];
				Destroy(targetIconInfo.image.gameObject);
			}

			iconList.Clear();
		}

		/// <summary>
		/// Removes icons sharing any bit with iconType; when name is given, only those whose sprite
		/// name also equals it. For example, ClearIcon(STATUS_EFFECT, "x") keeps other status icons
		/// and all non-status icons.
		/// </summary>
		public void ClearIcon(IconType iconType, string name = null)
		{
			iconList.RemoveAll((iconInfo) =>
			{
				if ((iconInfo.type & iconType) != 0)
				{
					if (name == null || iconInfo.image.spriteName == name)
					{
						Destroy(iconInfo.image.gameObject);
						return true;
					}
				}

				return false;
			});
		}
		public bool ExistIcon(IconType iconType)
		{
			return iconList.Exists((iconInfo) =>
			{
				return (iconInfo.type & iconType) != 0;
			});
		}

		/// <summary>
		/// settingFunc is called once per icon with its type and decides whether that icon is
		/// shown.
		/// </summary>
		public void SetAllEnable(System.Func<IconType, bool> settingFunc)
		{
			for (int i = 0; i < iconList.Count; i++)
				iconList[i].image.gameObject.SetActive(settingFunc(iconList[i].type));
		}
		
		/// <summary>
		/// Returns false without adding once initialized is true, or when the element maps to the
		/// same sprite name as ElementType.None.
		/// </summary>
		public bool AddElementIcon(FieldPlayerController playerCtrl)
		{
			if (initialized)
				return false;
			
			string iconSpriteName = CommonUtil.GetElementIconName((ElementType)playerCtrl.monster.def_element_no);
			
			if (iconSpriteName == CommonUtil.GetElementIconName(ElementType.None))
				return false;
			
			AddIcon(IconPositionType.NameLeft, iconSpriteName, IconType.PROPERTY);
			
			return true;
		}

		/// <summary>
		/// race is used as an index into the race icon table; an index past the table or an empty
		/// entry adds nothing and returns false.
		/// </summary>
		public bool AddTypeIcon(FieldPlayerController playerCtrl)
		{
			if (initialized)
				return false;
			
			string iconSpriteName = null;

			if (playerCtrl.monster.race < DispItemBarBase.RaceIconPash.Length)
				iconSpriteName = DispItemBarBase.RaceIconPash[playerCtrl.monster.race];

			if (string.IsNullOrEmpty(iconSpriteName))
				return false;
			
			AddIcon(IconPositionType.NameLeft, iconSpriteName, IconType.PROPERTY);
			
			return true;
		}

		/// <summary>
		/// Accepts ranks 0 to 3 only and builds the sprite name from a prefix plus rank + 1, so a
		/// Gvg rank of 2 gives "PVP_TEAM3" beside the guild name. Solo types go left of the player
		/// name, team types left of the guild name; other tournament types add nothing.
		/// </summary>
		private bool AddOrderIcon(OfficialPvElement.TournamentType orderIconType, int rank)
		{
			if (rank < 0)
				return false;

			if (rank > 3)
				return false;
			
			string strIcon = string.Empty;
			IconPositionType ipType;
			
			switch (orderIconType)
			{
			case OfficialPvElement.TournamentType.Pvp :
				strIcon += "PVP_SOLO";
				ipType = IconPositionType.NameLeft;
				break;
            case OfficialPvElement.TournamentType.TPvP: // battle pass add icon
                strIcon += "PVP_SOLO_BATTLEPASS";
                ipType = IconPositionType.NameLeft;
                break;
            case OfficialPvElement.TournamentType.Gvg :
				strIcon += "PVP_TEAM";
				ipType = IconPositionType.GuildNameLeft;
				break;
			case OfficialPvElement.TournamentType.TGvG:
                strIcon += "PVP_TEAM_BATTLEPASS";
                ipType = IconPositionType.GuildNameLeft;
                break;
			default:
				return false;
			}

			strIcon += (rank + 1).ToString();

			AddIcon(ipType, strIcon, IconType.ORDER);
			
			return true;
		}

		/// <summary>
		/// Looks the fort up in the global siege fort data and shows its owner icon right of the
		/// guild name; an unknown fort number adds nothing.
		/// </summary>
		private bool AddSiegeIcon(int siegeFortsID)
		{
			var element = GlobalResources.GLOBAL_RESOURCES.siegeFortsData.Find(siegeFortsID);
			if (element == null)
				return false;

			AddIcon(IconPositionType.GuildNameRight, element.owner_icon_path, IconType.TOWER);
			return true;
		}

		/// <summary>
		/// Static coroutine that rebuilds both ranking tables for every tournament whose icon
		/// period covers the current server time. The new tables are built in locals and assigned
		/// only at the end, so readers see either the old tables or the complete new ones, never a
		/// partial set.
		/// </summary>
		public static IEnumerator UpdatePvPData()
		{
			var pvpDataList = new CompactDictionary<int, List<OfficialPvPteamMemberData[]>>();
            var gvgDataList = new CompactDictionary<int, List<int>>();

            OfficialPvElement[] pvpElements = GlobalResources.GLOBAL_RESOURCES.officialPvData.GetTournamentIconPeriod(SceneManager.serverTimeManager.SeverTime);

			foreach (var pe in pvpElements)
			{
				PvpTotalRankingCorse corse;
                switch (pe.tournament_type)
                {
                    case OfficialPvElement.TournamentType.Pvp:
                    case OfficialPvElement.TournamentType.TPvP:
                        corse = PvpTotalRankingCorse.OPvP;
						break;
                    case OfficialPvElement.TournamentType.Gvg:
                    case OfficialPvElement.TournamentType.TGvG:
                        corse = PvpTotalRankingCorse.OGvG;
                        break;
                    default:
                        continue;
                }

                // Starts as an empty array so that a request that never calls back leaves zero
                // ranked entries instead of null.
                PvpTotalRanking[] rankingDatas = new PvpTotalRanking[0];
                yield return CommonApi.PvpGetTotalRankingStart((dst) => { rankingDatas = dst; }, corse, pe.tournament_no);

				List<OfficialPvPteamMemberData[]> mem = new List<OfficialPvPteamMemberData[]>();
                if (corse == PvpTotalRankingCorse.OPvP)
                {
                    // Fetches member info for each of the top eight ranked entries in turn; each
                    // response appends to mem, so list order follows request order.
                    for (int rankNum = 0; rankNum < 8 && rankNum < rankingDatas.Length; rankNum++)
                    {
                        yield return CommonApi.OPvPGetMemberinfo((dst) => { mem.Add(dst); }, pe.tournament_no, rankingDatas[rankNum].character_no);
                    }

					pvpDataList.Add(pe.tournament_no, mem);
                }
				else if (corse == PvpTotalRankingCorse.OGvG)
				{
					List<int> guildNoList = new List<int>();

                    // Team tournaments keep only the numbers from the character_no field of the
                    // top eight entries.
                    for (int i = 0; i < 8 && i < rankingDatas.Length; i++)
                    {
                        guildNoList.Add(rankingDatas[i].character_no);
                    }

					gvgDataList.Add(pe.tournament_no, guildNoList);
				}
			}

			m_PvPDataList = pvpDataList;
			m_GvGDataList = gvgDataList;
		}

		/// <summary>
		/// Starts the fort listing request and returns its coroutine; the callback replaces
		/// m_FortInfoArray when the response arrives.
		/// </summary>
		public static Coroutine UpdateSiegeFortInfo()
		{
			if (fortInfoUpdateCallback == null)
                fortInfoUpdateCallback = (arg1) => { m_FortInfoArray = arg1; };

			return CommonApi.FortInfoListingStart(fortInfoUpdateCallback);
		}

		/// <summary>
		/// Maps a 0-based list position to an icon rank from 0 to 3, or -1 for none. Non-tournament
		/// positions 0 to 3 pass through. Tournament positions are grouped by powers of two: the
		/// loop counts how many of 1, 2, 4 the position reaches, so 0→0, 1→1, 2 and 3→2, 4 to 7→3;
		/// for 5, 5≥1, 5≥2, 5≥4, 5&lt;8 gives 3.
		/// </summary>
		private int ConvRank(int rank, bool isTournament)
		{
			if (rank < 0)
				return -1;

			if (!isTournament)
			{
				if (rank >= 4)
					return -1;

				return rank;
			}

			if (rank >= 8)
				return -1;

			int cnt = 0;

			while (rank >= System.Math.Pow(2, cnt))
			{
				cnt++;

				if (cnt >= 4)
					return rank;
			}

			return cnt;
		}
		
		/// <summary>
		/// Finds the fort owned by the player's alliance and passes it to action, or null when
		/// there is no alliance or no owned fort; with several owned forts the last in the array is
		/// passed. It finishes without yielding anything.
		/// </summary>
		private IEnumerator UpdateSiegeIcon(System.Action<SiegeFortSimpleInfo?> action, FieldPlayerController parentCtrl)
		{
			int allianceID = parentCtrl.fieldPlayer.alliNo;

			if (allianceID <= 0)
			{
				if (action != null)
					action(null);

				yield break;
			}

			SiegeFortSimpleInfo? ownFort = null;
			SiegeFortSimpleInfo[] fortArray	= m_FortInfoArray;

			for (int index = 0; index < fortArray.Length; index++)
			{
				SiegeFortSimpleInfo	fort = fortArray[index];
				if (fort.owner_allience_no != allianceID)
					continue;

				ownFort = fort;
			}

			if (action == null)
				yield break;

			if (ownFort.HasValue)
				action(ownFort);
			else
				action(null);
		}

		/// <summary>
		/// Team index 0 gets the blue icon and 1 the red; any other index, or no dungeon
		/// controller, adds nothing.
		/// </summary>
		private bool AddTeamDeathMatchIcon(FieldPlayerController playerCtrl)
		{
			if (!GameSystem.inst.dungeonController)
				return false;

			var teamIndex = GameSystem.inst.dungeonController.GetTeamIndex(playerCtrl.fieldPlayer.teamType);

			if (teamIndex == 0)
			{
				AddIcon(IconPositionType.NameLeft, AtlasResources.Name.UI_OVERHEADDISPLAY_ICON_TEAM_BLUE, IconType.TEAMDEATHMATCH);
				return true;
			}

			if (teamIndex == 1)
			{
				AddIcon(IconPositionType.NameLeft, AtlasResources.Name.UI_OVERHEADDISPLAY_ICON_TEAM_RED, IconType.TEAMDEATHMATCH);

				return true;
			}

			return false;
		}

		/// <summary>
		/// The own player's rank comes from the local player status; other players use their WvW
		/// data's rank, or 0 when that data is missing. An empty icon name adds nothing.
		/// </summary>
		private bool AddWvWForceIcon(FieldPlayerController playerCtrl)
		{
			string strIcon = null;

			if (playerCtrl.isOwnPC)
			{
				strIcon = WvWForceInfoControler.GetForceIconName((int)playerCtrl.fieldPlayer.teamType, PlayerController.inst.playerStatus.WvWRankId);
			}
			else
			{
				if (playerCtrl.WvWPlayerData != null)
				{
					strIcon = WvWForceInfoControler.GetForceIconName((int)playerCtrl.fieldPlayer.teamType, playerCtrl.WvWPlayerData.RankId);
				}
				else
				{
					strIcon = WvWForceInfoControler.GetForceIconName((int)playerCtrl.fieldPlayer.teamType, 0);
				}
			}

			if (string.IsNullOrEmpty(strIcon))
				return false;

			AddIcon(IconPositionType.NameLeft, strIcon, IconType.WVW);

			return true;
		}

		/// <summary>
		/// Numbers 1, 2 and 3 select the gold, silver and bronze icons; anything else adds nothing
		/// and returns false.
		/// </summary>
		private bool AddEv201509RewardIcon(int icon_no)
		{
			if (icon_no < 1)
				return false;

			if (icon_no > 3)
				return false;
			
			string strIcon = string.Empty;
			IconPositionType ipType;
			
			switch (icon_no)
			{
			case 1 :
				strIcon = AtlasResources.Name.UI_EVENT_ICON_201509_GOLD;
				ipType = IconPositionType.NameLeft;
				break;
			case 2	:
				strIcon = AtlasResources.Name.UI_EVENT_ICON_201509_SILVER;
				ipType = IconPositionType.NameLeft;
				break;
			case 3	:
				strIcon = AtlasResources.Name.UI_EVENT_ICON_201509_BRONZE;
				ipType = IconPositionType.NameLeft;
				break;
			default :
				return false;
			}

			AddIcon(ipType, strIcon, IconType.EV201509);
			
			return true;
		}

		/// <summary>
		/// Replaces any existing Nico event icon with one for the player's current team, or leaves
		/// none.
		/// </summary>
		public void UpdateNicoEventIcon(FieldPlayerController parentCtrl)
		{
			ClearIcon(IconType.NICO_EVENT);
			AddNicoEventIcon(parentCtrl);
		}

		/// <summary>
		/// Adds nothing when the event menu manager is absent or has no team info for the player's
		/// team type.
		/// </summary>
		private void AddNicoEventIcon(FieldPlayerController parentCtrl)
		{
			if (NicoEventMenuManager.m_instance == null)
				return;

			var NicoTeam = NicoEventMenuManager.m_instance.GetTeamInfo(parentCtrl.fieldPlayer.teamType);

			if (!NicoTeam.HasValue)
				return;

			AddIcon(IconPositionType.NameLeft, NicoTeam.Value.ViewIconPath, IconType.NICO_EVENT);
		}

		/// <summary>
		/// iconNo stays 0 if the request's callback never runs, and AddEv201509RewardIcon then adds
		/// nothing for 0.
		/// </summary>
		private IEnumerator UpdateEv201509RewardIcon(System.Action<int> action, FieldPlayerController parentCtrl)
		{
			int iconNo = 0;
			yield return CommonApi.Event201509GetRewardIconStart((response) => { iconNo = response.icon_no; }, parentCtrl.fieldPlayer.playerNo);

			action(iconNo);
		}

		/// <summary>
		/// Clears old ranking icons first, so they are gone even while the data is still loading;
		/// the icons are added at once when the shared data is loaded, or later by a coroutine on
		/// CommonUtilBase.
		/// </summary>
		public void PvPRankingIconUpdate(FieldPlayerController parentCtrl)
		{
			ClearIcon(IconType.ORDER);

			if (isPvPDataLoaded)
				AddPvPRankingIcon(parentCtrl);
			else
				CommonUtilBase.StartCoroutine(AddPvPRankingIconTask(parentCtrl));
		}

		private IEnumerator AddPvPRankingIconTask(FieldPlayerController parentCtrl)
		{
			// Also stops waiting when this component or the player has been destroyed; Unity's
			// overloaded bool conversion makes !this true then.
			yield return new WaitUntil(() =>
			{
				if (!this || !parentCtrl)
					return true;

				return isPvPDataLoaded;
			});

			if (!this || !parentCtrl)
				yield break;

			// Cleared again because another update may have added ranking icons while this one was
			// waiting.
			ClearIcon(IconType.ORDER);
			AddPvPRankingIcon(parentCtrl);
		}

		/// <summary>
		/// For each solo tournament, the player's position is the index of the last member array
		/// containing their character number; for each team tournament it is the index of the first
		/// entry equal to their guild number. ConvRank turns the position into an icon rank and,
		/// when it is 0 or more, AddOrderIcon adds it, so a player can get one icon per tournament.
		/// </summary>
		private void AddPvPRankingIcon(FieldPlayerController parentCtrl)
		{
			int guildNo = parentCtrl.fieldPlayer.guildNo;
			CompactDictionary<OfficialPvElement, int> pointDataCache = new CompactDictionary<OfficialPvElement, int>();

			foreach (var kvp in GenericDictionaryExtention.GetEnumerable(m_PvPDataList))
			{
				int targetIndex = -1;
				int elementNum = 0;
				List<OfficialPvPteamMemberData[]> mem = kvp.Value;

				foreach (var onceMem in mem)
				{
                    foreach (OfficialPvPteamMemberData oneMem in onceMem)
                    {
                        if (oneMem.char_no == parentCtrl.fieldPlayer.playerNo)
                        {
                            targetIndex = elementNum;
                        }
                    }

                    elementNum++;
                }

                OfficialPvElement pe = GlobalResources.GLOBAL_RESOURCES.officialPvData.find(kvp.Key);

				// A position of -1 (not found) stays -1 through ConvRank, so no icon is added.
				targetIndex = ConvRank(targetIndex, pe.IsTournament);

				if (targetIndex >= 0)
				{
					AddOrderIcon(pe.tournament_type, targetIndex);
				}
            }

			foreach (var kvp in GenericDictionaryExtention.GetEnumerable(m_GvGDataList))
			{
				int targetIndex = -1;
				int elementNum = 0;
				List<int> guildList = kvp.Value;

				foreach (var guildNumber in guildList)
				{
					if (guildNo == guildNumber)
					{
						targetIndex = elementNum;
						break;
					}

					elementNum++;
				}

				OfficialPvElement pe = GlobalResources.GLOBAL_RESOURCES.officialPvData.find(kvp.Key);

				targetIndex = ConvRank(targetIndex, pe.IsTournament);

				if (targetIndex < 0)
					continue;

				pointDataCache.Add(pe, targetIndex);

				AddOrderIcon(pe.tournament_type, targetIndex);
            }
        }

		/// <summary>
		/// Skips when parentCtrl.IsOPC and initialized are both true. Otherwise clears siege icons
		/// and adds one per fort whose owner alliance equals the player's alliance; an alliance
		/// number of 0 or less leaves none.
		/// </summary>
		public void SiegeIconUpdate(FieldPlayerController parentCtrl)
		{
			if (parentCtrl.IsOPC && initialized)
				return;

			ClearIcon(IconType.TOWER);
			int allianceID = parentCtrl.fieldPlayer.alliNo;

			if (allianceID <= 0)
				return;

			SiegeFortSimpleInfo[] fortArray	= m_FortInfoArray;

			for (int index = 0; index < fortArray.Length; index++)
			{
				SiegeFortSimpleInfo	fort = fortArray[index];
				if (fort.owner_allience_no != allianceID)
					continue;
				
				AddSiegeIcon(fort.fort_no);
			}
		}

		/// <summary>
		/// Shows a team icon only in a PvP room whose rule is one of the two team deathmatch rules;
		/// the clear at the start removes the icon in every other case.
		/// </summary>
		public void TeamDeathMatchIconUpdate(FieldPlayerController parentCtrl)
		{
			ClearIcon(IconType.TEAMDEATHMATCH);

			var roomDetailInfo = SceneManager.roomDetailInfo;

			if (!roomDetailInfo.HasValue)
				return;

			var roomInfo = roomDetailInfo.Value;

			if (roomInfo.roomMode != PvpRoomMode.Pvp)
				return;

			var roomRule = roomDetailInfo.Value.rule;

			if (roomRule != FieldVsRule.FIELD_TEAM_DEATH_MATCH && roomRule != FieldVsRule.TeamDeathMatch)
				return;

			if (GameSystem.inst.dungeonController)
				AddTeamDeathMatchIcon(parentCtrl);
			else
				CommonUtilBase.StartCoroutine(AddTeamDeathMatchIconTask(parentCtrl));
		}

		/// <summary>
		/// Waits until the dungeon controller exists, login is lost, or this component or the
		/// player is destroyed. The icon is cleared whenever this component still exists, then
		/// added only when the player and dungeon controller are both present.
		/// </summary>
		private IEnumerator AddTeamDeathMatchIconTask(FieldPlayerController parentCtrl)
		{
			yield return new WaitUntil(() =>
			{
				if (!this || !parentCtrl || GameSystem.inst.dungeonController || NetManager.inst.isLogin == false)
					return true;

				return false;
			});

			if (!this)
				yield break;

			ClearIcon(IconType.TEAMDEATHMATCH);

			if (!parentCtrl || !GameSystem.inst.dungeonController)
				yield break;

			AddTeamDeathMatchIcon(parentCtrl);
		}

		/// <summary>
		/// The force icon is added on a WvW server group or when the planner's WvW ASF mode flag is
		/// set; otherwise the clear leaves none.
		/// </summary>
		public void WvWForceIconUpdate(FieldPlayerController parentCtrl)
		{
			ClearIcon(IconType.WVW);
			
			if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
				AddWvWForceIcon(parentCtrl);

			else if (PlannerSetting.instance.isWvWASFMode)
				AddWvWForceIcon(parentCtrl);
		}

		/// <summary>
		/// Skips when IsOPC and initialized are both true. The request runs on CommonUtilBase, so
		/// the callback checks that this component and the player still exist before replacing the
		/// event icon.
		/// </summary>
		public void Ev201509RewardIconUpdate(FieldPlayerController parentCtrl)
		{
			if (parentCtrl.IsOPC && initialized)
				return;

			CommonUtilBase.StartCoroutine(UpdateEv201509RewardIcon((icon_no) =>
			{
				if (!this || !parentCtrl)
					return;

				ClearIcon(IconType.EV201509);
				AddEv201509RewardIcon(icon_no);

			}, parentCtrl));
		}
		
		/// <summary>
		/// Removes the leader icon when there is no PvController or the player is not their team's
		/// leader; otherwise adds it once, and the ExistIcon check keeps repeated calls from
		/// stacking copies.
		/// </summary>
		public void PvpLeaderIconUpdate(FieldPlayerController parentCtrl)
		{
			if (!PvController.m_inst || !PvController.m_inst.IsTeamLeader(parentCtrl.fieldPlayer.playerNo, parentCtrl.fieldPlayer.teamType))
			{
				ClearIcon(IconType.PVP_LEADER);
				return;
			}

			if (ExistIcon(IconType.PVP_LEADER))
				return;

			AddIcon(IconPositionType.NameLeft, AtlasResources.Name.UI_OVERHEADDISPLAY_ICON_TEAMLEADER, IconType.PVP_LEADER);
		}

		/// <summary>
		/// The condition name doubles as the sprite name, which is how StatusEffectDelete finds the
		/// icon again.
		/// </summary>
		public void StatusEffectCreate(float time, string conditionName)
		{
			if (string.IsNullOrEmpty(conditionName))
				return;
			
			AddIcon(IconPositionType.NameRight, conditionName, IconType.STATUS_EFFECT);
		}

		/// <summary>
		/// Removes every status effect icon whose sprite name equals conditionName, including
		/// duplicates.
		/// </summary>
		public void StatusEffectDelete(string conditionName)
		{
			if (string.IsNullOrEmpty(conditionName))
				return;
			
			ClearIcon(IconType.STATUS_EFFECT, conditionName);
		}
		
		public void CreateGeneralIcon(string name)
		{

		}
		
		public void DeleteGeneralIcon()
		{

		}
	}
}
