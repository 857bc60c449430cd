/*
 * Builds and orders a strip of menu icons and keeps one panel-level notification mark in step with
 * them. Callers add or remove icons by kind, and each kind maps to a setting (sprite name, sort
 * rank, mark type) taken from a fixed table or from a fallback. Icons are reused from a pool of
 * deactivated instances before any new copy of the prefab is made. Each change only sets a dirty
 * flag, and the sort, sibling reorder and resizing of the strip and its tweens run later in
 * LateUpdate, so several changes in one frame cost one layout pass.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

namespace UGUI
{
	using uTools;
	/// <summary>
	/// メニューアイコンパネル.
	/// </summary>
	public class MenuIconPanel : MonoBehaviour
    {
        /// <summary>
        /// メニューイカメンの情報マーキングの種類
        /// </summary>
        public enum InformMarkType
        {
            /// <summary>
            /// Declaration order is a priority: None &lt; Normal &lt; LoginBonus, and OnAddIcon
            /// compares marks with "&lt;", so a login-bonus mark outranks a normal one.
            /// </summary>
            None,          // 無し.
            Normal,        // ノーマル通知
            LoginBonus     // ログインボーダス
        }

        /// <summary>
        /// アイコンの設定
        /// </summary>
        public struct IconSetting
        {
            /// <summary>
            /// A lower sortID places the icon further toward the front of the strip; textureName is
            /// the sprite name looked up in the atlas.
            /// </summary>
            public IconSetting(string name, byte sortID, InformMarkType informMarkType = InformMarkType.None)
            {
                this.textureName = name;
                this.sortID = sortID;
                this.informMarkType = informMarkType;
            }
            public string textureName { get; private set; }
            public byte sortID { get; private set; }
            public InformMarkType informMarkType { get; private set; }
        }

        /// <summary>
        /// アイコン設定辞書
        /// </summary>
        CompactDictionary<MenuIconDatas.IconKind, IconSetting> iconSettingDict = new CompactDictionary<MenuIconDatas.IconKind, IconSetting>() {
            { MenuIconDatas.IconKind.Achievement,                          new IconSetting("MenuIcon_Achievement", 10, InformMarkType.Normal) },
            { MenuIconDatas.IconKind.SkillDevelopment,                     new IconSetting("MenuIcon_DevelopingCharacter", 10, InformMarkType.Normal) },
            { MenuIconDatas.IconKind.Ranking,                              new IconSetting("MenuIcon_Ranking", 10, InformMarkType.Normal) },
            { MenuIconDatas.IconKind.ClearTimeAttackRanking,               new IconSetting("MenuIcon_TimeAttackRanking", 10, InformMarkType.Normal) },
            { MenuIconDatas.IconKind.VoodooCardGacha,                      new IconSetting("MenuIcon_VoodooCardGacha", 10, InformMarkType.Normal) },
            { MenuIconDatas.IconKind.Collection,                           new IconSetting("MenuIcon_Collection", 3) },
            { MenuIconDatas.IconKind.Missions,                             new IconSetting("MenuIcon_DailyMission", 2) },
            { MenuIconDatas.IconKind.MonthlyMissions,                      new IconSetting("MenuIcon_MonthlyMandate", 4) },
            { MenuIconDatas.IconKind.NekomataStore,                        new IconSetting("MenuIcon_NekomataStore", 10, InformMarkType.Normal) },
            { MenuIconDatas.IconKind.Loot,                                 new IconSetting("MenuIcon_Loot", 10, InformMarkType.Normal) },
            { MenuIconDatas.IconKind.ElunasHoroscopes_Background,          new IconSetting("MenuIcon_Horoscope", 0, InformMarkType.Normal) },
            { MenuIconDatas.IconKind.ElunasHoroscopes_CharacterCoatColors, new IconSetting("MenuIcon_Horoscope_CoatColor", 0, InformMarkType.None) },
            { MenuIconDatas.IconKind.LoginBonus_Time,                      new IconSetting("MenuIcon_LoginBonus", 14, InformMarkType.None) },
            { MenuIconDatas.IconKind.LoginBonus_Day,                       new IconSetting("MenuIcon_ConsecutiveLoginBonus", 15, InformMarkType.None) },
            { MenuIconDatas.IconKind.Shop_DivaSkill,                       new IconSetting("MenuIcon_ShopDivaSkill", 2, InformMarkType.None) },
            { MenuIconDatas.IconKind.ObjectUnlock,                         new IconSetting("MenuIcon_Destroyer", 3, InformMarkType.None) },
            { MenuIconDatas.IconKind.OnlineBonus,                          new IconSetting("MenuIcon_OnlineBonus", 20, InformMarkType.LoginBonus) },
            { MenuIconDatas.IconKind.ShugoUseMedal,                        new IconSetting("MenuIcon_MedalUseGame", 10, InformMarkType.Normal) },

            // レガシー
            { MenuIconDatas.IconKind.RoomStyleEdit,                        new IconSetting("MenuIcon_RoomStyleEdit", 2, InformMarkType.None) },

            // MenuIconDatas が足すアイコン
            { MenuIconDatas.IconKind.Achieve,                              new IconSetting("MenuIcon_Achievement", 10, InformMarkType.Normal) },
            { MenuIconDatas.IconKind.LoginBonus,                           new IconSetting("MenuIcon_LoginBonus", 14, InformMarkType.LoginBonus) },
            { MenuIconDatas.IconKind.MyRoomEdit,                           new IconSetting("MenuIcon_RoomStyleEdit", 2, InformMarkType.None) },
            { MenuIconDatas.IconKind.GuildRoomEdit,                        new IconSetting("MenuIcon_RoomStyleEdit", 2, InformMarkType.None) },
        };

        /// <summary>
        /// A kind without its own entry shows the icon named after it, in the middle of the order,
        /// with the normal mark.
        /// </summary>
        IconSetting GetIconSetting(MenuIconDatas.IconKind kind)
        {
            IconSetting setting;
            // For example, a kind missing from the table falls back to a sprite named "MenuIcon_"
            // plus the enum name, with sortID 10.
            return iconSettingDict.TryGetValue(kind, out setting) ? setting : new IconSetting("MenuIcon_" + kind, 10, InformMarkType.Normal);
        }

        /// <summary>
        /// アイコンのドロワーボタンを取得
        /// </summary>
        /// <returns></returns>
        [SerializeField] private MenuIconDrawerControl _iconDrawer;
        public MenuIconDrawerControl iconDrawer { get { return _iconDrawer; } }

        /// <summary>
        /// メニューアイコンのプレハブ
        /// </summary>
        /// <returns></returns>
        [SerializeField] private MenuIcon _menuIconPrefab;
        private MenuIcon menuIconPrefab { get { return _menuIconPrefab; } }

        /// <summary>
        /// 通常通知のゲームオブジェクト
        /// </summary>
        [SerializeField] private GameObject _normalNotify;
        private GameObject normalNotify { get { return _normalNotify; } }

        /// <summary>
        /// ログインボーナスの通知
        /// </summary>
        [SerializeField] private GameObject _loginBonusNotify;
        private GameObject loginBonusNotify { get { return _loginBonusNotify; } }

        /// <summary>
        /// リストの親要素のゲームオブジェクト
        /// </summary>
        [SerializeField] private GameObject _listRoot;
        private GameObject listRoot { get { return _listRoot; } }

        /// <summary>
        /// Deactivated icons kept for reuse; CreateIcon takes from the end of this list before it
        /// instantiates anything.
        /// </summary>
        private List<MenuIcon> poolList { get; set; }

        /// <summary>
        /// Counts up with each add and is never reset, so among icons with equal sortID the one
        /// added earlier sorts first.
        /// </summary>
        private int createId { get; set; }

        [SerializeField] private TweenPosition _tween;
        private TweenPosition tween { get { return _tween; } }

        [SerializeField] private TweenRect _tweenRect;
        private TweenRect tweenRect { get { return _tweenRect; } }

        public List<MenuIcon> iconList { get; set; }

        /// <summary>
        /// Two GameObjects stand in for a single value: the getter checks the normal marker first,
        /// and the setter activates at most one of them.
        /// </summary>
        private InformMarkType notifyMarkType
        {
            get
            {
                return normalNotify.activeSelf ? InformMarkType.Normal :
                    loginBonusNotify.activeSelf ? InformMarkType.LoginBonus : InformMarkType.None;
            }
            set
            {
                normalNotify.SetActive(value == InformMarkType.Normal);
                loginBonusNotify.SetActive(value == InformMarkType.LoginBonus);
            }
        }

        /// <summary>
        /// Set by every add or delete, and cleared only after SortIcon has finished a layout pass.
        /// </summary>
        private bool isDirty { get; set; }
        private float iconWidth { get; set; }

        /// <summary>
        /// This is the layout group on the panel itself, not the one on listRoot that iconWidth
        /// reads its spacing from.
        /// </summary>
        private HorizontalOrVerticalLayoutGroup layoutGroupCache { get; set; }

        // Use this for initialization
        void Awake()
        {
            iconList = new List<MenuIcon>();
            poolList = new List<MenuIcon>();
            notifyMarkType = InformMarkType.None;
            // The true flag lets the search reach the image even though the marker was just
            // deactivated on the line before.
            AtlasResources.inst.SetMainSpriteAtlas(loginBonusNotify.GetComponentInChildren<AtlasImage>(true), "MenuIcon_LoginBonus");
            // One slot is the prefab width plus the list spacing; for example, 80 + 10 gives 90
            // per icon.
            this.iconWidth = menuIconPrefab.RectTransform().sizeDelta.x + listRoot.GetComponent<HorizontalOrVerticalLayoutGroup>().spacing;
            this.layoutGroupCache = GetComponent<HorizontalOrVerticalLayoutGroup>();
        }

        void LateUpdate()
        {
            // The sort is deferred to here so that all adds and deletes in a frame are settled
            // before the layout is rebuilt.
            SortIcon();
        }

        public void OnAddIcon(MenuIconDatas.IconKind type)
        {
            // Each kind appears at most once, so a duplicate add does nothing.
            if (iconList.Exists(icon => icon.type == type))
                return;

            MenuIcon icon = CreateIcon();

            IconSetting iconSetting = GetIconSetting(type);
            // The pre-increment gives the first icon ever created id 1.
            icon.SetData(type, iconSetting, ++createId);
            icon.gameObject.SetActive(true);
            iconList.Add(icon);

            // The panel mark can only rise here; lowering it is left to the delete and click
            // paths.
            if (notifyMarkType < iconSetting.informMarkType)
            {
                notifyMarkType = iconSetting.informMarkType;
            }

            isDirty = true;
        }

        public void OnDeleteIcon(MenuIconDatas.IconKind type)
        {
            MenuIcon icon = iconList.Find(ico => ico.type == type);
            // Find returns null when no icon of this kind is shown, which makes the delete a
            // no-op.
            if (!icon)
                return;

            iconList.Remove(icon);
            icon.gameObject.SetActive(false);
            poolList.Add(icon);

            // The panel mark is recomputed only when the removed icon could have raised it. The
            // result is Normal or None, depending on whether any remaining icon still has its
            // mark.
            if (icon.notifyMarkEnable || icon.type == MenuIconDatas.IconKind.LoginBonus)
            {
                notifyMarkType = iconList.TrueForAll(ico => !ico.notifyMarkEnable) ? InformMarkType.None : InformMarkType.Normal;
            }

            isDirty = true;
        }

        public void OnDeleteAll()
        {
            // Every shown icon is hidden and moved to the pool, so later adds reuse them.
            for (int iPos = 0; iPos < iconList.Count; ++iPos)
            {
                iconList[iPos].gameObject.SetActive(false);
            }
            poolList.AddRange(iconList);
            iconList.Clear();
            notifyMarkType = InformMarkType.None;

            isDirty = true;
        }

        private void SortIcon()
        {
            if (!isDirty)
                return;

            // When the panel's layout group is inactive, isDirty stays set and the sort is retried
            // on the next frame.
            if (!layoutGroupCache.IsActive())
                return;

            iconList.Sort((iconA, iconB) =>
            {
                // The byte ranks are widened to int before subtracting. For example, ranks 2 and
                // 10 give -8, so the rank-2 icon comes first; equal ranks fall back to creation
                // order.
                int comp = GetIconSetting(iconA.type).sortID - GetIconSetting(iconB.type).sortID;
                if (comp == 0)
                    comp = iconA.createId - iconB.createId;
                return comp;
            });

            for (int iPos = 0; iPos < iconList.Count; ++iPos)
            {
                // The sibling order drives the child order that the layout group arranges.
                iconList[iPos].transform.SetSiblingIndex(iPos);
            }

            // For example, 3 icons at 90 each give 270. The position tween starts 270 to the left,
            // and the rect tween grows to 270.
            float movePos = iconWidth * iconList.Count;

            tween.from.x = -movePos;

            RectTransform listRootRt = (RectTransform)listRoot.transform.parent;
            listRootRt.SetSizeDeltaX(movePos);
            // The rect is refreshed at once so that anything reading it in this frame sees the new
            // width.
            listRootRt.ForceUpdateRectTransforms(); // 参照した値を最新化しようとしているよ

            tweenRect.to.x = movePos;

            // Applies the new order immediately rather than waiting for the layout system's next
            // rebuild.
            layoutGroupCache.SetLayoutHorizontal();
            isDirty = false;
        }

        private MenuIcon CreateIcon()
        {
            MenuIcon icon = null;

            if (poolList.Count > 0)
            {
                // Takes the most recently pooled icon from the end of the list, which avoids
                // shifting the other elements.
                int index = poolList.Count - 1;
                icon = poolList[index];
                poolList.RemoveAt(index);
            }
            else
            {
                icon = Instantiate<MenuIcon>(menuIconPrefab, menuIconPrefab.transform.parent);
                // The click listener is added only when the icon is created; pooled icons keep it,
                // so reuse does not add a second handler.
                icon.onClick.AddListener(OnClickIcon);
            }

            icon.gameObject.SetActive(true);
            return icon;
        }

        /// <summary>
        /// アイコンボタンを押下した際の動作
        /// </summary>
        /// <param name="icon"></param>
        private void OnClickIcon(MenuIcon icon)
        {
            // Clicks do nothing while the player is dead, so the mark stays unchanged.
            if (PlayerController.inst.IsDead)
                return;

            global::MenuIconExec.IconClickAction(icon.type);

            // 通知の除名
            icon.notifyMarkEnable = false;

            // Only a Normal panel mark is cleared here, and only once no icon is still marked; a
            // LoginBonus mark stays.
            if (notifyMarkType == InformMarkType.Normal && iconList.TrueForAll(ico => !ico.notifyMarkEnable))
            {
                notifyMarkType = InformMarkType.None;
            }

            return;
        }

        /// <summary>
        /// 任意でアイコンに表示する画像を変更
        /// </summary>
        /// <param name="targetIcon"></param>
        /// <param name="newImageIcon"></param>
        public void OnIconImageSwitch(MenuIconDatas.IconKind targetIcon, MenuIconDatas.IconKind newImageIcon)
        {
            for (int iPos = 0; iPos < iconList.Count; ++iPos)
            {
                // Every icon of the target kind is changed, but its type stays the same, so its
                // sort rank and click action are unaffected.
                if (iconList[iPos].type != targetIcon)
                {
                    continue;
                }
                else
                {
                    iconList[iPos].SetImage(GetIconSetting(newImageIcon));
                }
            }
        }

        /// <summary>
        /// The parameter hides the iconList property; duplicates in it are skipped by OnAddIcon.
        /// </summary>
        public void SetIconList(List<MenuIconDatas.IconKind> iconList)
        {
            for (int i = 0; i < iconList.Count; ++i)
            {
                OnAddIcon(iconList[i]);
            }
        }
	}
}
