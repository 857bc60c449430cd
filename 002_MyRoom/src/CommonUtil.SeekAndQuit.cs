/*
 * Static helpers that map a dual-weapon type to the equip type used for checks, push animations
 * and audio forward to a given time or to their end, and close the application after a fade or
 * after a message box. SimpleWebRequest, unless the platform setting skips it, runs one web API
 * call through the caller's MonoBehaviour and passes a single string field from the JSON reply to
 * a callback, or null when there is no usable reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;
using Torrelix;

public partial class CommonUtil : CommonApiBase
{
	/// <summary>
	/// 二刀流タイプから判定用の装備タイプを取得する
	/// </summary>
	public static byte GetCheckEquipType(byte rightEquipType, SkillItemElement.DualWeaponType dualType)
	{
		// Each of the ten dual types maps in order to a fixed code from 151 to 160; any other
		// value falls through and returns the right-hand equip type unchanged.
		switch (dualType)
		{
		case SkillItemElement.DualWeaponType.Type1:
			return 151;
		case SkillItemElement.DualWeaponType.Type2:
			return 152;
		case SkillItemElement.DualWeaponType.Type3:
			return 153;
		case SkillItemElement.DualWeaponType.Type4:
			return 154;
		case SkillItemElement.DualWeaponType.Type5:
			return 155;
		case SkillItemElement.DualWeaponType.Type6:
			return 156;
		case SkillItemElement.DualWeaponType.Type7:
			return 157;
		case SkillItemElement.DualWeaponType.Type8:
			return 158;
		case SkillItemElement.DualWeaponType.Type9:
			return 159;
		case SkillItemElement.DualWeaponType.Type10:
			return 160;
		default:
			return rightEquipType;
		}
	}

	/// <summary>
	/// 複数のアニメーションを指定時間へ進める
	/// </summary>
	public static void SeekToAnimations(UnityEngine.Animation[] components, float? time = null)
	{
		// A null array is ignored, and each null element is left to SeekToAnimation to skip.
		if (components == null)
		{
			return;
		}
		for (int i = 0; i < components.Length; i++)
		{
			SeekToAnimation(components[i], time);
		}
	}

	/// <summary>
	/// 再生中のアニメーションを指定時間へ進める（未指定なら終端）
	/// </summary>
	public static void SeekToAnimation(UnityEngine.Animation component, float? time = null)
	{
		// Unity's bool conversion also skips components that have been destroyed.
		if (!component)
		{
			return;
		}
		foreach (AnimationState state in component)
		{
			// Only states that are playing are moved; with no time given each one jumps to its own
			// length, so a 2.5 second clip is set to 2.5.
			if (component.IsPlaying(state.name))
			{
				state.time = time.HasValue ? time.Value : state.length;
			}
		}
	}

	/// <summary>
	/// オーディオを指定時間へ進める（未指定なら終端）
	/// </summary>
	public static void SeekToAudioSource(AudioSource component, float? time = null)
	{
		if (!component)
		{
			return;
		}
		component.time = time.HasValue ? time.Value : component.clip.length;
	}

	/// <summary>
	/// タイトルへ戻す
	/// </summary>
	static public IEnumerator ReturnToTitle()
	{
		CommonUtil.CleanCache();
		// The 2 second BGM fade runs while the 1.5 second screen fade is awaited, and the
		// application quits only after the screen fade.
		SoundManager.inst.BgmFadeOut(2.0f);
		yield return UGUI.FadeView.instance.FadeOutTask(1.5f);

		Application.Quit();
	}

	/// <summary>
	/// 終了確認メッセージ
	/// </summary>
	static public IEnumerator ErrorQuitMessage(string msg, string err_text)
	{
		// アプリ終了
		string caption = StringTable.SystemUI4+Module.gxm<string>(4131699938u)+msg;
		// The error detail is added to the caption only when debug logging is on.
		if (GameSystemBase.EnableDebugLog)
		{
			caption += Module.gxl<string>(636078490u)+err_text;
		}
		caption += Module.gxm<string>(2072520009u)+StringTable.SystemUI5;
		// Quit runs in the message box callback, so it happens only after the box is answered.
		yield return StartCoroutine (CommonApiBase.MessageBoxTask (()=> {
			Application.Quit();
		}, string.Empty, caption, true));
		yield break;
	}

	/// <summary>
	/// WEB-API 簡易リクエスト
	/// </summary>
	static public IEnumerator SimpleWebRequest(System.Action<string> dst ,MonoBehaviour parent)
	{
		string sendPacket = WWWUtil.GetWebAPIRequestParamBase();
		bool isError = false;
		string wwwText = null;
		string wwwError = null;

		// When the platform setting skips the call, wwwText stays null, so the error path is taken
		// and dst receives null.
		if (TorrelixSetting.Instance.IgnoreStartupWebApiAllOnPlatform == false)
        {
        	yield return parent.StartCoroutine(WWWUtil.WebAPIRequestTask(
				(string text, string error, string status) => {
					wwwText = text;
					wwwError = error;
				},
	        	GameConstants.WebAPIHttpHost, Module.gxm<string>(1090668407u), sendPacket, parent, 0, 5.0f));
		}

		// Any error string counts as failure even if text arrived; the status argument is never
		// read.
		isError = ( wwwText == null || wwwError != null );

		string jsonIconImgURL = null;
		if (isError == false)
		{
			JSONObject jsonobject = new JSONObject(wwwText);
			JSONObject WebConstant = jsonobject.GetField(Module.gxn<string>(265366497u));
			if (WebConstant != null)
			{
				jsonIconImgURL = WebConstant.str;
			}
		}
		// dst is called exactly once, with the field's string or with null.
		dst(jsonIconImgURL);
		yield break;
	}

}
