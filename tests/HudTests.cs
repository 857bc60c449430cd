using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD's shortcut bar: the emotions a player puts on it are kept per character and read back
/// at the next login, as ShortCutManager.LoadShortcut reads them.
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

	// Job 12: an emotion set on the bar comes back on the same character's next login; one that is
	// locked by then leaves its slot empty and cleared, and another character's bar stays empty.
	[Fact]
	public void EmotionOnTheBarComesBackAtTheNextLoginUnlessItIsLocked()
	{
		EmotionData emotions = GlobalResources.GLOBAL_RESOURCES.emotionData;
		var wave = new EmotionElement { emotion_no = 1 };
		var bow = new EmotionElement { emotion_no = 2 };
		emotions.elements = new[] { wave, bow };
		emotions.element_count = 2;
		try
		{
			// The bar's size comes from ShortCutManager as it wakes, after the master data loaded.
			byte[] consts = MasterDataTests.Entry("SystemDat.zip", "CConstData");
			Assert.True(GlobalResources.GLOBAL_RESOURCES.constData.create(consts, consts.Length));
			new GameObject("ShortCutManager").AddComponent<ShortCutManager>();
			var bar = new EmotionShortcut();
			bar.ShortcutSave(new EmotionShortcutData(wave), ShortcutKind.Emotion, 2, "1", 3);
			bar.ShortcutSave(new EmotionShortcutData(bow), ShortcutKind.Emotion, 4, "2", 3);
			bow.release = false;

			var next = new EmotionShortcut();
			next.LoadData(3);
			Assert.Same(wave, Assert.IsType<EmotionShortcutData>(next.shortcutData[2]).emotionEle);
			Assert.True(next.IsShortCut(wave));
			Assert.False(next.IsShortCut(bow));
			Assert.Equal((int)ShortcutKind.Non, PlayerPrefs.GetInt("3emotion_Shortcut4"));

			var other = new EmotionShortcut();
			other.LoadData(4);
			Assert.False(other.IsShortCut(wave));
		}
		finally
		{
			emotions.elements = null;
			emotions.element_count = 0;
		}
	}
}
