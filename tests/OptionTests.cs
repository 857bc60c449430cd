using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The option screen: graphics settings chosen in it are applied at the next start; the pad config
/// behind it (a pressed button is assigned to a function, the function that had it takes the old
/// one); the sound settings kept.
/// </summary>
[Collection("Engine")]
public class OptionTests
{
	/// <summary>
	/// Options: the main menu's option entry opens the option windows; the effect,
	/// damage-effect, damage, distance, PvP attack damage, pet and summon choices made on the
	/// graphics window and kept with its OK button are what the next start's SceneManager applies;
	/// its cache delete button asks first, and the question's Cancel deletes nothing; its shadow
	/// choice and the mini-map window's display, scale and alpha are kept, its name button's name
	/// settings keep the icon choice, which the next start's overhead icons follow, and turn the other names' choice over, its quality button's custom quality shows the quality detail,
	/// whose choice is kept, and the quality changed asks whether to log in again, whose No keeps the
	/// quality there was.
	/// </summary>
	[Fact]
	public void GraphicsChoicesKeptWithOkAreAppliedAtTheNextStart()
	{
		string saved = EngineLoop.PersistentDataPath;
		EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "option-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(EngineLoop.PersistentDataPath);
		OptionGraphicSettingWindow.GraphicSetting was;
		try
		{
			using (var session = new MenuSession())
			{
				OptionWindowManager options = Opened(session);
				Assert.Equal(OptionGraphicSettingWindow.EffectDraw.ALL, options.m_GraphicCom.m_Setting.effect);
				Assert.True(options.m_GraphicCom.m_Setting.dmgEffFlag);

				was = options.m_GraphicCom.m_Setting;
				CharacterTests.Tap<OptionGraphicSettingWindow>("DrawEffectButton");
				CharacterTests.Tap<OptionGraphicSettingWindow>("DrawDmgEffButton");
				// the cache delete button asks first; its Cancel deletes nothing and lets the window's buttons work again
				FieldSession.Press("ClearCacheButton");
				YesNoExec ask = null;
				Assert.True(EngineLoop.StepUntil(() => (ask = UnityEngine.Object.FindObjectOfType<YesNoExec>()) != null, 2000, 5));
				Assert.Contains("Delete the downloaded data? The game then closes.", Array.ConvertAll(ask.GetComponentsInChildren<UILabel>(), (label) => label.text));
				FieldSession.Press("Button_No");
				Assert.True(EngineLoop.StepUntil(() => !ask, 2000, 5));
				Assert.False(Application.isQuitting);
				foreach (string button in new[] { "DrawDamageButton", "DrawDistanceButton", "PvAttackDrawDamageButton", "PetDispButton", "SummonDispButton", "ShadowNumButton" })
				{
					FieldSession.Press(button);
				}
				// the quality button turned on to custom ("Custom") shows the quality detail button,
				// whose window's player choice turned over is kept as its return button closes it
				while (options.m_GraphicCom.m_Setting.gQuality != OptionGraphicSettingWindow.GraphicsQuality.CUSTOM)
				{
					FieldSession.Press("DrawLODButton");
				}
				Assert.Equal("Custom", Label(options.m_GraphicCom, "m_DrawLODButtonLabel"));
				GraphicsQualityDetailAccess.DETAIL_CATEGORY player = options.m_GraphicCom.m_Setting.gqCustomElements.player;
				FieldSession.Press("LODDetailButton");
				OptionGraphicsQualityDetailSettingWindow detail = null;
				Assert.True(EngineLoop.StepUntil(() => (detail = UnityEngine.Object.FindObjectOfType<OptionGraphicsQualityDetailSettingWindow>()) != null, 2000, 5));
				EngineLoop.Step(2);
				FieldSession.Press("m_PlayerButton");
				FieldSession.Press("m_ReturnButton");
				Assert.True(EngineLoop.StepUntil(() => !detail && options.m_GraphicCom.gameObject.activeInHierarchy, 2000, 5));
				Assert.NotEqual(player, options.m_GraphicCom.m_Setting.gqCustomElements.player);
				// the name button opens the name settings, whose icon choice turned over is kept as
				// their close button closes them
				Assert.Equal("Settings", Label(options.m_GraphicCom, "m_DrawNameButtonLabel"));
				FieldSession.Press("DrawNameButton");
				OptionNameDispSettingWindow names = null;
				Assert.True(EngineLoop.StepUntil(() => (names = UnityEngine.Object.FindObjectOfType<OptionNameDispSettingWindow>()) != null, 2000, 5));
				FieldSession.Press("DispMyIconButton");
				Assert.Equal(was.showLifeBarIconEnable ? "Hide" : "Show", Label(names, "dispMyIconButtonLabel"));
				// its other names' button turns All to None, Party only and All again
				string shown = null;
				Assert.True(EngineLoop.StepUntil(() => (shown = Label(names, "dispOtherNameButtonLabel")) != "", 200, 5));
				var others = new System.Collections.Generic.List<string> { shown };
				for (int press = 0; press < 3; press++)
				{
					FieldSession.Press("DispOtherNameButton");
					others.Add(Label(names, "dispOtherNameButtonLabel"));
				}
				Assert.Equal(new[] { "All", "None", "Party only", "All" }, others);
				FieldSession.Press("CloseButton");
				Assert.True(EngineLoop.StepUntil(() => !names && options.m_GraphicCom.gameObject.activeInHierarchy, 2000, 5));
				Assert.Equal(!was.showLifeBarIconEnable, options.m_GraphicCom.m_Setting.showLifeBarIconEnable);
				// the mini-map's display, scale and alpha turned over
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_MiniMap");
				OptionMiniMapSettingWindow.MiniMapSetting map = options.m_MiniMapCom.m_Setting;
				foreach (string button in new[] { "MapOnOffLabel", "MapScaleLabel", "DrawAlphaLabel" })
				{
					FieldSession.Press(button);
				}
				bool mapShown = map.m_isDisp == OptionMiniMapSettingWindow.IsDisp.TRUE;
				Assert.Equal(mapShown ? "Hide" : "Show", options.m_MiniMapCom.transform.Find("MapOnOffLabel/Label").GetComponent<UILabel>().text);
				Assert.Equal("OK", Label(options.m_SelectCom, "m_DecideLabel"));
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_OK");
				// the quality changed asks whether to log in again; its No keeps the quality there was
				YesNoExec relogin = null;
				Assert.True(EngineLoop.StepUntil(() => (relogin = UnityEngine.Object.FindObjectOfType<YesNoExec>()) != null, 2000, 5));
				Assert.Contains("Log in again to apply the new quality?", Array.ConvertAll(relogin.GetComponentsInChildren<UILabel>(), (label) => label.text));
				FieldSession.Press("Button_No");
				Assert.True(EngineLoop.StepUntil(() => !options, 2000, 5));
				Assert.Equal((int)was.gQuality, PlayerPrefs.GetInt(GameConstants.GRA_LEVEL_PREFS_KEY));
				// the shadows moved on by one, kept; so are the mini-map's display, scale and alpha
				Assert.Equal(((int)was.shadowNum + 1) % 3, PlayerPrefs.GetInt("ShadowNum"));
				Assert.Equal(mapShown, GameSystem.inst.mainUISetting.minimapDisable);
				Assert.Equal(map.m_Scale == 1 ? UGUI.MainUISetting.MiniMapScale.Large : UGUI.MainUISetting.MiniMapScale.Normal, GameSystem.inst.mainUISetting.minimapScale);
				Assert.Equal(map.m_DispAlpha == 1 ? UGUI.MainUISetting.MiniMapAlpha.High : UGUI.MainUISetting.MiniMapAlpha.Low, GameSystem.inst.mainUISetting.minimapAlpha);
			}
			using (new FieldSession())
			{
				Assert.Equal(OptionGraphicSettingWindow.EffectDraw.ME, SceneManager.inst.EffectDrawSetting);
				// the icon choice of the name settings is what the players' overhead icons follow
				Assert.Equal(!was.showLifeBarIconEnable, FieldPlayerManager.inst.ownIconDisp);
				Assert.False(SceneManager.inst.IsDmgEffDraw);
				// the damage, distance, PvP attack damage, pet and summon buttons each moved on by one
				Assert.Equal(was.damage == OptionGraphicSettingWindow.DamageDraw.PARTY ? OptionGraphicSettingWindow.DamageDraw.ALL : was.damage + 1, SceneManager.inst.DamageDrawSetting);
				Assert.Equal(was.distance == OptionGraphicSettingWindow.DistanceNum.LONG ? OptionGraphicSettingWindow.DistanceNum.SHORT : was.distance + 1, SceneManager.npcManager.opDisNum);
				Assert.Equal((OptionGraphicSettingWindow.PvAttackDamageDisp)(1 - (int)was.PvAtkDamageDisp), SceneManager.inst.PvDamageDispSetting);
				Assert.Equal((OptionGraphicSettingWindow.PetDisp)(1 - (int)was.petDisp), SceneManager.inst.PetDispSetting);
				Assert.Equal((OptionGraphicSettingWindow.SummonDisp)(((int)was.summonDisp + 1) % 4), SceneManager.inst.SummonDispSetting);
			}
		}
		finally
		{
			PlayerPrefs.DeleteAll();
			Directory.Delete(EngineLoop.PersistentDataPath, true);
			EngineLoop.PersistentDataPath = saved;
		}
	}

	/// <summary>
	/// Pad config: the option window's control settings open the pad config on its basic
	/// panel, set to the defaults; a function's row tapped asks for a pad button, and the button
	/// then pressed (R1) is the function's, kept, and shown on the row; the function that had it
	/// takes the row's old one (none); its menu, move, camera and basic plates show their panels, and
	/// its apply plate, and once it is opened again its cancel plate, close it back to the control
	/// settings. Before it, the control settings' notify window: its raid,
	/// guerrilla, siege, drop plate and inspection choices turned over are kept as its close button
	/// closes it, and shown when the options left by the back key are opened again, whose OK then leaves
	/// the graphics never saved as the game had them and turns the camera at the speed its slider was
	/// moved to (a non-number typed in its number put back); so are the icon
	/// settings' emotion, quest, return and portrait chat icon and quest progress choices; the pad
	/// size and party bar buttons show their choices turned over.
	/// </summary>
	[Fact]
	public void PadButtonPressedForAPadConfigRowIsAssignedToItsFunction()
	{
		string saved = EngineLoop.PersistentDataPath;
		EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "option-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(EngineLoop.PersistentDataPath);
		try
		{
			using (var session = new MenuSession())
			{
				OptionWindowManager options = Opened(session);
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_Control");
				// the notify settings: the raid, guerrilla, siege, drop plate and inspection choices
				// turned over and kept on closing
				OptionControlSettingWindow.ControlSetting was = options.m_ControlCom.m_Setting;
				Assert.Equal("Edit", Label(options.m_ControlCom, "m_NotifySettingButtonLabel"));
				FieldSession.Press("NotifySettingButton");
				foreach (string button in new[] { "RaidNotifyButton", "GuerrillaoNotifyButton", "SiegeNotifyButton", "ShowDropButton", "InspectionDispButton", "CloseButton" })
				{
					FieldSession.Press(button);
				}
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OptionNotifySettingWindow>() == null, 2000, 5));
				Assert.Equal(was.raidNotifyEnable ? 0 : 1, PlayerPrefs.GetInt("TowerAttackWindow"));
				Assert.Equal(was.guerrillaNotifyEnable ? 0 : 1, PlayerPrefs.GetInt("QuestPopWindow"));
				Assert.Equal(was.siegeNotifyEnable ? 0 : 1, PlayerPrefs.GetInt("GuildWarWindow"));
				Assert.Equal(was.showDropEnable ? 0 : 1, PlayerPrefs.GetInt("ShowDropLog"));
				Assert.Equal(was.inspectionDispEnable ? 0 : 1, PlayerPrefs.GetInt("PlayerInspectionWindow"));
				// left by the back key, the options opened again show them
				InputState.Down.Add(KeyCode.Escape);
				Assert.True(EngineLoop.StepUntil(() => !options, 2000, 5));
				options = Opened(session);
				OptionControlSettingWindow.ControlSetting shown = options.m_ControlCom.m_Setting;
				Assert.Equal(new[] { !was.raidNotifyEnable, !was.guerrillaNotifyEnable, !was.siegeNotifyEnable, !was.showDropEnable }, new[] { shown.raidNotifyEnable, shown.guerrillaNotifyEnable, shown.siegeNotifyEnable, shown.showDropEnable });
				// (and the camera speed, never saved, its default)
				Assert.Equal(was.camRotateSpd, shown.camRotateSpd);
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_Control");
				// the camera speed's slider moved shows its number, a non-number typed is put back
				UISlider speed = CharacterTests.Part(options.m_ControlCom, "CamRotateSpdSlider").GetComponents<UISlider>()[0];
				UIInput number = Array.Find(options.m_ControlCom.GetComponentsInChildren<UIInput>(), (input) => input.name == "m_CamRotateSpeedInput");
				speed.sliderValue = 0.3f;
				speed.sliderValue = 0.6f;
				Assert.Equal("60", number.text);
				number.text = "abc";
				number.Submit();
				Assert.Equal("60", number.text);
				// OK: the camera turns at that speed, and the graphics never saved (read since the
				// notify settings saved) leave the other players' count, draw distance and names as they were
				var drawn = (SceneManager.opcManager.opPersonNum, SceneManager.opcManager.opDisNum, SceneManager.npcManager.opDisNum, FieldPlayerManager.inst.nameDispKind);
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_OK");
				Assert.True(EngineLoop.StepUntil(() => !options, 2000, 5));
				Assert.Equal(drawn, (SceneManager.opcManager.opPersonNum, SceneManager.opcManager.opDisNum, SceneManager.npcManager.opDisNum, FieldPlayerManager.inst.nameDispKind));
				Assert.Equal(120, PlayerPrefs.GetInt(GameLocalSaveData.CAMERA_MOVE_SPEED));
				Assert.Equal(316f, PlayerCamera.inst.rotateSpeedH, 3);
				options = Opened(session);
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_Control");
				// the icon settings: the emotion, quest, return and portrait chat icons and the quest
				// progress turned over
				FieldSession.Press("IconWindowDispSettingButton");
				foreach (string button in new[] { "DispChangeEmotionIconButton", "DispCheckQuestIconButton", "DispReturnIconButton", "DispPortraitIconButton", "DispQuestProgressButton", "CancelButton" })
				{
					FieldSession.Press(button);
				}
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OptionIconWindowDispSettingWindow>() == null, 2000, 5));
				Assert.Equal(was.showEmoIcon ? 0 : 1, PlayerPrefs.GetInt("ShowEmoIcon"));
				Assert.Equal(was.showQuestIcon ? 0 : 1, PlayerPrefs.GetInt("ShowQuestIcon"));
				Assert.Equal(was.showHomeReturnIcon ? 0 : 1, PlayerPrefs.GetInt("ShowHomeReturnIcon"));
				Assert.Equal(was.showPortraitChatIcon ? 0 : 1, PlayerPrefs.GetInt("ShowPortraitChatIcon"));
				Assert.Equal(!was.questInfoDispEnable, options.m_ControlCom.m_Setting.questInfoDispEnable);
				// the pad size and party bar buttons turned over
				FieldSession.Press("PadSizeTypeButton");
				FieldSession.Press("PartyBarButton");
				Assert.Equal(was.padSizeType == OptionControlSettingWindow.PadSizeType.ONE ? "Large" : "Standard", Label(options.m_ControlCom, "m_PadSizeTypeButtonLabel"));
				Assert.Equal(was.partyBarEnable ? "Hide" : "Show", Label(options.m_ControlCom, "m_PartyBarButtonLabel"));
				CharacterTests.Tap<OptionControlSettingWindow>("PadConfigButton");
				CharacterTests.Tap<OptionPadConfigWindow>(menuPrefabDataStringData.Controlplate0Str);
				CharacterTests.Tap<PadConfigPanel>("Button_Y");
				PadConfigConfirm confirm = null;
				Assert.True(EngineLoop.StepUntil(() => (confirm = UnityEngine.Object.FindObjectOfType<PadConfigConfirm>()) != null, 2000, 5));
				EngineLoop.Step(2);
				InputState.Down.Add(KeyCode.JoystickButton0 + 5);
				Assert.True(EngineLoop.StepUntil(() => !confirm.gameObject.activeSelf, 2000, 5));

				Assert.Equal(5, PadInput.Axes2ButtonID(PadInput.Axes.Button_Y));
				Assert.Equal(5, PlayerPrefs.GetInt("PadConfig_Button_Y"));
				Assert.Equal(-1, PadInput.Axes2ButtonID(PadInput.Axes.ActionButton2));
				Assert.Equal(PadController.inst.ButtonID2SymbolString(5), UnityEngine.Object.FindObjectOfType<PadConfigPanel>().transform.Find("ButtKey").GetComponent<UILabel>().text);
				// its menu, move, camera and basic plates each show their panel
				foreach ((string plate, string panel) in new[] { (menuPrefabDataStringData.Controlplate4Str, menuPrefabDataStringData.KeyConfigShortcutPrefabStr), (menuPrefabDataStringData.Controlplate5Str, menuPrefabDataStringData.KeyConfigMovePrefabStr),
					(menuPrefabDataStringData.Controlplate6Str, menuPrefabDataStringData.KeyConfigCameraPrefabStr), (menuPrefabDataStringData.Controlplate3Str, menuPrefabDataStringData.KeyConfigBasicPrefabStr) })
				{
					FieldSession.Press(plate);
					Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectsOfType<PadConfigPanel>().Length == 1 && UnityEngine.Object.FindObjectOfType<PadConfigPanel>().name == panel, 2000, 5), plate);
				}
				// its apply plate closes it, back to the control settings
				OptionPadConfigWindow padConfig = UnityEngine.Object.FindObjectOfType<OptionPadConfigWindow>();
				FieldSession.Press(menuPrefabDataStringData.Controlplate2Str);
				Assert.True(EngineLoop.StepUntil(() => !padConfig.gameObject.activeSelf && options.m_ControlCom.gameObject.activeInHierarchy, 2000, 5));
				Assert.Equal(5, PlayerPrefs.GetInt("PadConfig_Button_Y"));
				// opened again, its cancel plate closes it back to the control settings too
				FieldSession.Press("PadConfigButton");
				Assert.True(EngineLoop.StepUntil(() => padConfig.gameObject.activeSelf, 2000, 5));
				FieldSession.Press(menuPrefabDataStringData.Controlplate1Str);
				Assert.True(EngineLoop.StepUntil(() => !padConfig.gameObject.activeSelf && options.m_ControlCom.gameObject.activeInHierarchy, 2000, 5));
			}
		}
		finally
		{
			InputState.Down.Clear();
			PadInput.SetDefaultWithSave();
			PlayerPrefs.DeleteAll();
			Directory.Delete(EngineLoop.PersistentDataPath, true);
			EngineLoop.PersistentDataPath = saved;
		}
	}

	/// <summary>
	/// Options: the BGM, SE, UI SE and voice muted, the voice limit type and earshot each
	/// moved on by one on the sound window and the number of players drawn changed on the graphics
	/// window, kept with OK, are what the option window shows when it is opened again, and its next
	/// OK keeps them, as it keeps the screenshot settings' name, notification log and shutter sound
	/// choices turned over (closed with their close button) and the control window's camera shake,
	/// guide line, mission and emotion shortcut page choices (the profile inspection choice, sent to
	/// the server; the blacklisted players hidden once its question is answered yes; the chat window's fixed phrases
	/// closed by their close and by the back key, its alpha button's number moved on); its voice pack button opens the voice pack choice. The chat
	/// window's chat check and log tap kept by OK are what it shows at the next start, and the emotion shortcut
	/// icon hidden on its icon settings is not on the HUD at the next start; the chat check window's
	/// type list closes once a type is picked.
	/// </summary>
	[Fact]
	public void OptionsKeptWithOkAreShownAgainOnReopening()
	{
		string saved = EngineLoop.PersistentDataPath;
		EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "option-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(EngineLoop.PersistentDataPath);
		try
		{
			using (var session = new MenuSession())
			{
				OptionWindowManager options = Opened(session);
				OptionGraphicSettingWindow.PersonNum chosen = options.m_GraphicCom.m_Setting.personNum == OptionGraphicSettingWindow.PersonNum.LOW
					? OptionGraphicSettingWindow.PersonNum.MIDDLE : OptionGraphicSettingWindow.PersonNum.LOW;
				Assert.False(GameSystem.inst.soundConfig.isMuteBgm);
				while (options.m_GraphicCom.m_Setting.personNum != chosen)
				{
					CharacterTests.Tap<OptionGraphicSettingWindow>("DrawPersonNumButton");
				}
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_Sound");
				OptionSoundSettingWindow.VoiceLimitType limit = (OptionSoundSettingWindow.VoiceLimitType)(((int)GameSystem.inst.voiceConfig.voiceLimitType + 1) % Enum.GetValues(typeof(OptionSoundSettingWindow.VoiceLimitType)).Length);
				OptionSoundSettingWindow.Earshot earshot = (OptionSoundSettingWindow.Earshot)(((int)GameSystem.inst.voiceConfig.earshot + 1) % Enum.GetValues(typeof(OptionSoundSettingWindow.Earshot)).Length);
				foreach (string button in new[] { "BGM OnOff Button", "SE OnOff Button", "UiSE OnOff Button", "Voice OnOff Button", "Voice Limit Type Button", "Voice Earshot Button" })
				{
					CharacterTests.Tap<OptionSoundSettingWindow>(button);
					EngineLoop.Step(2);
				}
				// the screenshot settings' name, notification log and shutter sound choices turned over
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_Control");
				OptionControlSettingWindow.ControlSetting was = options.m_ControlCom.m_Setting;
				FieldSession.Press("npc_monster_name_button");
				foreach (string button in new[] { "DispNPCMonsterNameButton", "DispPhotographingNotificationLogButton", "EnableShutterSoundButton", "CloseButton" })
				{
					FieldSession.Press(button);
				}
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OptionScreenShotSettingWindow>() == null, 2000, 5));
				// the icon settings' emotion shortcut icon, shown, hidden (kept as their close button closes them)
				Assert.True(was.showEmoIcon && EngineLoop.StepUntil(() => EmotionIconShown(), 2000, 5));
				FieldSession.Press("IconWindowDispSettingButton");
				FieldSession.Press("DispChangeEmotionIconButton");
				FieldSession.Press("CancelButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OptionIconWindowDispSettingWindow>() == null, 2000, 5));
				// the control window's camera shake, guide line, mission and emotion shortcut page choices moved on
				foreach (string button in new[] { "shakeEnableButton", "guideLineDispButton", "missionDispButtion", "EmoShortcutPageButton", "ProfileInspectionReleaseButton" })
				{
					FieldSession.Press(button);
				}
				// hiding the blacklisted players asks first; its Yes takes it
				FieldSession.Press("BlackListDispSettingButton");
				YesNoWindow hide = null;
				Assert.True(EngineLoop.StepUntil(() => (hide = UnityEngine.Object.FindObjectOfType<YesNoWindow>()) != null, 2000, 5));
				Assert.Contains("Hide the players on your blacklist?", Array.ConvertAll(hide.GetComponentsInChildren<UILabel>(), (label) => label.text));
				FieldSession.Press("Button_OK");
				Assert.True(EngineLoop.StepUntil(() => !hide, 2000, 5));
				// the chat window's phrase button ("Edit Phrases") opens the fixed phrases ("Fixed Phrases"), whose close ("Close") shuts them, and so does the back key
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_Chat");
				Assert.Equal("Edit Phrases", options.m_ChatCom.transform.Find("FixedChatEditButton/Label").GetComponent<UILabel>().text);
				// its chat check button turns the check of a said line on ("Off" to "On"), beside its caption and the
				// log tap option (off: a chat line tapped opens nothing)
				string[] captions = null;
				Assert.True(EngineLoop.StepUntil(() => (captions = new[] { Label(options.m_ChatCom, "m_ChatCheck_Label"), Label(options.m_ChatCom, "m_log_type_label"),
					options.m_ChatCom.transform.Find("LogTypeButton/Label").GetComponent<UILabel>().text, Label(options.m_ChatCom, "m_log_type_description_label") })[0] != "", 2000, 5));
				Assert.Equal(new[] { "Check Before Sending", "Chat Log Tap", "Off", "Tapping a chat line does nothing." }, captions);
				Assert.Equal("Off", Label(options.m_ChatCom, "m_ChatCheck_Button_Label"));
				FieldSession.Press("ChatCheckButton");
				Assert.True(EngineLoop.StepUntil(() => Label(options.m_ChatCom, "m_ChatCheck_Button_Label") == "On", 2000, 5));
				// its alpha button moves the chat's alpha on by one (1 to 5), the number shown on the button
				int alpha = options.m_ChatCom.m_Setting.alpha % 5 + 1;
				FieldSession.Press("AlphaButton");
				Assert.Equal(alpha.ToString(), options.m_ChatCom.transform.Find("AlphaButton/Value").GetComponent<UILabel>().text);
				foreach (bool key in new[] { false, true })
				{
					FieldSession.Press("FixedChatEditButton");
					OptionChatSettingInputWindow phrases = null;
					Assert.True(EngineLoop.StepUntil(() => (phrases = UnityEngine.Object.FindObjectOfType<OptionChatSettingInputWindow>()) != null, 2000, 5));
					Assert.Equal(new[] { "Fixed Phrases", "Close" }, new[] { Label(phrases, "m_TitleLabel"), Label(phrases, "m_CloseButtonLabel") });
					EngineLoop.Step(2);
					// a phrase typed in set 1's first bar and, its kind button ("Set 1") turning to set 2, in that set's
					// first bar (the sixth), kept by the close and shown when the phrases are opened again
					OptionChatSettingInputBar[] bars = phrases.GetComponentsInChildren<OptionChatSettingInputBar>(true);
					OptionChatSettingInputBar first = Array.Find(bars, bar => bar.CountLabel == "1"), sixth = Array.Find(bars, bar => bar.CountLabel == "6");
					if (!key)
					{
						first.GetComponents<UIInput>()[0].text = "See you at the gate!";
						first.GetComponents<UIInput>()[0].Submit();
						// a phrase longer than the bar's 30 letters is cut to them as it is typed, and kept
						OptionChatSettingInputBar second = Array.Find(bars, bar => bar.CountLabel == "2");
						second.GetComponents<UIInput>()[0].text = "Wait for me by the north gate, please.";
						second.GetComponents<UIInput>()[0].Submit();
						Assert.Equal("Wait for me by the north gate,", second.Label);
						FieldSession.Press("Set 1");
						Assert.True(sixth.gameObject.activeInHierarchy);
						Assert.Equal("Set 2", Label(phrases, "m_KindButtonLabel"));
						sixth.GetComponents<UIInput>()[0].text = "Meet at the portal.";
						sixth.GetComponents<UIInput>()[0].Submit();
					}
					else
					{
						Assert.Equal(new[] { "See you at the gate!", "Meet at the portal." }, new[] { first.Label, sixth.Label });
					}
					if (key) InputState.Down.Add(KeyCode.Escape);
					else FieldSession.Press(StringTable.GetStringTable(StringTable.TableData.CHAT_001));
					Assert.True(EngineLoop.StepUntil(() => !phrases, 2000, 5));
				}
				bool? inspection = null;
				session.Field.Server.Answer(PacketType.PACKET_TYPE_INSPECTION_DISPLAY, (request) =>
				{
					inspection = request.ReadBool();
					return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				});
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_OK");
				Assert.True(EngineLoop.StepUntil(() => !options, 2000, 5));
				Assert.Equal(was.npc_monster_name_enable ? 0 : 1, PlayerPrefs.GetInt("NPC_Monster_Name_Enable"));
				Assert.Equal(was.photographing_notification_log_enable ? 0 : 1, PlayerPrefs.GetInt("Photographing_notification_log_enable"));
				Assert.Equal(was.shutter_sound_enable ? 0 : 1, PlayerPrefs.GetInt("Shutter_sound_enable"));
				int emotionPage = was.emoShortcutPage % options.ShortcutPageMax + 1;
				// the profile's inspection choice turned over is sent to the server
				Assert.Equal(!was.profileInspectionReleaseEnable, inspection);
				Assert.True(OPCManager.inst.IsBlackListUnDisp);

				for (int open = 0; open < 2; open++)
				{
					options = Opened(session);
					Assert.Equal(chosen, options.m_GraphicCom.m_Setting.personNum);
					Assert.Equal(options.m_TextDict[chosen == OptionGraphicSettingWindow.PersonNum.LOW ? 18 : 17], Label(options.m_GraphicCom, "m_DrawPersonNumButtonLabel"));
					Assert.True(GameSystem.inst.soundConfig.isMuteBgm && GameSystem.inst.soundConfig.isMuteSe && GameSystem.inst.uiSoundConfig.isMuteUi && GameSystem.inst.voiceConfig.isMuteVoice);
					foreach (string muted in new[] { "m_bgmOnOffButtonLabel", "m_seOnOffButtonLabel", "m_uiSeOnOffButtonLabel", "m_voiceOnOffButtonLabel" })
					{
						Assert.Equal("Off", Label(options.m_SoundCom, muted));
					}
					Assert.Equal(limit, GameSystem.inst.voiceConfig.voiceLimitType);
					Assert.Equal(earshot, GameSystem.inst.voiceConfig.earshot);
					Assert.Equal(!was.guideLineDispEnable, options.m_ControlCom.m_Setting.guideLineDispEnable);
					Assert.Equal(!was.missionDispEnable, options.m_ControlCom.m_Setting.missionDispEnable);
					Assert.Equal((OptionControlSettingWindow.CameraShakeType)(((int)was.camsSakeType + 1) % 4), options.m_ControlCom.m_Setting.camsSakeType);
					Assert.Equal(emotionPage, options.m_ControlCom.m_Setting.emoShortcutPage);
					Assert.Equal("On", Label(options.m_ChatCom, "m_ChatCheck_Button_Label"));
					// at the last opening the chat window's log tap is turned on ("On"), kept by that OK
					if (open == 1)
					{
						CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_Chat");
						FieldSession.Press("LogTypeButton");
						Assert.Equal("On", options.m_ChatCom.transform.Find("LogTypeButton/Label").GetComponent<UILabel>().text);
					}
					CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_OK");
					Assert.True(EngineLoop.StepUntil(() => !options, 2000, 5));
				}
				// with the chat check on, a line said through the chat menu (typed on the device's keyboard) is
				// shown first in the chat check window, whose send says it in the type chosen there
				TouchScreenKeyboard typed = TouchScreenKeyboard.shown;
				FieldSession.Press("_sayButton");
				Assert.True(EngineLoop.StepUntil(() => TouchScreenKeyboard.shown != typed, 200, 5));
				TouchScreenKeyboard.shown.text = "hello all";
				TouchScreenKeyboard.shown.status = TouchScreenKeyboard.Status.Done;
				MessageCheckWindow check = null;
				Assert.True(EngineLoop.StepUntil(() => (check = UnityEngine.Object.FindObjectOfType<MessageCheckWindow>()) != null, 200, 5));
				Assert.Equal(new[] { "Check Your Message", "Say", "Send", "Close" }, Array.ConvertAll(new[] { "m_Title_Label", "m_ChatType_Label", "m_Speech_Label", "m_Close_Label" }, (name) => Label(check, name)));
				// (its type button opens the list of the chat types, hidden till then; the shout chosen there is the type
				// shown, and the list closes, flat)
				TweenScale list = check.GetComponentsInChildren<TweenScale>(true)[0];
				CategoryBar[] types = null;
				Assert.True(EngineLoop.StepUntil(() => (types = check.GetComponentsInChildren<CategoryBar>(true)).Length == 5, 200, 5));
				Assert.DoesNotContain(types, (bar) => bar.gameObject.activeInHierarchy);
				FieldSession.Press("ChatTypeButton");
				Assert.All(types, (bar) => Assert.True(bar.gameObject.activeInHierarchy));
				Assert.Equal(new[] { "Say", "Guild", "Party", "Shout", "Alliance" }, Array.ConvertAll(types, (bar) => bar.GetComponentInChildren<UILabel>().text));
				Assert.True(EngineLoop.StepUntil(() => list.scale.y == 1f && !list.enabled, 2000, 5));
				// (the message's field takes no typing while the list is open, and takes it again once it has closed)
				InputCheck field = check.GetComponentsInChildren<InputCheck>(true)[0];
				Assert.False(field.enabled);
				Taps.Press(types[3].gameObject);
				Assert.True(EngineLoop.StepUntil(() => Label(check, "m_ChatType_Label") == "Shout" && list.scale.y == 0f && !list.enabled, 2000, 5));
				Assert.True(field.enabled);
				FieldSession.Press("SpeechButton");
				Assert.True(EngineLoop.StepUntil(() => Array.Exists(GameSystem.inst.chatDatas.allLogDatas, (line) => line.message == "hello all" && line.chat_type.type == ChatType.SHOUT) && !check, 200, 5));

				// the voice pack button opens the voice pack choice, which offers no voice (the shipped
				// pack's voice is not released to the player); the sound window and the option screen's
				// buttons are hidden while it is shown
				options = Opened(session);
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_Sound");
				CharacterTests.Tap<OptionSoundSettingWindow>("Voice Pack Name Button");
				VoiceTypeSelectWindow packs = null;
				Assert.True(EngineLoop.StepUntil(() => (packs = UnityEngine.Object.FindObjectOfType<VoiceTypeSelectWindow>()) != null, 2000, 5));
				Assert.False(options.m_SoundCom.gameObject.activeSelf || options.m_SelectCom.gameObject.activeSelf);
				CategoryBar[] listed = null;
				Assert.True(EngineLoop.StepUntil(() => (listed = Array.FindAll(packs.GetComponentsInChildren<CategoryBar>(), (bar) => bar.gameObject.activeSelf)).Length > 0, 2000, 5));
				Assert.Equal(new[] { "No voice" }, Array.ConvertAll(listed, (bar) => bar.GetComponentInChildren<UILabel>().text));
				// Its shop button opens the AC shop, whose back returns to it; its close keeps the pack;
				// opened again, its decide takes the pack chosen, no voice, which the sound window shows.
				FieldSession.Press("LabelMiddle");
				Assert.True(EngineLoop.StepUntil(() => AcShopManager.Inst != null && AcShopManager.Inst._AcShopTopWindow != null && ConnectingDialogBase.Inst == null && !AcShopManager.Inst.IsClick, 3000, 5));
				FieldSession.Press("BackFlame");
				FieldSession.Press("ButtonYes");
				Assert.True(EngineLoop.StepUntil(() => AcShopManager.Inst == null && packs.gameObject.activeSelf, 2000, 5));
				FieldSession.Press("LabelRight");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<VoiceTypeSelectWindow>() == null, 2000, 5));
				Assert.True(options.m_SoundCom.gameObject.activeSelf && options.m_SelectCom.gameObject.activeSelf);
				string pack = options.m_SoundCom.m_Setting.voicePack;
				Assert.NotEqual(VoiceSoundManager.NONE_VOICEPACK, pack);
				FieldSession.Press("Voice Pack Name Button");
				Assert.True(EngineLoop.StepUntil(() => (packs = UnityEngine.Object.FindObjectOfType<VoiceTypeSelectWindow>()) != null
					&& (listed = Array.FindAll(packs.GetComponentsInChildren<CategoryBar>(), (bar) => bar.gameObject.activeSelf)).Length > 0 && ConnectingDialogBase.Inst == null, 2000, 5));
				Taps.Press(listed[0].gameObject);
				Assert.Equal("Decide", Label(packs, "m_leftButtonLabel"));
				FieldSession.Press("LabelLeft");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<VoiceTypeSelectWindow>() == null, 2000, 5));
				Assert.Equal(VoiceSoundManager.NONE_VOICEPACK, options.m_SoundCom.m_Setting.voicePack);
				Assert.Equal("No voice", Label(options.m_SoundCom, "m_voicePackNameButtonLabel"));
			}
			// the chat check and the log tap kept by OK are on at the next start, and the emotion shortcut icon hidden
			// by OK is not shown on the HUD
			using (var again = new MenuSession())
			{
				OptionWindowManager options = Opened(again);
				Assert.False(EmotionIconShown());
				Assert.Equal(new[] { "On", "On" }, new[] { Label(options.m_ChatCom, "m_ChatCheck_Button_Label"), options.m_ChatCom.transform.Find("LogTypeButton/Label").GetComponent<UILabel>().text });
			}
		}
		finally
		{
			PlayerPrefs.DeleteAll();
			Directory.Delete(EngineLoop.PersistentDataPath, true);
			EngineLoop.PersistentDataPath = saved;
		}
	}

	// The option window as the main menu's option entry opens it, once its settings are loaded.
	static OptionWindowManager Opened(MenuSession session)
	{
		var options = session.Open(MainMenuExec.UIManagerKind.CONFIG).GetComponent<OptionWindowManager>();
		Assert.True(EngineLoop.StepUntil(() => options.m_GraphicCom != null && options.m_GraphicCom.m_Setting.effect != OptionGraphicSettingWindow.EffectDraw.NON, 2000, 5));
		return options;
	}

	// Whether the HUD shows its emotion shortcut icon.
	static bool EmotionIconShown()
	{
		return Array.Exists(UnityEngine.Object.FindObjectsOfType<UGUI.MenuIcon>(), (each) => each.type == MenuIconDatas.IconKind.EmotionShortCutOff && each.gameObject.activeInHierarchy);
	}

	// The text a window's label of that name shows.
	static string Label(Component window, string name)
	{
		return Array.Find(window.GetComponentsInChildren<UILabel>(true), (label) => label.name == name).text;
	}

	/// <summary>
	/// Login bonus: the field entry's login bonus request puts the login bonus icon on the
	/// HUD's menu icons when the server gives the day's bonus; the icon tapped shows the week's
	/// daily rewards, the days up to the server's count marked gained, and once the day's notice is
	/// answered its OK button closes it; the main menu's login bonus
	/// window turns to the total login days and back by its total and daily buttons.
	/// </summary>
	[Fact]
	public void LoginBonusIconShowsTheDailyRewards()
	{
		using (var session = new MenuSession((server) => server.Answer(PacketType.PACKET_TYPE_LOGIN_BONUS_GET, (output) =>
		{
			output.WriteBool(true);
			output.WriteInt(1);
			output.WriteBool(false);
			output.WriteBool(false);
			output.WriteInt(0);
			output.WriteBool(false);
		})))
		{
			UGUI.MenuIcon icon = null;
			Assert.True(EngineLoop.StepUntil(() => (icon = Array.Find(UnityEngine.Object.FindObjectsOfType<UGUI.MenuIcon>(), (each) => each.type == MenuIconDatas.IconKind.LoginBonus && each.gameObject.activeInHierarchy)) != null, 2000, 5));
			Taps.Press(icon.gameObject);
			// The come-back check's message comes first.
			UGUI.OkDialog comeBack = null;
			Assert.True(EngineLoop.StepUntil(() => (comeBack = UnityEngine.Object.FindObjectOfType<UGUI.OkDialog>()) != null, 2000, 5));
			Taps.Press(comeBack.GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
			LoginRewardBar[] bars = null;
			Assert.True(EngineLoop.StepUntil(() => (bars = UnityEngine.Object.FindObjectsOfType<LoginRewardBar>()).Length == 2, 2000, 5));
			Assert.All(bars, (bar) => Assert.Equal("Potion×1", bar.transform.Find("rewardLabel").GetComponent<UILabel>().text));
			Assert.Single(bars, (bar) => bar.Icon.enabled);
			// The day's notice's OK, then the window's OK ("OK") closes it.
			NotifyLoginContinueWindow daily = UnityEngine.Object.FindObjectOfType<NotifyLoginContinueWindow>();
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowLoginBonusNotify>() != null, 2000, 5), "no notice");
			FieldSession.Press("ComfirmationButton");
			Assert.Equal("OK", Label(daily, "m_okButtonLabel"));
			Assert.Equal("Daily Login Bonus", Label(daily, "m_titleLabel"));
			FieldSession.Press("OKButton");
			Assert.True(EngineLoop.StepUntil(() => !daily, 2000, 5));
			// The main menu's login bonus window, once it has its days: its total button ("Total")
			// turns it to the total login days, its daily button ("Daily") back to the week's days.
			// The server counts 10 days, past the shipped 7-day cycle, so the days go on from the 8th.
			session.Server.Answer(PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO, (output) => { output.WriteBool(true); output.WriteInt(10); output.WriteInt(3); output.WriteInt(10); });
			LoginBonus bonus = session.Open(MainMenuExec.UIManagerKind.BORNUS).GetComponent<LoginBonus>();
			Assert.True(EngineLoop.StepUntil(() => bonus.GetComponentsInChildren<LoginBonusTotalChip>(true).Length == 30, 2000, 5));
			Assert.Equal("Total", Label(bonus, "m_LoginTotalButtonLabel"));
			FieldSession.Press("surface");
			Assert.True(EngineLoop.StepUntil(() => Label(bonus, "m_RightTitleLabel") == "Total Login Bonus", 2000, 5));
			Assert.Equal(new[] { "8", "9", "10" }, Array.ConvertAll(bonus.GetComponentsInChildren<LoginBonusTotalChip>()[0..3], (chip) => Label(chip, "m_DayLabel")));
			Assert.Equal("Daily", Label(bonus, "m_LoginContinueButtonLabel"));
			FieldSession.Press("reverse");
			Assert.True(EngineLoop.StepUntil(() => Label(bonus, "m_RightTitleLabel") == "Daily Login Bonus", 2000, 5));
		}
	}
}
