using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD's shortcut bar: the emotions on it are kept per character and read back at the next
/// login, as ShortCutManager.LoadShortcut reads them.
/// </summary>
[Collection("Engine")]
public class HudTests : IDisposable
{
	private readonly string saved = EngineLoop.PersistentDataPath;
	private readonly string folder = Path.Combine(Path.GetTempPath(), "hud-tests-" + Guid.NewGuid().ToString("N"));

	public HudTests()
	{
		Directory.CreateDirectory(folder);
		EngineLoop.PersistentDataPath = folder;
		PlayerPrefs.DeleteAll();
	}

	public void Dispose()
	{
		PlayerPrefs.DeleteAll();
		EngineLoop.PersistentDataPath = saved;
		Directory.Delete(folder, true);
		EngineLoop.Reset();
	}

	// The wave put on the emotion bar as a player does (the emotion menu's wave, its
	// emotion-shortcut button, the third place of the bar offered, the change's OK) is on the bar
	// of the program's own ShortCutManager (made with the game system's scene), and on it again at
	// the player's next login on the device, which reads it back (LoadShortcut), and the HUD's
	// emotion shortcut icon turns the bar to the emotions, where it is waved from its place.
	[Fact]
	public void EmotionPutOnTheBarComesBackAtTheNextLogin()
	{
		using (var session = new MenuSession())
		{
			session.Open(MainMenuExec.UIManagerKind.EMOTION);
			EmotionBar wave = null;
			Assert.True(EngineLoop.StepUntil(() => (wave = Array.Find(UnityEngine.Object.FindObjectsOfType<EmotionBar>(), bar => bar.gameObject.activeInHierarchy)) != null, 200, 5));
			Taps.Press(wave.gameObject);
			EngineLoop.Step(2);
			FieldSession.Press(Module.gxn<string>(770542156u));
			// the registration's right page button turns to its second page, its left back to the first;
			// its close (label Cancel) closes it, back on the emotion menu, which offers it again
			ShortCutRegistExec regist = null;
			Assert.True(EngineLoop.StepUntil(() => (regist = UnityEngine.Object.FindObjectOfType<ShortCutRegistExec>()) != null && UIManager.inst.isShortcutRegist, 200, 5));
			Func<string, string> shown = (name) => Array.Find(regist.GetComponentsInChildren<UILabel>(), (label) => label.name == name).text;
			FieldSession.Press("pu_sc_right_button");
			Assert.True(EngineLoop.StepUntil(() => shown("PageNumLabel") == "2", 200, 5));
			FieldSession.Press("pu_sc_left_button");
			Assert.True(EngineLoop.StepUntil(() => shown("PageNumLabel") == "1", 200, 5));
			Assert.Equal("Cancel", shown("CancelButtonLabel"));
			FieldSession.Press("pu_sc_close_button");
			Assert.True(EngineLoop.StepUntil(() => regist == null && wave.gameObject.activeInHierarchy, 200, 5));
			FieldSession.Press(Module.gxn<string>(770542156u));
			ShortCutBar[] places = null;
			Assert.True(EngineLoop.StepUntil(() => (places = UnityEngine.Object.FindObjectsOfType<ShortCutBar>()).Length > 2, 200, 5));
			Taps.Press(places[2].gameObject);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ShortCutChangeExec>() != null, 200, 5));
			FieldSession.Press(StringTable.GetStringTable(StringTable.TableData.OK));
			Assert.Equal(1, Assert.IsType<EmotionShortcutData>(ShortCutManager.m_inst.myEmotionCharaShortcut.shortcutData[2]).emotionEle.emotion_no);
		}
		using (var session = new FieldSession())
		{
			Assert.Equal(1, Assert.IsType<EmotionShortcutData>(ShortCutManager.m_inst.myEmotionCharaShortcut.shortcutData[2]).emotionEle.emotion_no);
			// the HUD's emotion shortcut icon turns the bar to the emotions: the wave in its third place,
			// pressed, is waved
			var log = new StringWriter();
			session.Server.LogTo = log;
			UGUI.MenuIcon icon = null;
			Assert.True(EngineLoop.StepUntil(() => (icon = Array.Find(UnityEngine.Object.FindObjectsOfType<UGUI.MenuIcon>(), (each) => each.type == MenuIconDatas.IconKind.EmotionShortCutOff && each.gameObject.activeInHierarchy)) != null, 2000, 5));
			Taps.Press(icon.gameObject);
			// the first time, its hint tells what the icon did; the back key closes it, asking nothing
			UGUI.OkDialog hint = null;
			Assert.True(EngineLoop.StepUntil(() => (hint = UnityEngine.Object.FindObjectOfType<UGUI.OkDialog>()) != null, 200, 5));
			string[] texts = Array.ConvertAll(hint.GetComponentsInChildren<UnityEngine.UI.Text>(), (text) => text.text);
			Assert.Contains("Emotion Shortcuts", texts);
			Assert.Contains("The shortcut bar now shows your emotions. Tap the button again to go back to your skills.", texts);
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => hint == null && UIManager.MainUIVisible, 200, 5));
			Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoExec>());
			EngineLoop.Step(10);
			FieldSession.Press("_skillButtons2", 0.1f);
			Assert.True(EngineLoop.StepUntil(() => { lock (log) return log.ToString().Contains("PACKET_TYPE_EMOTION_KBN"); }, 200, 5), log.ToString());
		}
	}
}
