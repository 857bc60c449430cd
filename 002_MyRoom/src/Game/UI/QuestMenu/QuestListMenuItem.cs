/*
 * Describes one row of a quest list menu as a value that outside code can only read. A row is a
 * concrete quest (normal or map), a genre group holding child rows, or a placeholder row for an
 * order category with no quest. All four static factories call one constructor. It stores the
 * inputs, picks a display title from whichever inputs are present, rolls campaign flags up from
 * the children and precomputes a sort key. Sorting through IComparable compares only that key, so
 * nothing is recomputed during a sort.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Game.UI.QuestMenu
{
    [DebuggerDisplay("{Title}")]
    public struct QuestListMenuItem : IComparable<QuestListMenuItem>
    {
        /// <summary>
        /// The backing fields are hidden from the debugger so each value shows once, through its
        /// property. sortHint has no property and stays visible.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        QuestUtilInfo.OrderCategory _OrderCategory;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        QuestElement _QuestElement;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        RoutineCampaignElement _CampaignElement;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        QuestAcceptInfo? _QuestAcceptInfo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int? _Progress;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PvpRoomInfo? _RoomInfo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        List<QuestListMenuItem> _Children;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        String _Title;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _HasCampaign;

        /// <summary>
        /// Precomputed sort key, left null when the row has no quest or no QuestOrderCategoryMenu
        /// instance is available. CompareOrdinal ranks null below any string and treats two nulls
        /// as equal, so genre and placeholder rows sort ahead of quest rows.
        /// </summary>
        string sortHint;

        /// <summary>
        /// ソート用の文字列で比較します
        /// -1: このオブジェクトの方が小さい値
        /// 0 : 大小なし
        /// 1 : このオブジェクトの方が大きい値
        /// </summary>
        int IComparable<QuestListMenuItem>.CompareTo(QuestListMenuItem other) =>
            string.CompareOrdinal(sortHint, other.sortHint);

        /// <summary>
        /// The this() call zero-initialises every field first, which lets the body assign through
        /// property setters in a struct.
        /// </summary>
        public QuestListMenuItem(
            QuestUtilInfo.OrderCategory orderCategory,
            QuestElement questElement,
            RoutineCampaignElement campaignElement,
            QuestAcceptInfo? questAcceptInfo,
            int? progress,
            PvpRoomInfo? roomInfo,
            List<QuestListMenuItem> children) : this()
        {
            OrderCategory = orderCategory;
            QuestElement = questElement;
            CampaignElement = campaignElement;
            QuestAcceptInfo = questAcceptInfo;
            Progress = progress;
            RoomInfo = roomInfo;
            Children = children;

            // クエスト
            if (questElement != null)
            {
                // A quest row takes its title from the quest formatter and wins over every other
                // case, even when children are also passed.
                Title = QuestUtil.ConvertQuestSimpleString(questElement, orderCategory, questAcceptInfo, progress, roomInfo);
            }
            // 子
            else if (children != null)
            {
                // A genre row is titled with the genre of its first child. The list must therefore
                // be non-empty, and its first entry must carry a QuestElement.
                Title = children[0].QuestElement.genre;
            }
            // 未受注
            else if (orderCategory == QuestUtilInfo.OrderCategory.NO_ORDER)
            {
                // Only rows with neither a quest nor children reach these category checks. For
                // example, CreateForEmpty(NO_ORDER) gets the executing-event text, and
                // CreateForEmpty(CLEAR_ORDER) gets the cleared-quest text.
                Title = StringTable.GetStringTable(StringTable.TableData.OK_QUEST_SEE_EXECUTING_EVENT);
            }
            // 受注
            else if (orderCategory == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || orderCategory == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER)
            {
                Title = StringTable.GetStringTable(StringTable.TableData.OK_QUEST_ACCEPT_QUEST);
            }
            // クリア済
            else if (orderCategory == QuestUtilInfo.OrderCategory.CLEAR_ORDER)
            {
                Title = StringTable.GetStringTable(StringTable.TableData.OK_QUEST_CLEAR_QUEST);
            }
            // そのほか
            else
            {
                // Any other category with no quest and no children leaves Title null, so callers
                // must handle a missing title.
                Title = null;
            }

            // A child's HasCampaign was fixed when that child was built, so the flag rolls up one
            // level per construction. For example, a genre of three quests where only one has a
            // campaign element yields true.
            HasCampaign = campaignElement != null || (children != null && children.Exists(child => child.HasCampaign));

            // ソートを高速化するために使う文字列を作っておきます
            // 未使用の場合はnullのままです
            var qom = QuestOrderCategoryMenu.instance;
            // The key is built only when the menu instance exists and converts to true. Rows built
            // without it keep a null key and sort as if they had no quest.
            if (questElement != null && qom)
            {
                // The shop number feeds the key, so the same quest can sort differently depending
                // on the menu's current shop.
                sortHint = QuestUtilBase.GetQuestSortName(questElement, qom.ShopNo);
            }
            else
            {
                sortHint = null;
            }
        }

        /// <summary>
        /// 未受注のアイテムを作成します
        /// </summary>
        public static QuestListMenuItem CreateForEmpty(QuestUtilInfo.OrderCategory orderCategory) =>
            new QuestListMenuItem(
                orderCategory: orderCategory,
                questElement: null,
                campaignElement: null,
                questAcceptInfo: null,
                progress: null,
                roomInfo: null,
                children: null);

        /// <summary>
        /// ジャンル表示用のアイテムを作成します
        /// </summary>
        public static QuestListMenuItem CreateForGenre(QuestUtilInfo.OrderCategory orderCategory, List<QuestListMenuItem> children) =>
            new QuestListMenuItem(
                orderCategory: orderCategory,
                questElement: null,
                campaignElement: null,
                questAcceptInfo: null,
                progress: null,
                roomInfo: null,
                children: children);

        /// <summary>
        /// 通常クエスト用のアイテムを作成します
        /// </summary>
        public static QuestListMenuItem CreateForNormalQuest(QuestUtilInfo.OrderCategory orderCategory, QuestElement questElement, RoutineCampaignElement campaignElement, QuestAcceptInfo? questAcceptInfo, int? progress) =>
            new QuestListMenuItem(
                orderCategory: orderCategory,
                questElement: questElement,
                campaignElement: campaignElement,
                questAcceptInfo: questAcceptInfo,
                progress: progress,
                roomInfo: null,
                children: null);

        /// <summary>
        /// マップクエスト用のアイテムを作成します
        /// </summary>
        public static QuestListMenuItem CreateForMapQuest(QuestUtilInfo.OrderCategory orderCategory, QuestElement questElement, RoutineCampaignElement campaignElement, PvpRoomInfo? roomInfo) =>
            new QuestListMenuItem(
                orderCategory: orderCategory,
                questElement: questElement,
                campaignElement: campaignElement,
                questAcceptInfo: null,
                progress: null,
                roomInfo: roomInfo,
                children: null);

        /// <summary>
        /// 受注カテゴリ
        /// </summary>
        public QuestUtilInfo.OrderCategory OrderCategory
        {
            get { return _OrderCategory; }
            // Each setter is private and is only called from the constructor, so a row's values
            // never change after creation.
            private set { _OrderCategory = value; }
        }

        /// <summary>
        /// クエスト情報
        /// </summary>
        public QuestElement QuestElement
        {
            get { return _QuestElement; }
            private set { _QuestElement = value; }
        }

        /// <summary>
        /// キャンペーン情報
        /// </summary>
        public RoutineCampaignElement CampaignElement
        {
            get { return _CampaignElement; }
            private set { _CampaignElement = value; }
        }

        /// <summary>
        /// 受注情報
        /// </summary>
        public QuestAcceptInfo? QuestAcceptInfo
        {
            get { return _QuestAcceptInfo; }
            private set { _QuestAcceptInfo = value; }
        }

        /// <summary>
        /// 達成度
        /// </summary>
        public int? Progress
        {
            get { return _Progress; }
            private set { _Progress = value; }
        }

        /// <summary>
        /// 部屋情報
        /// </summary>
        public PvpRoomInfo? RoomInfo
        {
            get { return _RoomInfo; }
            private set { _RoomInfo = value; }
        }

        /// <summary>
        /// 子アイテム
        /// </summary>
        public List<QuestListMenuItem> Children
        {
            // The caller's list is stored as is, not copied. Later edits to it show through here,
            // but Title and HasCampaign keep the values computed at construction.
            get { return _Children; }
            private set { _Children = value; }
        }

        /// <summary>
        /// 表示用文字列
        /// </summary>
        public String Title
        {
            get { return _Title; }
            private set { _Title = value; }
        }

        /// <summary>
        /// キャンペーンが設定されているか
        /// </summary>
        public bool HasCampaign
        {
            // HasCampaign is computed once in the constructor and is never refreshed when children
            // change.
            get { return _HasCampaign; }
            private set { _HasCampaign = value; }
        }
    }
}
