/*
 * Plays UI sound effects through one 2D AudioSource held by the most recently awakened instance. A
 * SoundType is turned into a resource path by a static table built on first use, and the clip is
 * loaded and played as a one-shot at the configured UI volume. The static PlaySound methods return
 * false when there is no instance, the type has no path, UI sound is muted, or the clip fails to
 * load.
 */
using System.Collections;
using UnityEngine;

public class UISoundManager : MonoBehaviour
{
	public enum SoundType
	{
		Yes,						//"00_yes.ogg"
		No,							//"01_no.ogg"
		Title,						//"02_titlecall.ogg"
		Login,						//"03_login.ogg"
		MenuOpen,					//"04_menuopen.ogg"
		MenuClose,					//"05_menuclose.ogg"
		MenuSelect,					//"06_menuselect.ogg"
		MenuDrawer,					//"07_menudrawer.ogg"
		SendChat,					//"08_chat.ogg"
		NpcText,					//"09_talk.ogg"
		Buy,						//"10_buy.ogg"
		QuestOrder,					//"11_queston.ogg"
		QuestClear,					//"12_questclear.ogg"
		QuestResult,			    //"13_questresult.ogg"
		LevelUp,					//"14_lvchange.ogg"
		JobChange,					//"15_jobchange.ogg"
		SatusUp,					//"16_statusup.ogg"
		GuildeLine,					//"17_skillrankup.ogg"
		Sparkle,					//"18_kirakira.ogg"
		Gacha,						//"19_gacharitueru.ogg"
		BuildUp,					//"20_buildup.ogg"
		SkillLearn,					//"21_skilllearn.ogg"
		Equipment,					//"22_itemequip.ogg"
		Disarmament,				//"23_itemgetoff.ogg"
		Transport,					//"24_load.ogg"
		RareItem,					//"25_raregetitem.ogg"
		LoginBonus,					//"26_loginbonus.ogg"

		MAX_COUNT,
	}
	/// <summary>
	/// Only 21 of the 27 types are given a path; the others, such as MenuOpen or Gacha, make
	/// PlaySound(SoundType) return false.
	/// </summary>
	private static CompactDictionary<SoundType, string> _resourcePathDic = null;
	private static CompactDictionary<SoundType, string> resourcePathDic
	{
		get
		{
			if (_resourcePathDic == null)
            {
				_resourcePathDic = new CompactDictionary<SoundType, string>((int)SoundType.MAX_COUNT);
				_resourcePathDic[SoundType.Yes] = "ApplicationGlobal/Sounds/UI/00_yes";
				_resourcePathDic[SoundType.No] = "ApplicationGlobal/Sounds/UI/01_no";
				_resourcePathDic[SoundType.Title] = "ApplicationGlobal/Sounds/UI/02_titlecall";
				_resourcePathDic[SoundType.Login] = "ApplicationGlobal/Sounds/UI/03_login";
				_resourcePathDic[SoundType.MenuSelect] = "ApplicationGlobal/Sounds/UI/06_menuselect";
				_resourcePathDic[SoundType.SendChat] = "ApplicationGlobal/Sounds/UI/08_chat";
				_resourcePathDic[SoundType.NpcText] = "ApplicationGlobal/Sounds/UI/09_talk";
				_resourcePathDic[SoundType.Buy] = "ApplicationGlobal/Sounds/UI/10_buy";
				_resourcePathDic[SoundType.QuestOrder] = "ApplicationGlobal/Sounds/UI/11_queston";
				_resourcePathDic[SoundType.QuestClear] = "ApplicationGlobal/Sounds/UI/12_questclear";
				_resourcePathDic[SoundType.LevelUp] = "ApplicationGlobal/Sounds/UI/14_lvchange";
				_resourcePathDic[SoundType.JobChange] = "ApplicationGlobal/Sounds/UI/15_jobchange";
				_resourcePathDic[SoundType.SatusUp] = "ApplicationGlobal/Sounds/UI/16_statusup";
				_resourcePathDic[SoundType.GuildeLine] = "ApplicationGlobal/Sounds/UI/17_skillrankup";
				_resourcePathDic[SoundType.BuildUp] = "ApplicationGlobal/Sounds/UI/20_buildup";
				_resourcePathDic[SoundType.SkillLearn] = "ApplicationGlobal/Sounds/UI/21_skilllearn";
				_resourcePathDic[SoundType.Equipment] = "ApplicationGlobal/Sounds/UI/22_itemequip";
				_resourcePathDic[SoundType.Disarmament] = "ApplicationGlobal/Sounds/UI/23_itemgetoff";
				_resourcePathDic[SoundType.Transport] = "ApplicationGlobal/Sounds/UI/24_load";
				_resourcePathDic[SoundType.RareItem] = "ApplicationGlobal/Sounds/UI/25_raregetitem";
				_resourcePathDic[SoundType.LoginBonus] = "ApplicationGlobal/Sounds/UI/26_loginbonus";
            }
			return _resourcePathDic;
		}
	}

	/// <summary>
	/// Set in Awake, so the last instance to awaken is the one that plays; before any Awake it is
	/// null and nothing plays.
	/// </summary>
	private static UISoundManager instance { get; set; }

	private UISoundConfig soundConfig
	{
		get { return GameSystem.inst.uiSoundConfig; }
	}

	private AudioSource audioSource { get; set; }

	public static bool isPlaying
	{
		// Unity's object truth test makes this false when no instance exists or it has been
		// destroyed.
		get { return instance && instance.audioSource.isPlaying; }
	}

	void Awake()
	{
		UISoundManager.instance = this;

		// AudioSourceアタッチ
		this.audioSource = this.gameObject.AddComponent<AudioSource>();
		// A spatialBlend of 0 makes the source fully 2D, so volume does not depend on listener
		// position.
		this.audioSource.spatialBlend = 0f;        // 2D音声だぜ
		this.audioSource.priority     = 128;
	}

	public static bool PlaySound(SoundType type)
	{
		if(!UISoundManager.resourcePathDic.ContainsKey(type))
		{
			return false;
		}
		return PlaySound(UISoundManager.resourcePathDic[type]);
	}

	public static bool PlaySound(string soundPath)
	{
		return instance && instance.Play(soundPath);
	}

	private bool Play(string soundPath)
	{
		if(!soundConfig.isMuteUi)
		{
			// The clip is loaded at play time, since LoadSystem2DSound preloads only No.
			AudioClip clip = SoundManager.LoadAudioClip(soundPath, false);
			if(clip)
			{
				// PlayOneShot lets clicks in quick succession overlap instead of cutting each
				// other off.
				audioSource.PlayOneShot(clip, soundConfig.uiVolume);
				return true;
			}
		}

		return false;
	}

	// UISoundに必要な2DSoundをAWBから(再)ロードする
	public static IEnumerator LoadSystem2DSound()
	{
		// The coroutine does all its work before its first yield, so it finishes on the first
		// MoveNext.
		foreach(var pair in UISoundManager.resourcePathDic)
		{
			var soundPath = pair.Value;
			switch(pair.Key)
			{
				case SoundType.No:
					// マッチのボタンに設定してるのでLoadはNoだけでいい
					SoundManager.LoadAudioClip(soundPath, false);
					break;

				default:
					// ロードすると時間かかるだけで、再生処理は非同期で行われるのでロードはしないぞ（再生時にロードしてる）
					break;
			}
		}

		yield break;
	}
}
