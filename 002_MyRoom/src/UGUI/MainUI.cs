/*
 * Drives the main in-game HUD panel: it shows and hides groups of controls, routes the back key,
 * and ties HUD widgets to game-wide data sources. RegistEvent subscribes the widgets to events on
 * GameSystem, SceneManager, the player controller and VoiceChatManager, then pushes the current
 * state once so they start in sync; UnregistEvent removes the same subscriptions. The boolean
 * properties each toggle several child objects, and active and portraitEnable are combined to
 * decide whether the top row and main menu show. Update recomputes input blocking every frame from
 * the overlay and fade state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI {
    public sealed class MainUI : UIPanel, IMainUI {
        [SerializeField]
        GameObject _topUiRoot = default;

        [SerializeField]
        GameObject _eventIconRoot = default;

        [SerializeField]
        GameObject _ignorePVPRoot = default;

        [SerializeField]
        GameObject _pvControllerRoot = default;

        [SerializeField]
        GameObject _myRoomIconRoot = default;

        [SerializeField]
        ControlPad _controlPad = null;

        [SerializeField]
        ChatLog _chatLog = null;

        [SerializeField]
        ChatFilter _chatFilter = null;

        [SerializeField]
        StatusBar _status = null;

        [SerializeField]
        StatusEffectIcons _statusEffect = null;

        [SerializeField]
        MenuIconPanel _menuIconPanel = null;

        [SerializeField]
        MainMenuPanel _mainMenuPanel = null;

        [SerializeField]
        MainMenuPanel _shortcutMainMenuPanel = null;

        [SerializeField]
        GameObject _bagFullNotify = null;

        [SerializeField]
        ChatMenuPanel _chatMenuPanel = null;

        [SerializeField]
        MiniMap _minimap = null;

        [SerializeField]
        SystemIcon _systemIcon= null;

        [SerializeField]
        ProgressPanel _progressPanel = null;

        [SerializeField]
        VoiceChatStatus _voiceChatStatus = null;

        [SerializeField]
        WebViewDrawerControl _webView = default;

        [SerializeField]
        Button _exitButton = default;

        [SerializeField]
        Image[] _chatAlphaGraphics = null;

        /// <summary>
        /// Back-key event raised from OnBackKey when nothing else takes the key; RegistEvent adds
        /// its listener.
        /// </summary>
        UnityEvent _onBackMainUi = new UnityEvent();
        /// <summary>
        /// Starts true, matching a panel that shows its controls until told otherwise; read by
        /// portraitEnable when it recomputes the top row and main menu.
        /// </summary>
        bool _active = true;
        /// <summary>
        /// Starts false; read by the active setter, so portrait mode keeps the top row and main
        /// menu hidden whatever active is.
        /// </summary>
        bool _portraitEnable = false;
        bool _mainMenuActive = true;
        /// <summary>
        /// Cached in Awake; visible and interactable read it, so neither may be used before Awake
        /// has run.
        /// </summary>
        CanvasGroup canvasGroup { get; set; }
        GameObject topUiRoot { get { return _topUiRoot; } }
        GameObject eventIconRoot { get { return _eventIconRoot; } }
        GameObject ignorePVPRoot { get { return _ignorePVPRoot; } }
        GameObject pvControllerRoot { get { return _pvControllerRoot; } }
        GameObject myRoomIconRoot { get { return _myRoomIconRoot; } }
        ControlPad controlPad { get { return _controlPad; } }
        ChatLog chatLog { get { return _chatLog; } }
        ChatFilter chatFilter { get { return _chatFilter; } }
        StatusBar status { get { return _status; } }
        StatusEffectIcons statusEffect { get { return _statusEffect; } }
        MenuIconPanel menuIconPanel { get { return _menuIconPanel; } }
        MainMenuPanel mainMenuPanel { get { return _mainMenuPanel; } }
        MainMenuPanel shortcutMainMenuPanel { get { return _shortcutMainMenuPanel; } }
        GameObject bagFullNotify { get { return _bagFullNotify; } }
        ChatMenuPanel chatMenuPanel { get { return _chatMenuPanel; } }
        MiniMap minimap { get { return _minimap; } }
        SystemIcon systemIcon { get { return _systemIcon; } }
        ProgressPanel progressPanel {get{ return _progressPanel; } }
        VoiceChatStatus voiceChatStatus {get{ return _voiceChatStatus; } }
        WebViewDrawerControl webView {get{ return _webView; } }
        Button exitButton { get { return _exitButton; } }
        Image[] chatAlphaGraphics { get { return _chatAlphaGraphics; } }
        UnityEvent onBackMainUi { get { return _onBackMainUi; } }
        /// <summary>
        /// The setter recomputes the top row and main menu from both flags, so the order of setting
        /// active and portraitEnable does not matter. Example: with portraitEnable true, setting
        /// active to true shows the pad parts but keeps the top row and main menu hidden.
        /// </summary>
        public bool active {
            get { return _active; }
            set {
                _active = value;
                topUiRoot.SetActive(!portraitEnable && value);
                controlPad.touchScreen.gameObject.SetActive(value);
                controlPad.touchStick.gameObject.SetActive(value);
                controlPad.skillRoot.SetActive(value);
                mainMenuPanel.gameObject.SetActive(!portraitEnable && value);
            }
        }
        /// <summary>
        /// Visible means any alpha above zero; the setter only ever writes 1 or 0.
        /// </summary>
        public bool visible {
            get { return canvasGroup.alpha > 0f; }
            set { canvasGroup.alpha = value ? 1f : 0f; }
        }
        /// <summary>
        /// Blocks raycasts on this panel and on the touch screen's own canvas group together.
        /// Update overwrites the value every frame, so a value set from outside lasts only until
        /// the next Update.
        /// </summary>
        public bool interactable {
            get { return canvasGroup.blocksRaycasts; }
            set {
                canvasGroup.blocksRaycasts = value;
                controlPad.touchScreen.canvasGroup.blocksRaycasts = value;
            }
        }
        /// <summary>
        /// The two roots are always set opposite; the getter reads only the PvP root.
        /// </summary>
        public bool pvpPanelActive {
            get { return pvControllerRoot.activeSelf; }
            set {
                pvControllerRoot.SetActive(value);
                ignorePVPRoot.SetActive(!value);
            }
        }
        public bool menuActive {
            get { return mainMenuPanel.gameObject.activeSelf; }
            set { mainMenuPanel.gameObject.SetActive(value); }
        }
        /// <summary>
        /// Hiding the main menu first switches the category menu to its chat page, so a hidden main
        /// menu is never the open page. The chat page's main menu button is then hidden as well.
        /// </summary>
        public bool mainMenuActive {
            get { return _mainMenuActive; }
            set {
                _mainMenuActive = value;
                if (!value)
                    mainMenuPanel.categoryMenu.ChangeToChat(true);
                shortcutMainMenuPanel.gameObject.SetActive(value);
                MainMenuCategory.Page chatPage = mainMenuPanel.categoryMenu.chatPage;
                chatPage.mainMenuButton.gameObject.SetActive(value);
            }
        }
        public bool skillActive {
            get { return controlPad.skillRoot.activeSelf; }
            set { controlPad.skillRoot.SetActive(value); }
        }
        public bool stickActive {
            get { return controlPad.touchStick.gameObject.activeSelf; }
            set { controlPad.touchStick.gameObject.SetActive(value); }
        }
        public bool touchScreenActive {
            get { return controlPad.touchScreen.gameObject.activeSelf; }
            set { controlPad.touchScreen.gameObject.SetActive(value); }
        }
        public bool controlPadEnable {
            get { return controlPad.inputEnable; }
            set { controlPad.inputEnable = value; }
        }

        /// <summary>
        /// Mirror of mainMenuActive: hiding chat switches the category menu to its menu page and
        /// hides that page's button. The setter skips its steps when the chat log or main menu
        /// panel is missing.
        /// </summary>
        public bool chatActive {
            get { return chatLog.transform.parent.gameObject.activeSelf; }
            set {
                if (chatLog)
                    chatLog.transform.parent.gameObject.SetActive(value);
                if (!mainMenuPanel)
                    return;
                if (!value)
                    mainMenuPanel.categoryMenu.ChangeToMemu(true);

                MainMenuCategory.Page page = mainMenuPanel.categoryMenu.menuPage;
                page.mainMenuButton.gameObject.SetActive(value);
            }
        }
        /// <summary>
        /// In portrait the pad's size delta Y becomes -100 and its anchored Y 50; both return to 0
        /// when portrait is turned off. The emote change button shows only in portrait, and the top
        /// row and main menu hide.
        /// </summary>
        public bool portraitEnable {
            get { return _portraitEnable; }
            set {
                _portraitEnable = value;
                topUiRoot.SetActive(!value && active);
                controlPad.RectTransform().SetAnchoredPosY(value ? 50f : 0f);
                controlPad.RectTransform().SetSizeDeltaY(value ? -100 : 0.0f);
                controlPad.emoChangeButton.gameObject.SetActive(value);
                mainMenuPanel.gameObject.SetActive(active && !value);
            }
        }

        public bool exitButtonExist {
            get{
                return exitButton.gameObject.activeSelf;
            }
        }

        /// <summary>
        /// Instantiates the panel on the top canvas layer, with the prefab name looked up through
        /// Module.Get.
        /// </summary>
        public static MainUI Create() {
            return UIUtil.CreatePanelUI<MainUI>(Module.Get<string>(1990735390U), CanvasManager.Layer.Top);
        }

        /// <summary>
        /// Caches the canvas group, then walks every ILoadImage child, inactive ones included. Each
        /// child with both an atlas image and a non-empty image name has its sprite set from
        /// AtlasResources.
        /// </summary>
        void Awake() {
            canvasGroup = this.CanvasGroup();

            var atlasImages = GetComponentsInChildren<ILoadImage>(true);
            for(var i = 0;i < atlasImages.Length;i++) {
                var atlasImage = atlasImages[i];
                if (atlasImage.atlasImage == null)
                    continue;
                if (string.IsNullOrEmpty(atlasImage.imageName))
                    continue;
                AtlasResources.inst.SetRenewalButtonUISpriteAtlas(atlasImage.atlasImage, atlasImage.imageName);
            }
        }

        void Start() {
            // Gives the category menu the touch screen as its cancel panel; OnBackKey uses the
            // same cancel handler to close an open category.
            mainMenuPanel.categoryMenu.SetCancelPanel(controlPad.touchScreen);
        }

        void Update() {
            // Input stays blocked while an overlay panel exists, except while the fade view is
            // waiting. Example: overlay open with no fade wait gives false; no overlay gives true.
            interactable = !OverlayUiPanelControl.isExist || FadeView.instance.isFadeWait;
        }

        /// <summary>
        /// Returns false, leaving the key unhandled, when the HUD is inactive or an overlay is
        /// open. Otherwise the first that applies runs: close the icon drawer, close the open
        /// category, or raise onBackMainUi. It returns true even when none of these runs.
        /// </summary>
        public override bool OnBackKey() {
            if (!active)
                return false;
            if (OverlayUiPanelControl.isExist)
                return false;
            // ウィンドウが開かれているときはオーバーライド
            if (menuIconPanel.iconDrawer.isCloseable) {
                menuIconPanel.iconDrawer.CloseStart();
            } else if (mainMenuPanel.categoryMenu.isOpenCategory) {
                mainMenuPanel.categoryMenu.OnClickCancelPanel(Vector2.zero);
            } else if (!UiPanelControl.isInputEventShown && !(PlayerController.inst != null && PlayerController.inst.IsBoarding)) {
                // onBackMainUi gets CommonApi.LogoutTask as a listener in RegistEvent, so with
                // nothing open the back key leads to that task; an NGUI window that takes the key
                // by its inputEvent, or a boarded weapon (left on the key's release), takes it instead.
                onBackMainUi.Invoke();
            }
            return true;
        }

        public void CreateExitButton(string label, UnityAction clickAction) {
            // All earlier listeners are removed first, so repeated calls keep only the latest
            // click action.
            exitButton.gameObject.SetActive(true);
            exitButton.onClick.RemoveAllListeners();
            exitButton.onClick.AddListener(clickAction);
        }

        public void DestroyExitButton() {
            exitButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Listener for the bag-full state; RegistEvent also calls it once with the current value.
        /// </summary>
        void OnBagFullStateChanged(bool isFull) {
            bagFullNotify.SetActive(isFull);
        }

        /// <summary>
        /// Sale icons go to the event row and Room icons to the room row.
        /// </summary>
        public void RegistEventIcon(EventIconGridType grid, GameObject icon) {
            // Any other grid value is ignored and the icon keeps its current parent. SetParent
            // with false keeps the icon's local position, rotation and scale.
            switch(grid)
            {
                case EventIconGridType.Sale:
                    icon.transform.SetParent(eventIconRoot.transform, false);
                    break;
                case EventIconGridType.Room:
                    icon.transform.SetParent(myRoomIconRoot.transform, false);
                    break;
            }
        }

        public void DestroyEventIcon() {
            // Destroy is deferred to the end of the frame, so children stay in the hierarchy until
            // then and removing them inside the loop does not disturb it.
            foreach (Transform tf in eventIconRoot.transform)
                Destroy(tf.gameObject);
            foreach (Transform tf in myRoomIconRoot.transform)
                Destroy(tf.gameObject);
        }

        public void RegistPvpPanel(GameObject panel) {
            panel.transform.SetParent(pvControllerRoot.transform, false);
        }

        public void DestroyPvpPanel() {
            foreach (Transform tf in pvControllerRoot.transform)
                Destroy(tf.gameObject);
        }

        /// <summary>
        /// Finds the first menu icon of the given kind and projects its world position through the
        /// UI camera. It returns null if the icon is missing, inactive in the hierarchy, or off
        /// screen. Example: on a 1920x1080 screen a point at (2000, 500) gives null.
        /// </summary>
        public Vector2? GetMenuIconScreenPosition(global::MenuIconDatas.IconKind type) {
            var icon = menuIconPanel.iconList.Find(ic => ic.type == type);
            if (icon == null || !icon.gameObject.activeInHierarchy)
                return null;
            var parentCanvas = CanvasManager.instance;
            var pos = RectTransformUtility.WorldToScreenPoint(parentCanvas.uiCamera, icon.transform.position);
            if (pos.x < 0 || pos.y < 0) return null;
            if (pos.x > Screen.width || pos.y > Screen.height) return null;

            return pos;
        }

        public void CheckMenuButtonEnable() {
            shortcutMainMenuPanel.CheckMenuButtonEnable();
        }

        //------------------------------------------------------------------
        // Publics.
        //------------------------------------------------------------------
        public void RegistEvent() {
            var system = GameSystem.inst;
            var shortCutMgr = ShortCutManager.m_inst;

            shortCutMgr.changeController.RegistEvent(controlPad.pageChangeButton);
            controlPad.touchScreen.onTap.AddListener(PlayerController.inst.TapPanel);

            var skillButtons = controlPad.skillButtons;
            var shortcutControllers = shortCutMgr.shortcutControllers;
            // Shortcut controllers are paired with skill buttons by index and the loop stops at
            // the shorter array. Example: 8 controllers and 6 buttons bind only the first 6.
            for (var i = 0; i < shortcutControllers.Length; ++i) {
                if (skillButtons.Length <= i)
                    break;
                shortcutControllers[i].RegistEvent(skillButtons[i]);
            }

            var chatData = system.chatDatas;
            chatLog.onClickLog.AddListener(Chat.OpenDetail);
            chatData.onLogAdded.AddListener(chatLog.OnAddLog);
            chatData.onLogRemoved.AddListener(chatLog.OnRemoveLog);
            chatData.onDispLogChanged.AddListener(chatLog.OnLogChanged);

            chatData.onChatDispTypeChanged.AddListener(chatFilter.OnFilterChanged);
            chatData.onChatDispTypeSet.AddListener(chatFilter.OnFliterSetted);

            // Pushes the chat state that existed before the subscriptions so the log and filter
            // are correct without waiting for the next event.
            chatLog.OnLogChanged(chatData.displayDatas);
            chatFilter.OnFliterSetted(chatData.displayBitMask);

            var player = PlayerController.inst;
            // The status bar is filled once before it subscribes to updates.
            status.SetStatus(player.playerStatus);
            player.playerStatus.onStatusUpdate.AddListener(status.UpdateStatus);

            var statusEffectData = system.statusEffectData;
            statusEffectData.onAddStatusEffect.AddListener(statusEffect.OnAddIcon);
            statusEffectData.onRemoveStatusEffect.AddListener(statusEffect.OnDeleteIcon);

            var iconDatas = system.menuIconDatas;
            // Both menu panels open screens through the same handler and use the same check for
            // which entries are enabled.
            mainMenuPanel.onMenuSelect.AddListener(MainMenuExec.CreateUIManager);
            mainMenuPanel.menuEnableCheckFunc = MainMenuExec.GetEnable;
            shortcutMainMenuPanel.onMenuSelect.AddListener(MainMenuExec.CreateUIManager);
            shortcutMainMenuPanel.menuEnableCheckFunc = MainMenuExec.GetEnable;
            menuIconPanel.SetIconList(iconDatas.iconExistDataList);
            iconDatas.onIconAdd.AddListener(menuIconPanel.OnAddIcon);
            iconDatas.onIconDelete.AddListener(menuIconPanel.OnDeleteIcon);
            iconDatas.onAllIconDelete.AddListener(menuIconPanel.OnDeleteAll);
            iconDatas.onIconImageSwitch.AddListener(menuIconPanel.OnIconImageSwitch);

            chatMenuPanel.remarkEnableCheckFunc = chatData.remarkTypeDisableChecker.Check;
            chatMenuPanel.onRemarkTypeSelect.AddListener(chatData.SetRemarkType);
            chatMenuPanel.onFixedRemark.AddListener(system.fixedChatManager.Remark);
            system.fixedChatMessageList.onEdited.AddListener(chatMenuPanel.OnFixedChatEdited);
            system.fixedChatManager.onRemarkChanged.AddListener(chatMenuPanel.OnFixedRemarkEnableChanged);
            chatMenuPanel.onRemark.AddListener(system.remark_window.OpenWindow);
            chatData.onChatRemarkTypeChanged.AddListener(chatMenuPanel.OnRemarkTypeChanged);

            // Seeds the chat menu with the three current fixed messages and the current remark
            // type, since the listeners above only report later changes.
            chatMenuPanel.OnFixedChatEdited(system.fixedChatMessageList.data1, system.fixedChatMessageList.data2, system.fixedChatMessageList.data3);
            chatMenuPanel.OnRemarkTypeChanged(chatData.remarkType);

            // Set the bag-full notice once from the current state before listening for changes.
            OnBagFullStateChanged(system.isBagFull);
            system.onBagFullStateChanged.AddListener(OnBagFullStateChanged);

            progressPanel.onClickPanel.AddListener(SceneManager.questProgressManager.currentQuestProgressInfo.OpenDetail);

            SceneManager.fieldObjectManager.onAdd.AddListener(minimap.OnAddFieldObject);
            SceneManager.portalManager.onAdd.AddListener(minimap.OnAddPortal);
            // Applies the current HUD settings here; the listener for later setting changes is
            // added last, in the final line of this method.
            UpdateSetting(system.mainUISetting);
            SceneManager.mobManager.onAdd.AddListener(minimap.OnAddMob);
            SceneManager.npcManager.onAdd.AddListener(minimap.OnAddNPC);
            SceneManager.opcManager.onAdd.AddListener(minimap.OnAddOPC);
            SceneManager.questProgressManager.onUpdateCurrentQuestProgress.AddListener(progressPanel.SetQuestData);

            system.guideLineManager.onMissionUpdate.AddListener(progressPanel.SetMission);

            onBackMainUi.AddListener(CommonApi.LogoutTask);
            VoiceChatManager.OnInitialize += voiceChatStatus.VoiceChatOnInitializedCallback;
            VoiceChatManager.OnKill += voiceChatStatus.VoiceChatOnKillCallback;
            VoiceChatManager.OnReadyToTalk += voiceChatStatus.OnReadyToTalkCallback;

            system.mainUISetting.onUpdate.AddListener(UpdateSetting);
        }

        /// <summary>
        /// Removes what RegistEvent added, delegate for delegate. It does not clear widgets that
        /// were filled, such as the chat log or the menu icon list.
        /// </summary>
        public void UnregistEvent() {
            var system = GameSystem.inst;
            var shortCutMgr = ShortCutManager.m_inst;

            shortCutMgr.changeController.UnRegistEvent(controlPad.pageChangeButton);
            controlPad.touchScreen.onTap.RemoveListener(PlayerController.inst.TapPanel);

            var skillButtons = controlPad.skillButtons;
            var shortcutControllers = shortCutMgr.shortcutControllers;
            // Uses the same index pairing as RegistEvent, so only controllers that received a
            // button are unregistered.
            for (var i = 0; i < shortcutControllers.Length; ++i) {
                if (skillButtons.Length > i)
                    shortcutControllers[i].UnRegistEvent(skillButtons[i]);
            }

            var chatData = system.chatDatas;
            chatLog.onClickLog.RemoveListener(Chat.OpenDetail);
            chatData.onLogAdded.RemoveListener(chatLog.OnAddLog);
            chatData.onLogRemoved.RemoveListener(chatLog.OnRemoveLog);
            chatData.onDispLogChanged.RemoveListener(chatLog.OnLogChanged);

            chatData.onChatDispTypeChanged.RemoveListener(chatFilter.OnFilterChanged);
            chatData.onChatDispTypeSet.RemoveListener(chatFilter.OnFliterSetted);

            var player = PlayerController.inst;
            player.playerStatus.onStatusUpdate.RemoveListener(status.UpdateStatus);

            var statusEffectData = system.statusEffectData;
            statusEffectData.onAddStatusEffect.RemoveListener(statusEffect.OnAddIcon);
            statusEffectData.onRemoveStatusEffect.RemoveListener(statusEffect.OnDeleteIcon);

            var menuIconDatas = system.menuIconDatas;
            mainMenuPanel.onMenuSelect.RemoveListener(MainMenuExec.CreateUIManager);
            // Enable checks are nulled rather than removed because they are plain delegates, not
            // events.
            mainMenuPanel.menuEnableCheckFunc = null;
            shortcutMainMenuPanel.onMenuSelect.RemoveListener(MainMenuExec.CreateUIManager);
            shortcutMainMenuPanel.menuEnableCheckFunc = null;
            menuIconDatas.onIconAdd.RemoveListener(menuIconPanel.OnAddIcon);
            menuIconDatas.onIconDelete.RemoveListener(menuIconPanel.OnDeleteIcon);
            menuIconDatas.onAllIconDelete.RemoveListener(menuIconPanel.OnDeleteAll);
            menuIconDatas.onIconImageSwitch.RemoveListener(menuIconPanel.OnIconImageSwitch);

            chatMenuPanel.remarkEnableCheckFunc = null;
            chatMenuPanel.onRemarkTypeSelect.RemoveListener(chatData.SetRemarkType);
            chatMenuPanel.onFixedRemark.RemoveListener(system.fixedChatManager.Remark);
            system.fixedChatMessageList.onEdited.RemoveListener(chatMenuPanel.OnFixedChatEdited);
            system.fixedChatManager.onRemarkChanged.RemoveListener(chatMenuPanel.OnFixedRemarkEnableChanged);
            chatMenuPanel.onRemark.RemoveListener(system.remark_window.OpenWindow);
            chatData.onChatRemarkTypeChanged.RemoveListener(chatMenuPanel.OnRemarkTypeChanged);

            system.onBagFullStateChanged.RemoveListener(OnBagFullStateChanged);

            progressPanel.onClickPanel.RemoveListener(SceneManager.questProgressManager.currentQuestProgressInfo.OpenDetail);

            SceneManager.fieldObjectManager.onAdd.RemoveListener(minimap.OnAddFieldObject);
            SceneManager.portalManager.onAdd.RemoveListener(minimap.OnAddPortal);
            SceneManager.mobManager.onAdd.RemoveListener(minimap.OnAddMob);
            SceneManager.npcManager.onAdd.RemoveListener(minimap.OnAddNPC);
            SceneManager.opcManager.onAdd.RemoveListener(minimap.OnAddOPC);
            SceneManager.questProgressManager.onUpdateCurrentQuestProgress.RemoveListener(progressPanel.SetQuestData);

            system.guideLineManager.onMissionUpdate.RemoveListener(progressPanel.SetMission);

            onBackMainUi.RemoveListener(CommonApi.LogoutTask);
            VoiceChatManager.OnInitialize -= voiceChatStatus.VoiceChatOnInitializedCallback;
            VoiceChatManager.OnKill -= voiceChatStatus.VoiceChatOnKillCallback;
            VoiceChatManager.OnReadyToTalk -= voiceChatStatus.OnReadyToTalkCallback;

            system.mainUISetting.onUpdate.RemoveListener(UpdateSetting);
        }

        /// <summary>
        /// Applies HUD settings. The pad scale comes from padScaleTable indexed by the scale type,
        /// and the chat alpha steps by 0.2 per type value. Example: type 3 gives alpha 0.6, type 5
        /// gives 1.0.
        /// </summary>
        public void UpdateSetting(MainUISetting setting) {
            Vector3 s = Vector3.one * setting.padScaleTable[(int)setting.padScaleType];
            controlPad.skillRoot.transform.localScale = s;
            controlPad.touchStick.transform.localScale = s;
            // With no current field the minimap counts as hidden, because the null case falls back
            // to true.
            bool hideMinimap = setting.minimapDisable || (SceneManager.currentField?.is_hide_minimap ?? true);
            minimap.gameObject.SetActive(!hideMinimap);
            // The large map is allowed only while the minimap is shown and channelFieldNo is below
            // 30000.
            minimap.enableLargeMap = !hideMinimap && NetManager.inst.channelFieldNo < 30000;

            progressPanel.UpdateDisp();

            float alpha = (int)setting.chatLogAlphaType * 0.2f;
            Array.ForEach (chatAlphaGraphics, (gra) => gra.SetAlpha(alpha));
            minimap.SetAlpha(setting.minimapAlpha);
            minimap.SetScale(setting.minimapScale);
        }

        public void UpdateMap(GameObject mapObject) {
            minimap.OnUpdateMap(mapObject);
        }

        public void UpdateChannel(int? channel) {
            systemIcon.OnUpdateChannelDisp(channel);
        }

        public void SetGuideFocus(object parameter) {
            mainMenuPanel.categoryMenu.SetAutoGuideFocus(parameter);
        }

        public void DestroyGuideFocus() {
            mainMenuPanel.categoryMenu.DestroyTutorialGuideFocus();
        }

        /// <summary>
        /// The byte mask is cast straight to the category menu's MenuType.
        /// </summary>
        public void SetMainMenuVisible(byte mask) {
            mainMenuPanel.categoryMenu.SetMenuVisible((MainMenuCategory.MenuType)mask);
        }

        public void SetSubMenuVisible(int pageIndex,int mask) {
            mainMenuPanel.SetMenuVisible(pageIndex,mask);
        }

        public void SetShopMenuVisible(int mask) {
            // The shop mask always applies to page 0 of the shortcut panel; enabled states are
            // rechecked afterwards so they match the new visibility.
            shortcutMainMenuPanel.SetMenuVisible(0,mask);
            shortcutMainMenuPanel.CheckMenuButtonEnable();
        }

        /// <summary>
        /// Picks the first focus target in priority order: the shortcut panel, the exit button, the
        /// menu icons when the non-PvP root is active, else the category menu.
        /// GetComponentInChildren with true also finds inactive Selectables, and a container with
        /// none throws on .gameObject.
        /// </summary>
        public GameObject GetFirstFocusObject() {
            if(shortcutMainMenuPanel.gameObject.activeSelf) {
                return shortcutMainMenuPanel.GetComponentInChildren<Selectable>(true).gameObject;

            }
            else if(exitButton.IsActive()) {
                return exitButton.gameObject;

            }
            else if(ignorePVPRoot.activeSelf) {
                return menuIconPanel.GetComponentInChildren<Selectable>(true).gameObject;

            }
            else {
                return mainMenuPanel.categoryMenu.GetComponentInChildren<Selectable>(true).gameObject;

            }
        }
    }
}
