/*
 * Runs the PvP preset flow as a coroutine on a temporary GameObject that Exec creates, initializes
 * and destroys once PrestPvPExec finishes. The flow first registers and reads world-over character
 * info. If the info exists and the player confirms, it goes straight to WvW. Otherwise the player
 * picks a preset and confirms it, and the server copies it by id. Character info is then
 * registered again, the preset's skills are written as shortcuts for the returned player number,
 * and the WvW login starts.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// PvPプリセット機能管理
/// </summary>
namespace PresetPvP
{
	public class PvPPresetManager : MonoBehaviour
	{
		static PvPPresetManager inst = null;

		private NPCElement npcElement = null;

		public PvPPresetManager()
		{
		}

		public static PvPPresetManager Create(NPCElement npcElement)
		{
			GameObject gO = new GameObject();
			PvPPresetManager manager = gO.AddComponent<PvPPresetManager>();

			return manager;
		}

		/// <summary>
		/// The static inst holds the running manager only between Create and the Destroy after the
		/// coroutine, then is cleared.
		/// </summary>
		public static IEnumerator Exec(NPCElement npcElement)
		{
			inst = PvPPresetManager.Create(npcElement);
			// Init must run before PrestPvPExec, since the flow reads npcElement state stored
			// here.
			inst.Init(npcElement);

			yield return inst.StartCoroutine(inst.PrestPvPExec());

			GameObject.Destroy(inst.gameObject);
			inst = null;
		}

		public void Init(NPCElement npcElement)
		{
			this.npcElement = npcElement;
		}

		public IEnumerator PrestPvPExec()
		{
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;

			bool isOk = false;

			// 初回選択時処理
			{
				yield return CommonApi.WorldOverCharacterInfoSetStart(
					(res) =>
					{
						result = res;
					}, null, null
				);

				// Resets the flag so only the Get callback below can make it true, which needs an
				// OK result and info that has a value.
				isOk = false;

				if (result == ServerApiResult.GAMEAPIRESULT_OK)
				{
					yield return CommonApi.WorldOverCharacterInfoGetStart(
						(res, info) =>
						{
							if (res == ServerApiResult.GAMEAPIRESULT_OK)
							{
								if (info.HasValue)
								{
									isOk = true;
								}
							}
						}
					);

					if (isOk)
					{
						// ゲーム開始確認
						YesNoExec yesNoExec = YesNoExec.Create(
							(res) =>
							{
								isOk = res;
							},
							StringTable.GetStringTable(StringTable.TableData.PVP_PRESET_Start_Title),
							StringTable.GetStringTable(StringTable.TableData.PVP_PRESET_Start_Detail)
						);

						while (yesNoExec != null)
						{
							yield return null;
						}

						if (isOk)
						{
							// Ending auth and starting the WvW login here skips preset selection
							// entirely.
							GoToWvW();
							yield break;
						}
					}
				}
				else
				{
					OkWindowExec okWindowExec = OkWindowExec.Create(
						(res) =>
						{
							isOk = res;
						},
						StringTable.GetStringTable(StringTable.TableData.PVP_PRESET_Force_Title),
						StringTable.GetStringTable(StringTable.TableData.PVP_PRESET_Force_Detail)
					);

					while (okWindowExec != null)
					{
						yield return null;
					}
				}
			}

			// プリセット選択
			PresetPvPElement preset = null;
			{
				PresetMode pvpPreset = PresetMode.Create();
				pvpPreset.Init(
					(success, selectPreset) =>
					{
						isOk = success;
						preset = selectPreset;
					}
				);

				// Polls once per frame until pvpPreset converts to false; the Init callback fills
				// isOk and preset.
				while (pvpPreset)
				{
					yield return null;
				}

				if (!isOk)
				{
					yield break;
				}
			}

			// プリセットを使用しますか？
			{
				YesNoExec yesNoExec = YesNoExec.Create(
					(res) =>
					{
						isOk = res;
					},
					StringTable.GetStringTable(StringTable.TableData.PVP_PRESET_Want_Title),
					StringTable.GetStringTable(StringTable.TableData.PVP_PRESET_Want_Detail));

				while (yesNoExec != null)
				{
					yield return null;
				}

				if (!isOk)
				{
					yield break;
				}
			}

			// WvW受け付け開始
			{
				CommonUtilBase.CreateConnectDialog();

				// Sends the chosen preset's id; the response result decides whether the flow
				// continues.
				yield return NetManager.inst.ExchangePacket<PresetPvPWorldOverCopyResponsePacket>(obj =>
				{
					result = obj.result;
				},
				new PresetPvPWorldOverCopyRequestPacket(preset.id));

				// On a failed copy, shows an error window and removes the connect dialog before
				// stopping, so the dialog is not left open.
				if (result != ServerApiResult.GAMEAPIRESULT_OK)
				{
					OkWindowExec.Create(
						(res) =>
						{
						},
						StringTable.GetStringTable(StringTable.TableData.COMMON_Error_Title),
						StringTable.GetStringTable(StringTable.TableData.COMMON_Communication_Error)
					);

					CommonUtilBase.DeleteConnectDialog();
					yield break;
				}

				yield return CommonApi.WorldOverCharacterInfoSetStart((res) =>
				{
					result = res;
				}, null, null);

				if (result != ServerApiResult.GAMEAPIRESULT_OK)
				{
					CommonUtilBase.DeleteConnectDialog();
					yield break;
				}

				// The player_no from the fetched info is the character number every shortcut below
				// is saved under.
				yield return CommonApi.WorldOverCharacterInfoGetStart((res, info) =>
				{
					if (res == ServerApiResult.GAMEAPIRESULT_OK)
					{
						if (info.HasValue)
						{
							SetPresetShortCut(info.Value.player_no, preset);
						}
					}
				});
			}

			GoToWvW();

			CommonUtilBase.DeleteConnectDialog();
		}



		private void GoToWvW()
		{
			NetManager.inst.EndAuth();
			NetManager.inst.LoginWvsWStart(0);
		}

		/// <summary>
		/// Fills shortcut slots in order from 0, skipping id 93 and inserting the jump and step
		/// skills once the slot index reaches 4. Example: skills [10, 93, 11, 12, 13, 14] put 10,
		/// 11, 12 and 13 in slots 0–3, jump in 4, step in 5 and 14 in 6. Then slots 7–29 are
		/// cleared to Non.
		/// </summary>
		protected void SetPresetShortCut(int CharaNo, PresetPvPElement preset)
		{
			int setId = 0;
			foreach (int skillId in preset.skills)
			{
				if (skillId == 93)
				{
					continue;
				}

				setId = SetShortCut(setId, skillId, CharaNo);

				if (setId == 4)
				{
					SkillItemElement skill = null;
					skill = GlobalResources.GLOBAL_RESOURCES.skillItemData.Find(e => e.trigger == (int)SkillItemElement.SkillTrigger.jump);
					setId = SetShortCut(setId, skill.skill_item_no, CharaNo);

					skill = GlobalResources.GLOBAL_RESOURCES.skillItemData.Find(e => e.trigger == (int)SkillItemElement.SkillTrigger.step);
					setId = SetShortCut(setId, skill.skill_item_no, CharaNo);
				}
			}

			// Clears every remaining slot up to 29; nothing is cleared if setId is already 30 or
			// more.
			for(; setId < 30; ++setId)
			{
				ShortcutData data = new ShortcutData();
				data.kind = ShortcutKind.Non;
				ShortCutManager.m_inst.ShortcutSave<ShortcutData>(data, ShortcutKind.Non, setId, string.Empty, CharaNo);
			}
		}

		/// <summary>
		/// Returns the next free slot: trigger 8 saves as Jump, 9 as Step and 1 as Skill, while any
		/// other trigger leaves the slot unused and returns setId unchanged.
		/// </summary>
		private int SetShortCut(int setId, int skillId, int CharaNo)
		{
			SkillItemElement skill = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillId);
			if (skill != null)
			{
				ShortcutKind kind = ShortcutKind.Non;
				int trigger = skill.trigger;
				if (trigger != 8)
				{
					if (trigger == 9)
					{
						kind = ShortcutKind.Step;
					}
					else if (trigger == 1)
					{
						kind = ShortcutKind.Skill;
					}
					else
					{
						return setId;
					}
				}
				else
				{
					kind = ShortcutKind.Jump;
				}

				SkillShortcutData data = new SkillShortcutData(skillId);
				ShortCutManager.m_inst.ShortcutSave<SkillShortcutData>(data, kind, setId, skill.skill_item_no.ToString(), CharaNo);
			}

			// A skill id not found in skillItemData still advances the slot, leaving it unwritten.
			return (setId + 1);
		}
	}
}
