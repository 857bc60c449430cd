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

	// Job 12: an emotion put on the emotion bar of the program's own ShortCutManager (made with
	// the game system's scene), stored for the player as the bar's change stores it, is on the bar
	// again at that player's next login on the device, which reads it back (LoadShortcut).
	[Fact]
	public void EmotionOnTheBarComesBackAtTheNextLogin()
	{
		using (new FieldSession())
		{
			EmotionShortcut bar = ShortCutManager.m_inst.myEmotionCharaShortcut;
			Assert.Null(Array.Find(bar.shortcutData, slot => slot is EmotionShortcutData));
			EmotionElement wave = GlobalResources.GLOBAL_RESOURCES.emotionData.find(1, false);
			bar.ShortcutSave(new EmotionShortcutData(wave), ShortcutKind.Emotion, 2, "1", PlayerController.inst.fieldPlayer.playerNo);
		}
		using (new FieldSession())
		{
			EmotionShortcut bar = ShortCutManager.m_inst.myEmotionCharaShortcut;
			Assert.Equal(1, Assert.IsType<EmotionShortcutData>(bar.shortcutData[2]).emotionEle.emotion_no);
			Assert.True(bar.IsShortCut(GlobalResources.GLOBAL_RESOURCES.emotionData.find(1, false)));
		}
	}
}
