/*
 * Looks up a switch action record by id and builds the matching live object, then passes its
 * ISwitchAction component to dst. action_type selects the kind: 2 message text, 3 effect, 4 NPC, 5
 * sound effect, 6 BGM change; other values do nothing. A positive clear_condition keeps the result
 * around. The value 2 also attaches a SwitchActionTimer set to clear_value seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

public class SwitchActionFactory
{
	// IDからアクションを生成する
	public static void AddAction(System.Action<ISwitchAction> dst, int id)
	{
		// 元となるデータ
		SwitchActionElement element = GlobalResources.GLOBAL_RESOURCES.switchActionData.find(id);
		// 無かったら何もしない
		if (element == null)
			return;

		switch (element.action_type)
		{
		// 文章表示
		case 2:
			{
				Text text = InformTextWindow.ShowText(element.action_value, false, Color.white);
				// Value 1 only makes the text persistent. Value 2 also adds a timer; for example,
				// clear_value 30 gives TimeSpan(0,0,30), so the timer calls ClearAction after
				// thirty seconds.
				if (element.clear_condition > 0)
				{
					// 解除条件があるなら文章を残す
					InformTextWindow.SetTextPersistence(text);
					// 制限時間の場合はタイマーを付ける
					if (element.clear_condition == 2)
						text.gameObject.AddComponent<SwitchActionTimer>().SetRestTime(
							new System.TimeSpan(0, 0, element.clear_value));
				}
				// The action sits on the Text's own object so that SwitchActionMessage.ClearAction
				// can find that Text with GetComponent.
				ISwitchAction action = text.gameObject.AddComponent<SwitchActionMessage>();
				// IDを記憶させて解除をやりやすくする
				action.id = element.id;
				// Text and BGM actions reach dst before AddAction returns. The effect, NPC and
				// sound cases call dst from inside their creation callbacks.
				dst(action);
			}
			break;
		// エフェクト生成
		case 3:
			{
				// Passed to StartEffect: 10 for effects with no clear condition, 0 for effects
				// that persist or are timed.
				float effect_delay = 10f;
				if (element.clear_condition > 0)
					effect_delay = 0f;
				EffectManager.StartEffect((result) =>
				{
					// If StartEffect yields null, nothing is configured and dst is never called
					// for this id.
					if (result != null)
					{
						// エフェクトの再生場所を決める
						if (element.action_position != null)
							result.transform.position = element.action_position.Value;

						// エフェクトの角度を決める
						if (element.angle != null)
							result.transform.eulerAngles = new Vector3(0, element.angle.Value, 0);

						// Every effect is registered, so it can be cleared by id; persistent or timed
						// effects get their settings first.
						if (element.clear_condition > 0)
						{
							// エフェクトを消さないように設定にする
							result.autoDestroy = false;
							// 制限時間の場合はタイマーを付ける
							if (element.clear_condition == 2)
								result.gameObject.AddComponent<SwitchActionTimer>().SetRestTime(
									new System.TimeSpan(0, 0, element.clear_value));
						}
						// 挙動を決める為のスクリプトを追加する
						SwitchActionEffect action_effect = result.gameObject.AddComponent<SwitchActionEffect>();
						// IDを記憶させて解除をやりやすくする
						action_effect.id = element.id;
						dst(action_effect);
					}
				}, element.action_value, effect_delay, 0f);
			}
			break;
		// NPC生成
		case 4:
			{
				// NPCの生成情報
				NPCElement npc_element = GlobalResources.GLOBAL_RESOURCES.npcData.find(int.Parse(element.action_value));
				// The NPC id above is parsed from action_value, so non-numeric text throws before
				// the NPC is requested.
				NPCManager npc_manager = SceneManager.inst.gameObject.GetComponent<NPCManager>();
				// NPC生成直後に行うアクションの設定
				npc_manager.AddNewNPCStart((result) =>
				{
					// 生成場所を決める
					if (element.action_position != null)
						result.transform.position = element.action_position.Value;

					// 角度を決める
					if (element.angle != null)
						result.transform.eulerAngles = new Vector3(0, element.angle.Value, 0);

					// NPCの時間制限をかける
					if (element.clear_condition == 2)
						result.gameObject.AddComponent<SwitchActionTimer>().SetRestTime(
							new System.TimeSpan(0, 0, element.clear_value));

					// 生成された後の事後処理を行うスクリプトを追加
					SwitchActionNPC action_npc = result.gameObject.AddComponent<SwitchActionNPC>();
					// IDを記憶させて解除をやりやすくする
					action_npc.id = element.id;
					// NPCs are registered whatever their clear_condition. Only the value 2 changes
					// their setup, by adding the timer.
					dst(action_npc);
				}, npc_element);
			}
			break;
		// SE再生
		case 5:
			{
				// 場所を指定していないならプレイヤーの位置で鳴らす
				Vector3 sound_position = PlayerController.inst.transform.position;
				if (element.action_position != null)
					sound_position = element.action_position.Value;

				SoundManager.inst.AddSound((result) =>
				{
					// Sounds with a clear condition loop; every sound is registered so it can be
					// cleared by id.
					if (element.clear_condition > 0)
					{
						// 解除条件があるならループするようにする
						result.IsLoop = true;
						// 制限時間の場合はタイマーを付ける
						if (element.clear_condition == 2)
							result.gameObject.AddComponent<SwitchActionTimer>().SetRestTime(
								new System.TimeSpan(0, 0, element.clear_value));
					}
					SwitchActionSE action_se = result.gameObject.AddComponent<SwitchActionSE>();
					// IDを記憶させて解除をやりやすくする
					action_se.id = element.id;
					dst(action_se);
				}, element.action_value, sound_position, 0f);
			}
			break;
		// BGM変更
		case 6:
			{
				// A BGM change has no spawned object of its own, so a bare GameObject carries the
				// timer and the action. SwitchActionBGM.ClearAction later destroys it.
				GameObject no_sprite_object = new GameObject("ActionTimerExeTask");

				// 制限時間の場合はタイマーを付ける
				if (element.clear_condition == 2)
					no_sprite_object.AddComponent<SwitchActionTimer>().SetRestTime(
						new System.TimeSpan(0, 0, element.clear_value));

				// old_bgm_clip is read from the BGM source before BgmCrossFade starts the new
				// clip, so clearing can fade back to the earlier track.
				SwitchActionBGM action_bgm = no_sprite_object.AddComponent<SwitchActionBGM>();
				// IDを記憶させて解除をやりやすくする
				action_bgm.id = element.id;
				// 今のBGMを伝える
				action_bgm.old_bgm_clip = SoundManager.inst.BgmAudioSource.clip;
				// フェードありBGM再生
				SoundManager.inst.BgmCrossFade(element.action_value);
				// 停止に要求されたら戻せるようにしておく
				dst(action_bgm);
			}
			break;
		}
	}
}
