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

	// Job 12: the wave put on the emotion bar as a player does (the emotion menu's wave, its
	// emotion-shortcut button, the third place of the bar offered, the change's OK) is on the bar
	// of the program's own ShortCutManager (made with the game system's scene), and on it again at
	// the player's next login on the device, which reads it back (LoadShortcut).
	[Fact]
	public void EmotionPutOnTheBarComesBackAtTheNextLogin()
	{
		using (var session = new MenuSession())
		{
			GameObject menu = session.Open(MainMenuExec.UIManagerKind.EMOTION);
			EmotionBar wave = null;
			Assert.True(EngineLoop.StepUntil(() => (wave = Array.Find(UnityEngine.Object.FindObjectsOfType<EmotionBar>(), bar => bar.gameObject.activeInHierarchy)) != null, 200, 5));
			wave.SendMessage("OnClick");
			EngineLoop.Step(2);
			// Buttons of their own, named as the windows tell theirs apart (the prefabs' are not there).
			menu.GetComponent<EmotionMenuExec>().OnChildClick(Button(menu, Module.gxn<string>(770542156u)));
			ShortCutBar[] places = null;
			Assert.True(EngineLoop.StepUntil(() => (places = UnityEngine.Object.FindObjectsOfType<ShortCutBar>()).Length > 2, 200, 5));
			places[2].SendMessage("OnClick");
			ShortCutChangeExec change = null;
			Assert.True(EngineLoop.StepUntil(() => (change = UnityEngine.Object.FindObjectOfType<ShortCutChangeExec>()) != null, 200, 5));
			change.OnChildClick(Button(change.gameObject, StringTable.GetStringTable(StringTable.TableData.OK)));
			Assert.Equal(1, Assert.IsType<EmotionShortcutData>(ShortCutManager.m_inst.myEmotionCharaShortcut.shortcutData[2]).emotionEle.emotion_no);
		}
		using (new FieldSession())
		{
			Assert.Equal(1, Assert.IsType<EmotionShortcutData>(ShortCutManager.m_inst.myEmotionCharaShortcut.shortcutData[2]).emotionEle.emotion_no);
		}
	}

	static GameObject Button(GameObject window, string name)
	{
		var button = new GameObject(name);
		button.transform.SetParent(window.transform, false);
		return button;
	}
}
