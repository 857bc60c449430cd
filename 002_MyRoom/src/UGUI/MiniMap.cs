/*
 * Draws a map texture with icons for the player, camera, other players, mobs, NPCs, portals and
 * radar-reported players over it, and tweens it between a small view and a large one. Each OnAdd
 * method wraps a scene controller in an ITarget and takes an image from a pool. LateUpdate then
 * moves the player, camera and map every frame and refreshes the icon lists on timers, reading
 * each target's enable, visible, position and kind. Icon positions are world x and z times
 * scaleRatio, which switches between the closed scale set by SetScale and the open scale that
 * UpdateMapScale takes from the texture. The open scale stays 0 until OnUpdateMap loads a texture,
 * and that call also starts the radar cycle: each reply rebuilds the radar icons and schedules the
 * next request.
 */
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    using uTools;
    /// <summary>
    /// Builds on DrawerControl's open and close hooks. Closed, it is a small map that follows the
    /// player; open, it is scaled so the texture's larger side spans 675 units.
    /// </summary>
    public class MiniMap : DrawerControl
    {
        /// <summary>
        /// Seconds between icon position refreshes while closed; while open the refresh runs every
        /// frame.
        /// </summary>
        private const float IconUpdateInterval = 0.2f;
        /// <summary>
        /// Seconds between re-evaluations of OPC and mob icon kinds, which can change with team,
        /// party or field state.
        /// </summary>
        private const float IconTypeUpdateInterval = 1f;
        /// <summary>
        /// Seconds from one radar reply to the next radar request.
        /// </summary>
        private const float RaderUpdateInterval = 10f;
        /// <summary>
        /// Cap on OPC plus radar icons. Radar entries only fill what the OPC icons leave: 30 OPC
        /// icons leave room for 10.
        /// </summary>
        private const int IconCreateLimit_OPC = 40;

        /// <summary>
        /// Declaration order is draw order. GetLayer sorts layer objects by this value and sets
        /// sibling indices to match, so PLAYER, declared last, is drawn above every other layer.
        /// </summary>
        public enum LayerKind
        {
            PORTAL,
            FIELD_OBJECT,
            NPC,
            SUMMON,
            MOB,
            MOB_BOSS,
            OPC,
            PARTY_OPC,
            PLAYER
        }

        public enum IconSizeKind
        {
            NORMAL,
            BOSS_SECOND,
            BIG,
            CORE
        }

        /// <summary>
        /// Multiplier for the closed map scale. SetScale turns NORMAL into 2 × 1.35 = 2.7 and
        /// SCALE_UP into 4 × 1.35 = 5.4.
        /// </summary>
        public enum SCALE_RAITO
        {
            NORMAL = 2,
            SCALE_UP = 4
        }

        /// <summary>
        /// Selects sprite, layer, tint and size through iconSettingDict. NONE marks an icon with no
        /// setting applied. ME has no entry, since the player uses playerIcon instead.
        /// </summary>
        public enum IconKind
        {
            NONE,
            ME,
            OPC,
            FRIEND,
            GUILD_MEMBER,
            PARTY,
            PvBLUE,
            PvRED,
            NPC,
            PORTAL,
            MOB,
            MOB_SECOND,
            MOB_BOSS,
            MOB_BOSS_SECOND,
            MOB_R,
            SUMMON,
            CORE,
            WVW_FLAG_RED,
            WVW_FLAG_GREEN,
            WVW_FLAG_BLUE,
            WVW_BOSS,
            WVW_BOSS_RED,
            WVW_BOSS_GREEN,
            WVW_BOSS_BLUE,
            FIELD_OBJECT
        }

        /// <summary>
        /// Pairs a pooled image with the target it follows. kind records the last setting applied,
        /// so SetIconSetting can skip an unchanged kind.
        /// </summary>
        private class Icon
        {
            /// <summary>
            /// Kept private so an Icon can't be built without an image.
            /// </summary>
            private Icon()
            {
            }

            public Icon(AtlasImage image)
            {
                this.kind = IconKind.NONE;
                this.target = null;

                this.image = image;
            }

            public AtlasImage image { get; private set; }
            public IconKind kind { get; set; }
            public ITarget target { get; set; }
        }

        /// <summary>
        /// Fixed look of one IconKind: sprite name, layer, size class and tint.
        /// </summary>
        private class IconSetting
        {
            public readonly string iconName;
            public readonly LayerKind layer;
            public readonly IconSizeKind size;
            public readonly Color iconColor;

            private IconSetting()
            {
            }

            public IconSetting(string iconName, LayerKind layer, IconSizeKind size, Color iconColor)
            {
                this.iconName = iconName;
                this.layer = layer;
                this.size = size;
                this.iconColor = iconColor;
            }
        }

        /// <summary>
        /// Anything shown as an icon. enable false removes the icon at the next refresh, visible
        /// false only hides it, and id matches radar entries against live OPC icons.
        /// </summary>
        public interface ITarget
        {
            int id { get; }
            Vector3 position { get; }
            Vector3 offset { get; }
            bool visible { get; }
            bool enable { get; }
            IconKind kind { get; }
        }

        public class TargetOPC : ITarget
        {
            private FieldPlayerController controller;

            private TargetOPC()
            {
            }

            public TargetOPC(FieldPlayerController controller)
            {
                this.controller = controller;
            }


            /// <summary>
            /// Unity's bool conversion makes a destroyed controller count as disabled, and a dead
            /// one is disabled too.
            /// </summary>
            public bool enable { get { return controller && !controller.IsDead; } }
            public int id { get { return (int)controller.seatId; } }
            public Vector3 position { get { return controller.transform.position; } }
            public Vector3 offset { get { return Vector3.zero; } }
            /// <summary>
            /// Hidden or blacklisted players keep their icon, but it is deactivated.
            /// </summary>
            public bool visible { get { return !controller.isHiding && !controller.IsBlackList; } }
            /// <summary>
            /// Computed on every read, so OPC icons follow changes in team, party, guild or friend
            /// state at the type-check interval.
            /// </summary>
            public IconKind kind { get { return GetIconKindOPC(controller.fieldPlayer.SeatId, controller.fieldPlayer.teamType, controller); } }
        }

        public class TargetMOB : ITarget
        {
            private FieldPlayerController controller;

            private TargetMOB()
            {
            }

            public TargetMOB(FieldPlayerController controller)
            {
                this.controller = controller;
            }

            public bool enable { get { return controller && !controller.IsDead; } }
            public int id { get { return (int)controller.seatId; } }
            public Vector3 position { get { return controller.transform.position; } }
            public Vector3 offset { get { return Vector3.zero; } }
            /// <summary>
            /// Mobs are never hidden; only death or destruction removes their icon.
            /// </summary>
            public bool visible { get { return true; } }
            public IconKind kind { get { return GetIconKindMOB(controller); } }
        }

        public class TargetNPC : ITarget
        {
            private NPCController controller;
            /// <summary>
            /// Always zero here. UpdateIcon adds it to the position only while the map is open.
            /// </summary>
            private Vector3 offsetCache;

            private TargetNPC()
            {
            }

            /// <summary>
            /// The NPC table carries no icon adjustment, so the icon sits on the NPC.
            /// </summary>
            public TargetNPC(NPCController controller)
            {
                this.controller = controller;
                offsetCache = Vector3.zero;
            }

            public bool enable { get { return controller; } }
            public int id { get { return controller.NpcElement.npcNo; } }
            public Vector3 position { get { return controller.transform.position; } }
            public Vector3 offset { get { return offsetCache; } }
            /// <summary>
            /// Only NPCs flagged for forced display appear on the map.
            /// </summary>
            public bool visible { get { return controller.IsForceDisp; } }
            public IconKind kind { get { return IconKind.NPC; } }
        }

        public class TargetPortal : ITarget
        {
            private PortalController controller;

            private TargetPortal()
            {
            }

            public TargetPortal(PortalController controller)
            {
                this.controller = controller;
            }

            public bool enable { get { return controller; } }
            public int id { get { return controller.portal_id; } }
            public Vector3 position { get { return controller.transform.position; } }
            public Vector3 offset { get { return Vector3.zero; } }
            /// <summary>
            /// A portal shows only when it is enabled for the minimap and unlocked.
            /// </summary>
            public bool visible { get { return controller.IsMinimapEnable && controller.UnlockPortal; } }
            public IconKind kind { get { return IconKind.PORTAL; } }
        }

        public class TargetFieldObject : ITarget
        {
            private FieldObjectController controller;

            private TargetFieldObject()
            {
            }

            public TargetFieldObject(FieldObjectController controller)
            {
                this.controller = controller;
            }

            public bool enable { get { return controller; } }
            /// <summary>
            /// The Unity instance id serves as the key for field objects.
            /// </summary>
            public int id { get { return controller.GetInstanceID(); } }
            public Vector3 position { get { return controller.transform.position; } }
            public Vector3 offset { get { return Vector3.zero; } }
            public bool visible { get { return true; } }
            public IconKind kind { get { return IconKind.FIELD_OBJECT; } }
        }

        public class TargetRaderOPC : ITarget
        {
            /// <summary>
            /// A snapshot from one radar reply. Its position stays fixed until the next reply
            /// replaces the icon.
            /// </summary>
            private MapRadarResponsePacket.MapRadarElement controller;

            private TargetRaderOPC()
            {
            }

            public TargetRaderOPC(MapRadarResponsePacket.MapRadarElement controller)
            {
                this.controller = controller;
            }

            /// <summary>
            /// Never disabled. Radar icons leave only when OnUpdateRader clears them all, or when
            /// OnAddOPC removes one for a seat that gained a live controller.
            /// </summary>
            public bool enable { get { return true; } }
            public int id { get { return (int)controller.seatNo; } }
            public Vector3 position { get { return controller.pos; } }
            public Vector3 offset { get { return Vector3.zero; } }
            public bool visible { get { return true; } }
            /// <summary>
            /// No controller is passed, so GetIconKindOPC falls back to its seat-based party check
            /// for these.
            /// </summary>
            public IconKind kind { get { return GetIconKindOPC(controller.seatNo, controller.teamType, null); } }
        }

        /// <summary>
        /// The three drawer tweens. UpdateMapTween and SetScale rebuild their from and to values,
        /// and while any of them runs, map tracking and icon refreshes pause.
        /// </summary>
        [SerializeField] private TweenScale _mapScaleTween;
        [SerializeField] private TweenPosition _mapPostionTween;
        [SerializeField] private TweenPosition _mapOffsetTween;
        /// <summary>
        /// Icon pixel sizes per IconSizeKind, picked in GetSize.
        /// </summary>
        [SerializeField] private Vector2 _normalIconSize = new Vector2(16, 16);
        [SerializeField] private Vector2 _bossSecondSize = new Vector2(22, 22);
        [SerializeField] private Vector2 _bigIconSize = new Vector2(40, 40);
        [SerializeField] private Vector2 _coreMobIconSize = new Vector2(27, 27);
        /// <summary>
        /// Moved opposite the player while closed, and tweened to the pivot offset when opening.
        /// </summary>
        [SerializeField] private RectTransform _mapOffsetRoot;
        [SerializeField] private RawImage _mapImage;
        [SerializeField] private RectTransform _iconLayerRoot;
        /// <summary>
        /// Parent for pooled icons between uses.
        /// </summary>
        [SerializeField] private RectTransform _iconPoolRoot;
        [SerializeField] private AtlasImage _iconPrefab;
        [SerializeField] private AtlasImage _playerIcon;
        [SerializeField] private AtlasImage _cameraIcon;
        [SerializeField] private RectTransform _closeRoot;
        [SerializeField] private RectTransform _openRoot;
        [SerializeField] private GameObject _plusIcon;
        [SerializeField] private GameObject _minusIcon;

        /// <summary>
        /// Released icons wait here and are reused before any new prefab instance is made.
        /// </summary>
        private Stack<Icon> _iconPoolStack = new Stack<Icon>();
        /// <summary>
        /// Layer roots kept sorted by LayerKind, so each list index equals the layer's sibling
        /// index.
        /// </summary>
        private List<KeyValuePair<LayerKind, RectTransform>> _layerList = new List<KeyValuePair<LayerKind, RectTransform>>();
        private float mapAlpha { get; set; }
        /// <summary>
        /// World-to-map factor for icon positions. It is negative: baseMapScale when closed,
        /// bigMapScale when open.
        /// </summary>
        private float scaleRatio { get; set; }
        /// <summary>
        /// -675 divided by the larger texture side, set by UpdateMapScale; it is 0 until a texture
        /// loads.
        /// </summary>
        private float bigMapScale { get; set; }
        /// <summary>
        /// Closed scale, kept negative; the scale tween uses its negation.
        /// </summary>
        private float baseMapScale { get; set; }
        /// <summary>
        /// World position of the map object's Base_point child, used to place the texture pivot.
        /// </summary>
        private Vector3 basePoint { get; set; }
        private Vector3 cameraRotate { get; set; }
        private Vector3 antiCameraRotate { get; set; }
        private float nextIconUpdateTime { get; set; }
        private float nextIconTypeUpdateTime { get; set; }
        /// <summary>
        /// Time of the next radar request. It is null while a request awaits its reply, so the
        /// request isn't sent twice.
        /// </summary>
        private float? nextRaderUpdateTime { get; set; }
        /// <summary>
        /// One list per target source. UpdateList refreshes each list and returns removed icons to
        /// the pool.
        /// </summary>
        private List<Icon> opcIconList = new List<Icon>();
        private List<Icon> mobIconList = new List<Icon>();
        private List<Icon> npcIconList = new List<Icon>();
        private List<Icon> portalIconList = new List<Icon>();
        private List<Icon> fieldObjectIconList = new List<Icon>();
        private List<Icon> raderIconList = new List<Icon>();
        private bool _enableLargeMap;

        public bool enableLargeMap
        {
            get
            {
                return _enableLargeMap;
            }
            // Either value first closes the map at once. The plus icon and the drawer button are
            // then enabled only when large maps are allowed.
            set
            {
                _enableLargeMap = value;
                CloseImmediate();
                plusIcon.SetActive(value);
                button.enabled = value;
            }
        }

        /// <summary>
        /// Built once in the constructor. Every kind a target can report needs an entry here.
        /// </summary>
        private readonly CompactDictionary<MiniMap.IconKind, MiniMap.IconSetting> iconSettingDict;

        private TweenScale mapScaleTween { get { return _mapScaleTween; } }
        private TweenPosition mapPostionTween { get { return _mapPostionTween; } }
        private TweenPosition mapOffsetTween { get { return _mapOffsetTween; } }
        private Vector2 normalIconSize { get { return _normalIconSize; } }
        private Vector2 bossSecondSize { get { return _bossSecondSize; } }
        private Vector2 bigIconSize { get { return _bigIconSize; } }
        private Vector2 coreMobIconSize { get { return _coreMobIconSize; } }
        private RectTransform mapOffsetRoot { get { return _mapOffsetRoot; } }
        private RawImage mapImage { get { return _mapImage; } }
        private RectTransform iconLayerRoot { get { return _iconLayerRoot; } }
        private RectTransform iconPoolRoot { get { return _iconPoolRoot; } }
        private AtlasImage iconPrefab { get { return _iconPrefab; } }
        private AtlasImage playerIcon { get { return _playerIcon; } }
        private AtlasImage cameraIcon { get { return _cameraIcon; } }
        private RectTransform closeRoot { get { return _closeRoot; } }
        private RectTransform openRoot { get { return _openRoot; } }
        private GameObject plusIcon { get { return _plusIcon; } }
        private GameObject minusIcon { get { return _minusIcon; } }
        private Stack<Icon> iconPoolStack { get { return _iconPoolStack; } }
        private List<KeyValuePair<LayerKind, RectTransform>> layerList { get { return _layerList; } }

        /// <summary>
        /// Fills the icon settings. Several kinds share a sprite and differ only in tint or layer,
        /// such as OPC and PARTY, or MOB and MOB_SECOND.
        /// </summary>
        public MiniMap()
        {
            var dictTmp = new CompactDictionary<IconKind, IconSetting>();
            dictTmp.Add(IconKind.OPC, new IconSetting("Compass_icon_Light_P", LayerKind.OPC, IconSizeKind.NORMAL, Color.white));
            dictTmp.Add(IconKind.FRIEND, new IconSetting("Compass_icon_Party", LayerKind.PARTY_OPC, IconSizeKind.NORMAL, new Color(1f, 0.46f, 0.9f)));
            dictTmp.Add(IconKind.GUILD_MEMBER, new IconSetting("Compass_icon_Guild", LayerKind.PARTY_OPC, IconSizeKind.NORMAL, new Color(0.3f, 0.6f, 1f)));
            dictTmp.Add(IconKind.PARTY, new IconSetting("Compass_icon_Light_P", LayerKind.PARTY_OPC, IconSizeKind.NORMAL, Color.white));
            dictTmp.Add(IconKind.PvBLUE, new IconSetting("Compass_icon_Enemy", LayerKind.OPC, IconSizeKind.NORMAL, Color.blue));
            dictTmp.Add(IconKind.PvRED, new IconSetting("Compass_icon_Party", LayerKind.OPC, IconSizeKind.NORMAL, Color.red));
            dictTmp.Add(IconKind.NPC, new IconSetting("Com_icon_Light_N", LayerKind.NPC, IconSizeKind.NORMAL, Color.white));
            dictTmp.Add(IconKind.PORTAL, new IconSetting("Compass_icon_Target_01", LayerKind.PORTAL, IconSizeKind.BIG, Color.white));
            dictTmp.Add(IconKind.MOB, new IconSetting("Compass_icon_N", LayerKind.MOB, IconSizeKind.NORMAL, Color.white));
            dictTmp.Add(IconKind.MOB_SECOND, new IconSetting("Compass_icon_N", LayerKind.MOB, IconSizeKind.NORMAL, new Color(1f, 0.75f, 0.75f)));

            dictTmp.Add(IconKind.MOB_BOSS, new IconSetting("Compass_icon_Mid", LayerKind.MOB_BOSS, IconSizeKind.BIG, Color.white));
            dictTmp.Add(IconKind.MOB_BOSS_SECOND, new IconSetting("Compass_icon_B", LayerKind.MOB_BOSS, IconSizeKind.BOSS_SECOND, Color.white));
            dictTmp.Add(IconKind.MOB_R, new IconSetting("Com_icon_R", LayerKind.MOB, IconSizeKind.CORE, Color.white));
            dictTmp.Add(IconKind.SUMMON, new IconSetting("Com_icon_Light_N", LayerKind.SUMMON, IconSizeKind.NORMAL, Color.white));
            dictTmp.Add(IconKind.CORE, new IconSetting("Compass_icon_C", LayerKind.MOB, IconSizeKind.CORE, Color.white));

            dictTmp.Add(IconKind.WVW_FLAG_RED, new IconSetting("Compass_Flag_01", LayerKind.MOB_BOSS, IconSizeKind.BIG, Color.white));
            dictTmp.Add(IconKind.WVW_FLAG_GREEN, new IconSetting("Compass_Flag_02", LayerKind.MOB_BOSS, IconSizeKind.BIG, Color.white));
            dictTmp.Add(IconKind.WVW_FLAG_BLUE, new IconSetting("Compass_Flag_03", LayerKind.MOB_BOSS, IconSizeKind.BIG, Color.white));
            dictTmp.Add(IconKind.WVW_BOSS, new IconSetting("Compass_Mid_Red", LayerKind.MOB_BOSS, IconSizeKind.BIG, Color.white));
            dictTmp.Add(IconKind.WVW_BOSS_RED, new IconSetting("Compass_Mid_Red_Red", LayerKind.MOB_BOSS, IconSizeKind.BIG, Color.white));
            dictTmp.Add(IconKind.WVW_BOSS_GREEN, new IconSetting("Compass_Mid_Red_Green", LayerKind.MOB_BOSS, IconSizeKind.BIG, Color.white));
            dictTmp.Add(IconKind.WVW_BOSS_BLUE, new IconSetting("Compass_Mid_Red_Blue", LayerKind.MOB_BOSS, IconSizeKind.BIG, Color.white));
            dictTmp.Add(IconKind.FIELD_OBJECT, new IconSetting("Compass_icon_N", LayerKind.FIELD_OBJECT, IconSizeKind.BIG, Color.white));
            iconSettingDict = dictTmp;
        }

        /// <summary>
        /// True while any drawer tween runs. The tweens then own the positions, so map tracking and
        /// icon refreshes wait.
        /// </summary>
        private bool animationing
        {
            get { return mapPostionTween.enabled || mapOffsetTween.enabled || mapScaleTween.enabled; }
        }

        /// <summary>
        /// Applies the default scale and alpha before base.Awake. Setting the radar time to 0 makes
        /// the first LateUpdate send a radar request.
        /// </summary>
        protected override void Awake()
        {
            SetScale(MainUISetting.MiniMapScale.Normal);
            SetAlpha(MainUISetting.MiniMapAlpha.High);

            AtlasResources.inst.SetMainSpriteAtlas(cameraIcon, "minimapUI@Compass_icon_Camera");
            playerIcon.rectTransform.SetParent(GetLayer(LayerKind.PLAYER), false);
            AtlasResources.inst.SetMainSpriteAtlas(playerIcon, "minimapUI@Compass_icon_Me");
            playerIcon.rectTransform.SetParent(GetLayer(LayerKind.PLAYER), false);

            base.Awake();
            nextRaderUpdateTime = 0f;
        }

        /// <summary>
        /// Player, camera and map follow every frame. Icon lists refresh every frame when open, or
        /// every 0.2 s when closed, and all refreshes wait out any tween.
        /// </summary>
        void LateUpdate()
        {
            UpdatePlayer();
            UpdateCamera();
            UpdateMap();
            if (!animationing)
            {
                if (isOpen || Time.unscaledTime > nextIconUpdateTime)
                {
                    // Only OPC and mob kinds are re-evaluated. The other lists keep the kind set
                    // at creation, which also preserves an NPC's overridden sprite.
                    bool ict = Time.unscaledTime > nextIconTypeUpdateTime;
                    UpdateList(opcIconList, ict);
                    UpdateList(raderIconList, false);
                    UpdateList(mobIconList, ict);
                    UpdateList(npcIconList, false);
                    UpdateList(portalIconList, false);
                    UpdateList(fieldObjectIconList, false);
                    // A refresh at 12.0 s sets the next to 12.2 s; a type check at the same moment
                    // sets the next one to 13.0 s.
                    nextIconUpdateTime = Time.unscaledTime + IconUpdateInterval;
                    if (ict)
                    {
                        nextIconTypeUpdateTime = Time.unscaledTime + IconTypeUpdateInterval;
                    }
                }
            }
            if (nextRaderUpdateTime.HasValue && Time.unscaledTime > nextRaderUpdateTime.Value)
            {
                // Cleared before sending so later frames don't resend. OnUpdateRader sets the next
                // time when the reply arrives.
                nextRaderUpdateTime = null;
                CommonApi.GetMapRadarStart(OnUpdateRader, 60, 0);
            }
        }

        void OnEnable()
        {
            // An open or half-tweened map is snapped shut when the object is enabled again.
            if (isOpen || animationing)
            {
                CloseImmediate();
            }
        }

        /// <summary>
        /// A live player replaces any radar icon for the same seat, so that seat isn't drawn twice.
        /// </summary>
        public void OnAddOPC(FieldPlayerController controller)
        {
            Icon icon = CreateIcon();
            icon.target = new TargetOPC(controller);
            // The kind is computed now and rechecked about once a second by LateUpdate.
            SetIconSetting(icon, icon.target.kind);
            opcIconList.Add(icon);
            raderIconList.RemoveAll(raderIcon => {
                if (raderIcon.target.id == (int)controller.seatId)
                {
                    DestroyIcon(raderIcon);
                    return true;
                }
                return false;
            });
        }

        public void OnAddMob(FieldPlayerController controller)
        {
            Icon icon = CreateIcon();
            icon.target = new TargetMOB(controller);
            SetIconSetting(icon, icon.target.kind);
            mobIconList.Add(icon);
        }

        public void OnAddPortal(PortalController controller)
        {
            Icon icon = CreateIcon();
            icon.target = new TargetPortal(controller);
            SetIconSetting(icon, icon.target.kind);
            portalIconList.Add(icon);
        }

        public void OnAddNPC(NPCController controller)
        {
            Icon icon = CreateIcon();
            icon.target = new TargetNPC(controller);
            // An NPC-specific sprite is drawn at BIG size; otherwise the NPC default setting
            // applies.
            if (!string.IsNullOrEmpty(controller.NpcElement.iconName))
            {
                SetIconSetting(icon, icon.target.kind, controller.NpcElement.iconName, IconSizeKind.BIG);
            }
            else
            {
                SetIconSetting(icon, icon.target.kind);
            }
            npcIconList.Add(icon);
        }

        /// <summary>
        /// The field-object table carries no icon name, so field objects get no icon.
        /// </summary>
        public void OnAddFieldObject(FieldObjectController controller)
        {
        }

        /// <summary>
        /// Rebuilds the radar icons from a reply. Every old radar icon goes back to the pool, then
        /// elements up to the OPC limit's leftover room become new icons.
        /// </summary>
        public void OnUpdateRader(MapRadarResponsePacket.MapRadarElement[] raderElements)
        {
            // Unity's overloaded equality makes a destroyed MiniMap compare equal to null, which
            // catches a reply that arrives after destruction.
            if (this == null)
            {
                return;
            }

            // Scheduled even when the reply yields no icons, so requests repeat 10 s after each
            // reply.
            nextRaderUpdateTime = Time.unscaledTime + RaderUpdateInterval;
            raderIconList.RemoveAll(icon =>
            {
                DestroyIcon(icon);
                return true;
            });

            bool isBlackListRegistDispSettingField = BlackListManager.isBlackListRegistDispSettingField;
            // Limits the elements examined, not the icons made, so filtered elements still use up
            // slots. With 35 OPC icons and 20 elements only the first 5 are checked. With 40 or
            // more OPC icons the count is zero or negative and the loop doesn't run.
            int count = Mathf.Min(raderElements.Length, IconCreateLimit_OPC - opcIconList.Count);
            for (int index = 0; index < count; index++)
            {
                var element = raderElements[index];
                // On WvW servers only teamless entries are dropped. Elsewhere, monsters, the local
                // player and seats from startMobSeatNo upward are dropped as well.
                if (GameConstants.IsWvWServer(global::ServerInfo.currentServerInfo.serverGroupNo))
                {
                    if (element.teamType == GameConstants.TeamType.NONE)
                    {
                        continue;
                    }
                }
                else
                {
                    if (element.teamType == GameConstants.TeamType.NONE || element.teamType == GameConstants.TeamType.MONSTER)
                    {
                        continue;
                    }

                    if ((int)element.seatNo == (int)PlayerController.inst.seatId)
                    {
                        continue;
                    }

                    int? startMobSeatNo = NetManager.inst.startMobSeatNo;
                    if (startMobSeatNo.HasValue && (int)element.seatNo >= startMobSeatNo.Value)
                    {
                        continue;
                    }
                }

                // Seats already drawn from a live controller are skipped; a dead player's OPC icon
                // doesn't count.
                if (opcIconList.Exists(opcIcon => { return opcIcon.target.enable && opcIcon.target.id == (int)element.seatNo; }))
                {
                    continue;
                }

                // Blacklisted seats are left out only when the blacklist display setting applies
                // to fields.
                if (isBlackListRegistDispSettingField && BlackListManager.BlackListSeatNos.Contains(element.seatNo))
                {
                    continue;
                }

                Icon icon = CreateIcon();
                icon.target = new TargetRaderOPC(element);
                SetIconSetting(icon, icon.target.kind);
                raderIconList.Add(icon);
            }

            // Places the new icons at once instead of waiting for the next refresh.
            UpdateList(raderIconList, false);
        }

        /// <summary>
        /// Loads the minimap for a new map object. Among its direct children, the first name ending
        /// in Base_point gives the origin and the first ending in _MiniMap carries the
        /// MiniMapTexture.
        /// </summary>
        public void OnUpdateMap(GameObject mapObj)
        {
            // Cleared first, so a map without a usable texture shows nothing rather than the
            // previous map.
            mapImage.texture = null;

            Transform mapTra = null, boundTra = null;
            foreach (Transform item in mapObj.transform)
            {
                if (mapTra == null && item.name.EndsWith("Base_point"))
                {
                    mapTra = item;
                }
                else if (boundTra == null && item.name.EndsWith("_MiniMap"))
                {
                    boundTra = item;
                }
            }

            if (boundTra == null)
            {
                return;
            }
            var mapTexture = boundTra.GetComponent<MiniMapTexture>();
            if (mapTexture == null || mapTexture.m_Texture == null)
            {
                return;
            }

            mapImage.texture = mapTexture.m_Texture;
            basePoint = mapTra.position;
            // The scale must be computed first, because the tween reads bigMapScale and the pivot.
            UpdateMapScale();
            UpdateMapTween();
            // A frame duration is normally below the running unscaled time, so the next LateUpdate
            // sends a radar request for the new map.
            nextRaderUpdateTime = Time.unscaledDeltaTime;
        }

        /// <summary>
        /// World x and z become map x and y. With the closed NORMAL ratio -2.7, a player at x 10, z
        /// 20 sits at (-27, -54). The yaw is negated because a positive UI z rotation turns the
        /// opposite way to a positive world y rotation.
        /// </summary>
        private void UpdatePlayer()
        {
            var config = PlayerController.inst.transform.position;

            playerIcon.rectTransform.anchoredPosition = new Vector2(config.x * scaleRatio, config.z * scaleRatio);
            playerIcon.rectTransform.localEulerAngles = new Vector3(0, 0, -PlayerController.inst.transform.localEulerAngles.y);
        }

        /// <summary>
        /// Uses the player's position but the main camera's yaw. Nothing is updated when there is
        /// no main camera.
        /// </summary>
        private void UpdateCamera()
        {
            if (Camera.main == null)
            {
                return;
            }
            var config = PlayerController.inst.transform.position;

            cameraIcon.rectTransform.anchoredPosition = new Vector2(config.x * scaleRatio, config.z * scaleRatio);
            cameraIcon.rectTransform.localEulerAngles = new Vector3(0, 0, -Camera.main.transform.localEulerAngles.y);
        }

        /// <summary>
        /// While closed, moves the map root by the negation of the player icon's offset: (27, 54)
        /// for the player above. While open, the map stays put.
        /// </summary>
        private void UpdateMap()
        {
            if (animationing)
            {
                return;
            }

            if (!isOpen)
            {
                var config = PlayerController.inst.transform.position;
                mapOffsetRoot.anchoredPosition = new Vector2(config.x * -scaleRatio, config.z * -scaleRatio);
            }
        }

        /// <summary>
        /// Removes targets that are no longer enabled and pools their icons before updating the
        /// rest.
        /// </summary>
        private void UpdateList(List<Icon> iconList, bool typeCheck)
        {
            iconList.RemoveAll(icon =>
            {
                if (!icon.target.enable)
                {
                    DestroyIcon(icon);
                    return true;
                }
                return false;
            });

            for (int i = 0, l = iconList.Count; i < l; i++)
            {
                UpdateIcon(iconList[i], typeCheck);
            }
        }

        private void UpdateIcon(Icon icon, bool typeCheck)
        {
            // A hidden target's image is deactivated and keeps its last position.
            bool visible = icon.target.visible;
            icon.image.gameObject.SetActive(visible);
            if (!visible)
            {
                return;
            }

            var rect = icon.image.rectTransform;
            rect.localEulerAngles = antiCameraRotate;

            var config = icon.target.position;
            // Target offsets apply only on the open map.
            if (isOpen)
            {
                config += icon.target.offset;
            }
            rect.anchoredPosition = new Vector2(config.x * scaleRatio, config.z * scaleRatio);

            // SetIconSetting changes the icon only if this kind differs from the one last applied.
            if (!typeCheck)
            {
                return;
            }
            SetIconSetting(icon, icon.target.kind);
        }

        /// <summary>
        /// Sizes the image to the texture in pixels and puts the pivot at Base_point: x is
        /// basePoint.x over the width, y is 1 plus basePoint.z over the height. A 1200 × 900
        /// texture with basePoint x 300, z -450 gives pivot (0.25, 0.5).
        /// </summary>
        private void UpdateMapScale()
        {
            var texture = mapImage.texture;
            if (!texture)
            {
                return;
            }

            mapImage.rectTransform.sizeDelta = new Vector2(texture.width, texture.height);

            int maxMap = Mathf.Max(texture.width, texture.height);
            mapImage.rectTransform.pivot = new Vector2(basePoint.x / texture.width, 1f + basePoint.z / texture.height);

            // Open scale, negative like baseMapScale. For the texture above, the larger side is
            // 1200, giving -0.5625, so the open map is drawn at scale 0.5625.
            bigMapScale = -675F / maxMap;
        }

        /// <summary>
        /// Rebuilds the open tween from the current state: scale goes from the closed to the open
        /// scale, content position goes to zero, and the map root goes to the pivot offset.
        /// </summary>
        private void UpdateMapTween()
        {
            // Pivot distance from the centre times the open scale, then times the image size. With
            // pivot (0.25, 0.5), scale 0.5625 and size 1200 × 900, the target is (-168.75, 0, 1).
            Vector2 pivotOffset = (mapImage.rectTransform.pivot - Vector2.one * 0.5f) * -bigMapScale;
            Vector2 areaSizeDelta = mapImage.rectTransform.sizeDelta;

            mapScaleTween.from = Vector3.one * -baseMapScale;
            mapScaleTween.to = Vector3.one * -bigMapScale;

            mapPostionTween.from = contentRectTra.anchoredPosition3D;
            mapPostionTween.to = Vector3.zero;

            mapOffsetTween.from = mapOffsetRoot.anchoredPosition3D;
            mapOffsetTween.to = new Vector3(pivotOffset.x * areaSizeDelta.x, pivotOffset.y * areaSizeDelta.y, 1);
        }

        protected override void OnClickButton()
        {
            // Clicks do nothing unless large maps are enabled.
            if (!enableLargeMap)
            {
                return;
            }
            base.OnClickButton();
        }

        protected override void OnOpenStart()
        {
            plusIcon.SetActive(false);

            // Icons are hidden during the tween. The content is reparented keeping its world
            // position, so the tween starts where the small map was.
            iconLayerRoot.gameObject.SetActive(false);
            contentRectTra.SetParent(openRoot, true);
            UpdateMapTween();

            // Starts the map root at half the image size with y flipped, minus basePoint: (600,
            // -450) - (300, -450) = (300, 0) for the map above.
            Vector2 pivotStart = mapImage.rectTransform.sizeDelta;
            pivotStart.x *= 0.5f;
            pivotStart.y *= -0.5f;
            pivotStart -= new Vector2(basePoint.x, basePoint.z);
            mapOffsetRoot.anchoredPosition = pivotStart;

            base.OnOpenStart();
        }

        protected override void OnOpenFinish()
        {
            Color imageColor = mapImage.color;

            base.OnOpenFinish();

            // Shows icons and the minus icon, forces a type recheck at the next refresh, switches
            // to the open ratio and makes the map opaque.
            iconLayerRoot.gameObject.SetActive(true);
            minusIcon.SetActive(true);
            nextIconTypeUpdateTime = 0;
            scaleRatio = bigMapScale;

            imageColor.a = 1;

            mapImage.color = imageColor;
        }

        protected override void OnCloseStart()
        {
            // Icons stay hidden through the closing tween; scaleRatio still holds the open ratio
            // until OnCloseFinish.
            iconLayerRoot.gameObject.SetActive(false);

            minusIcon.SetActive(false);

            base.OnCloseStart();
        }

        /// <summary>
        /// Restores the closed state: content back under closeRoot at zero, the map alpha back to
        /// its setting, and the closed ratio. It clears isOpen itself.
        /// </summary>
        protected override void OnCloseFinish()
        {
            Color imageColor = mapImage.color;

            contentCanvasGroup.blocksRaycasts = true;

            plusIcon.SetActive(true);
            iconLayerRoot.gameObject.SetActive(true);

            contentRectTra.SetParent(closeRoot, false);
            contentRectTra.anchoredPosition = Vector2.zero;

            imageColor.a = mapAlpha;

            mapImage.color = imageColor;

            isOpen = false;
            scaleRatio = baseMapScale;
        }

        public override void OpenImmediate()
        {
            // Same setup as OnOpenStart without the starting map offset; then the base opens at
            // once.
            if (!enableLargeMap)
            {
                return;
            }
            plusIcon.SetActive(false);
            contentRectTra.SetParent(openRoot, true);
            UpdateMapTween();
            base.OpenImmediate();
        }

        public override void CloseImmediate()
        {
            base.CloseImmediate();
            minusIcon.SetActive(false);
        }

        protected override Tweener[] GetDrawerTweens()
        {
            // Hands the base the same three tweens that animationing checks.
            return new Tweener[] { mapPostionTween, mapOffsetTween, mapScaleTween };
        }

        /// <summary>
        /// The closed scale is kept negative: NORMAL gives -2.7, Large gives -5.4. While open, only
        /// the tween start changes, and the open ratio stays until the map closes.
        /// </summary>
        public void SetScale(MainUISetting.MiniMapScale scale)
        {
            int mulScale;
            if (scale == MainUISetting.MiniMapScale.Large)
            {
                mulScale = (int)SCALE_RAITO.SCALE_UP;
            }
            else
            {
                mulScale = (int)SCALE_RAITO.NORMAL;
            }

            baseMapScale = -mulScale * 1.35f;

            mapScaleTween.from = Vector3.one * -baseMapScale;
            if (!isOpen)
            {
                // Samples the tween at its start so the closed map shows the new scale now.
                mapScaleTween.Sample(0, true);
                scaleRatio = baseMapScale;
            }
        }

        public void SetAlpha(MainUISetting.MiniMapAlpha alpha)
        {
            // Low gives 0.3 and any other setting 0.5. The alpha applies at once, and
            // OnCloseFinish restores it after the open map's full opacity.
            mapAlpha = alpha == MainUISetting.MiniMapAlpha.Low ? 0.3f : 0.5f;

            var imageColor = mapImage.color;
            imageColor.a = mapAlpha;

            mapImage.color = imageColor;
        }

        /// <summary>
        /// A fresh instance has no parent until SetIconSetting places it in a layer.
        /// </summary>
        private Icon CreateIcon()
        {
            Icon icon = null;
            if (iconPoolStack.Count > 0)
            {
                icon = iconPoolStack.Pop();
            }
            else
            {
                icon = new Icon(Instantiate(iconPrefab));
            }
            return icon;
        }

        /// <summary>
        /// Applies a setting only when newKind differs from icon.kind, so a pooled icon, whose kind
        /// is NONE, always gets a full setup. An override sprite or size passed with an unchanged
        /// kind is ignored.
        /// </summary>
        private void SetIconSetting(Icon icon, IconKind newKind, string iconOverwrite = null, IconSizeKind? sizeOverwrite = null)
        {
            if (icon.kind != newKind)
            {
                var setting = iconSettingDict[newKind];

                AtlasResources.inst.SetMainSpriteAtlas(icon.image, string.IsNullOrEmpty(iconOverwrite) ? setting.iconName : iconOverwrite);
                icon.image.rectTransform.SetParent(GetLayer(setting.layer), false);
                icon.kind = newKind;

                icon.image.color = setting.iconColor;
                icon.image.rectTransform.sizeDelta = GetSize(sizeOverwrite ?? setting.size);
            }
        }

        private void DestroyIcon(Icon icon)
        {
            // Resetting kind makes the next SetIconSetting on this reused icon apply its setting,
            // even for the kind it had before.
            icon.kind = IconKind.NONE;

            icon.image.rectTransform.SetParent(iconPoolRoot, false);

            iconPoolStack.Push(icon);
        }

        /// <summary>
        /// Creates each layer on first use as a stretched child of iconLayerRoot, then re-sorts and
        /// reindexes every layer so sibling order follows LayerKind. If MOB is made first and
        /// PORTAL second, PORTAL ends at index 0 and MOB at 1.
        /// </summary>
        private RectTransform GetLayer(LayerKind kind)
        {
            int index = layerList.FindIndex(pair => pair.Key == kind);
            if (index < 0)
            {
                var layerRoot = new GameObject(kind.ToString(), new Type[] { typeof(RectTransform) }).GetComponent<RectTransform>();
                layerRoot.SetParent(iconLayerRoot, false);
                layerRoot.anchorMin = Vector2.zero;
                layerRoot.anchorMax = Vector2.one;
                layerRoot.sizeDelta = Vector2.zero;
                layerRoot.anchoredPosition = Vector2.zero;
                layerList.Add(new KeyValuePair<LayerKind, RectTransform>(kind, layerRoot));
                layerList.Sort((a, b) => (int)a.Key - (int)b.Key);

                int currentIndex = 0;
                for (int count = layerList.Count; currentIndex < count; currentIndex++)
                {
                    var pair = layerList[currentIndex];
                    pair.Value.SetSiblingIndex(currentIndex);
                }
                return layerRoot;
            }
            return layerList[index].Value;
        }

        private Vector2 GetSize(IconSizeKind kind)
        {
            switch (kind)
            {
                case IconSizeKind.CORE: return coreMobIconSize;
                case IconSizeKind.BOSS_SECOND: return bossSecondSize;
                case IconSizeKind.BIG: return bigIconSize;
            }
            // NORMAL and any unlisted size fall back to the normal size.
            return normalIconSize;
        }

        /// <summary>
        /// Picks a player icon kind from the field rule. fpc is null for radar entries, which
        /// leaves only the team and seat-based checks.
        /// </summary>
        private static IconKind GetIconKindOPC(SeatNo seatNo, GameConstants.TeamType team, FieldPlayerController fpc)
        {
            // Without a current field, every player is a plain OPC.
            if (SceneManager.currentField == null)
            {
                return IconKind.OPC;
            }

            switch (SceneManager.currentField.field_rule)
            {
                case global::FieldVsRule.NORMAL:
                    {
                        // In tower attack rooms, teammates show as party, the monster team as mob,
                        // and other teams as OPC.
                        if (GameSystem.inst.dungeonRoomType == DungeonControllerSuperClass.RoomType.TowerAttack)
                        {
                            if (PlayerController.inst.fieldPlayer.teamType == team)
                            {
                                return IconKind.PARTY;
                            }
                            return team == GameConstants.TeamType.MONSTER ? IconKind.MOB : IconKind.OPC;
                        }

                        if (GameSystem.inst.asfGuildBattleEventController != null)
                        {
                            return PlayerController.inst.fieldPlayer.teamType == team ? IconKind.OPC : IconKind.MOB;
                        }

                        // Players of WvW rank 5 or above get a boss icon in their WvW group
                        // colour, or the plain boss icon for any other group.
                        if (fpc && fpc.WvWPlayerData != null && fpc.WvWPlayerData.RankId >= 5)
                        {
                            switch (fpc.WvWPlayerData.WvWTeamType)
                            {
                                case global::WvWPrepareWindow.eGroupKind.Red:
                                    return IconKind.WVW_BOSS_RED;
                                case global::WvWPrepareWindow.eGroupKind.Blue:
                                    return IconKind.WVW_BOSS_BLUE;
                                case global::WvWPrepareWindow.eGroupKind.Green:
                                    return IconKind.WVW_BOSS_GREEN;
                            }
                            return IconKind.WVW_BOSS;
                        }

                        // Any other team is drawn as a mob.
                        if (PlayerController.inst.fieldPlayer.teamType != team)
                        {
                            return IconKind.MOB;
                        }

                        if (fpc)
                        {
                            if (fpc.IsPartyMember)
                            {
                                return IconKind.PARTY;
                            }

                            // guildNo must be above 0, so two players without a guild, both at 0,
                            // aren't shown as guild members.
                            if (fpc.fieldPlayer && PlayerController.inst.fieldPlayer.guildNo > 0 && fpc.fieldPlayer.guildNo == PlayerController.inst.fieldPlayer.guildNo)
                            {
                                return IconKind.GUILD_MEMBER;
                            }

                            if (GameSystem.inst.friendDatas.IsFriend(fpc.fieldPlayer.playerNo))
                            {
                                return IconKind.FRIEND;
                            }
                            return IconKind.OPC;
                        }

                        // Radar entries have no controller, so only party membership by seat can
                        // be checked.
                        return PartyManager.inst.IsPartyMemberBySeatId(seatNo) ? IconKind.PARTY : IconKind.OPC;
                    }

                case global::FieldVsRule.Tower_Vs_User_4VS4:
                    return IconKind.MOB;

                case global::FieldVsRule.Core_Vs_Core_1VS1:
                case global::FieldVsRule.GvG:
                case global::FieldVsRule.Team_Battle:
                    // Own team shows as party, and every other team as OPC.
                    return PlayerController.inst.fieldPlayer.teamType == team ? IconKind.PARTY : IconKind.OPC;

                case global::FieldVsRule.WvW:
                case global::FieldVsRule.WvW_Event_Objective:
                case global::FieldVsRule.Private_WvW:
                case global::FieldVsRule.Guild_WvW:
                case global::FieldVsRule.WvW_Guild_Objective:
                    {
                        // Outside PvGv rooms, these rules draw every player as OPC.
                        if (GameSystem.inst.dungeonRoomType != DungeonControllerSuperClass.RoomType.PvGv)
                        {
                            return IconKind.OPC;
                        }

                        switch (team)
                        {
                            case GameConstants.TeamType.RED:
                                return IconKind.PvRED;
                            case GameConstants.TeamType.BLUE:
                                return IconKind.PvBLUE;
                            case GameConstants.TeamType.MONSTER:
                                return IconKind.MOB;
                        }
                        return IconKind.OPC;
                    }
            }
            return IconKind.OPC;
        }

        /// <summary>
        /// Forced to MOB in some tower and WvW rule cases. Otherwise a monster scale other than 1
        /// shows as MOB, then summons, then same-team non-WvW objects show as OPC.
        /// </summary>
        private static IconKind GetIconKindMOB(FieldPlayerController fpc)
        {
            if (SceneManager.currentField != null)
            {
                switch (SceneManager.currentField.field_rule)
                {
                    case global::FieldVsRule.Tower_Vs_Mon_1V1:
                    case global::FieldVsRule.Tower_Vs_Mon_4V1:
                    case global::FieldVsRule.Tower_Vs_Mon_8V1:
                        {
                            if (GameSystem.inst.dungeonRoomType == DungeonControllerSuperClass.RoomType.TowerAttack)
                            {
                                return IconKind.MOB;
                            }
                        }
                        // Outside tower attack rooms, these rules fall through to the general
                        // checks below.
                        break;
                    case global::FieldVsRule.Private_WvW:
                        {
                            return IconKind.MOB;
                        }
                    case global::FieldVsRule.WvW:
                    case global::FieldVsRule.WvW_Event_Objective:
                        {
                            if (GameSystem.inst.dungeonRoomType == DungeonControllerSuperClass.RoomType.PvGv)
                            {
                                return IconKind.MOB;
                            }
                        }
                        break;
                }


                if (fpc.monster.scale != 1)
                {
                    return IconKind.MOB;
                }

                if (fpc.fieldPlayer.playerType == GameConstants.PlayerType.SUMMON)
                {
                    return IconKind.SUMMON;
                }

                if (!fpc.IsWvWObject)
                {
                    if (fpc.fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType)
                    {
                        return IconKind.OPC;
                    }
                }

                return IconKind.MOB;
            }
            // Without a current field, every mob is drawn as MOB.
            return IconKind.MOB;
        }
    }
}
