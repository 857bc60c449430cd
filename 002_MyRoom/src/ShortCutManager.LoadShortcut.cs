/*
 * Restores one character's shortcut buttons after fetching the inventory from the server. It first
 * records the character and the field state, then takes one of three routes: default data for a
 * fresh Shortcut, a fixed layout from SetFixedShortcutData, or decoding of each saved PlayerPrefs
 * slot by its kind. Slots that don't resolve are reset and counted as invalid. That count, plus
 * whether any special-kind slot was found, decides whether defaults are applied or the player is
 * asked. dst is invoked at each of the three exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ショートカットの管理
/// </summary>
public partial class ShortCutManager : MonoBehaviour
{
	/// <summary>
	/// ショートカット情報を復元
	/// </summary>
	public IEnumerator LoadShortcut( int in_charaNo, System.Action dst )
	{
		// The previous number is kept so the check below can detect a character switch and reset
		// Mode to Normal.
		int loginCharaNo = this.loginCharaNo;
		this.loginCharaNo = in_charaNo;
		this.m_CreatingButtonNo = 0;

		// A non-null entry for the current channel field marks this field as recovery-invalid.
		RecoveryInvalidFieldElement recoveryInvalidFieldData = GlobalResources.GLOBAL_RESOURCES.recoveryInvalidFieldData.find( NetManager.inst.channelFieldNo );

		isRecoveryInvalidField = recoveryInvalidFieldData != null;

		MenuIconExec.AddIcon( MenuIconDatas.IconKind.EmotionShortCutOff );
		// The icon image is chosen from Mode as it stands before the character-switch check below.
		GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke( MenuIconDatas.IconKind.EmotionShortCutOff, Mode == ShortcutMode.Normal ? MenuIconDatas.IconKind.EmotionShortCutOff : MenuIconDatas.IconKind.EmotionShortCutOn );

		if( loginCharaNo != in_charaNo )
		{ Mode = ShortcutMode.Normal;
		} //if

		InventoryListResponsePacket inventoryListResPacket = null;
		var req = new InventoryListRequestPacket();
		// inventoryListResPacket stays null if the exchange yields nothing, and every later use
		// checks for that.
		yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>( obj => inventoryListResPacket = obj, req );

		// With no in-memory Shortcut, every slot is cleared and defaults come from the bag
		// contents, without reading any saved prefs.
		if( this.myCharaShortcut == null )
		{ this.myCharaShortcut = new Shortcut();
			int shortCutButtonNo = 0;
			while( shortCutButtonNo < SHORTCUT_MAX_COUNT )
			{ ShortcutReset( shortCutButtonNo );
				shortCutButtonNo++;
			} //while

			if( inventoryListResPacket != null )
			{ SetDefaultShortcutData( inventoryListResPacket.inBag );
			} //if

			ShortCutButtonUpdate();
			dst();
			yield break;
		} //if

		// When SetFixedShortcutData reports true, the saved per-slot prefs are skipped entirely.
		if( inventoryListResPacket != null && SetFixedShortcutData( inventoryListResPacket.inBag ) )
		{ yield return ShortcutSkillLearningCheck();
			dst();
			yield break;
		} //if

		int invalidCount = 0;
		// The prompt is possible only while the confirm flag is unset or not positive, and any
		// special-kind slot below clears it.
		bool isSpecialSwitch = PlayerPrefs.GetInt( GameConstants.SHORTCUT_DEFAULT_CONFIRM ) <= 0;
		List<SkillInstance> skillInstances = new List<SkillInstance>();

		for( int buttonNo = 0 ; buttonNo < SHORTCUT_MAX_COUNT ; ++buttonNo )
		{ byte kind = (byte)PlayerPrefs.GetInt( in_charaNo + GameConstants.SHORTCUT_SRLEVEL + buttonNo );
			string dataStr = PlayerPrefs.GetString( in_charaNo + GameConstants.SHORTCUT_VALUE + buttonNo );

			switch( (ShortcutKind)kind )
			{ default:
				{ invalidCount++;
					myCharaShortcut.ShortcutSet<ShortcutData>( buttonNo, new ShortcutData() );
				}
					break;

				case ShortcutKind.Skill:
				{ int skillItemNo = 0;
					int.TryParse( dataStr, out skillItemNo );
					SkillItemElement skillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find( skillItemNo );

					if( skillEle == null )
					{ ShortcutReset( buttonNo );
						invalidCount++;
						break;
					} //if

					// Slots holding the same skill item share one SkillInstance.
					SkillInstance skill = skillInstances.Find(
						            check => check.SkillItemNo == skillEle.skill_item_no
					             );
					if( skill == null )
					{ skill = new SkillInstance( skillEle );
						skillInstances.Add( skill );
					} //if 

					SkillShortcutData data = new SkillShortcutData( skill );
					SkillInfoCreate( skillItemNo, ref data );
					myCharaShortcut.ShortcutSet<SkillShortcutData>( buttonNo, data );

					EffectManager.inst.LoadEffectsBySkillItem( skillEle );
				}
					break;

				case ShortcutKind.Item:
				{ ItemShortcutData data = null;
					long itemId = 0L;
					if( long.TryParse( dataStr, out itemId ) )
					{ data = new ItemShortcutData( itemId );
					} //if

					// A missing inventory or an unparsable or non-positive id resets the slot.
					if( inventoryListResPacket == null || itemId <= 0 )
					{ ShortcutReset( buttonNo );
						invalidCount++;
						break;
					} //if

					ItemInfoCreate( inventoryListResPacket, itemId, ref data );

					string saveTimeStr = PlayerPrefs.GetString( in_charaNo + GameConstants.SHORCCUT_CURRENT_TIME + buttonNo, string.Empty );
					long saveTicks = 0L;
					// A saved cooldown is restored only if its wall-clock end is still ahead and
					// Time.time lies inside the saved window. For example, with start 100 and end
					// 130, the end is the save time plus 30 seconds.
					if( saveTimeStr != string.Empty && long.TryParse( saveTimeStr, out saveTicks ) )
					{ float coolStart = PlayerPrefs.GetFloat( in_charaNo + GameConstants.SHORTCUT_COOLDOWN_START + buttonNo, 0f );
						float coolEnd = PlayerPrefs.GetFloat( in_charaNo + GameConstants.SHORTCUT_COOLDOWN_END + buttonNo, 0f );
						DateTime saveTime = new DateTime( saveTicks );
						DateTime coolEndTime = saveTime.AddSeconds( coolEnd - coolStart );

						if( coolEndTime > DateTime.Now && coolStart > 0f && coolEnd > 0f && Time.time >= coolStart && Time.time <= coolEnd )
						{ data.coolStartTime = coolStart;
							data.coolEndTime = coolEnd;
						} //if
					} //if

					myCharaShortcut.ShortcutSet<ItemShortcutData>( buttonNo, data ); 
				}
					break;

				case ShortcutKind.Emotion:
				{ int emotionNo = 0;
					int.TryParse( dataStr, out emotionNo );
					EmotionElement emotionEle = GlobalResources.GLOBAL_RESOURCES.emotionData.find( emotionNo, false );

					if( emotionEle != null )
					{ EmotionShortcutData data = new EmotionShortcutData( emotionEle );
						myCharaShortcut.ShortcutSet<EmotionShortcutData>( buttonNo, data );
					}
					else
					{ ShortcutReset( buttonNo );
						invalidCount++;
					} //if
				}
					break;

				case ShortcutKind.Attack:
				case ShortcutKind.Jump:
				case ShortcutKind.Step:
				case ShortcutKind.SkillBoost:
				{ isSpecialSwitch = false;
					int specialNo = 0;
					int.TryParse( dataStr, out specialNo );
					// specialNo is cast to byte before the lookup, so values above 255 wrap.
					SkillItemElement element = GlobalResources.GLOBAL_RESOURCES.skillItemData.find( (byte)specialNo );

					if( element != null )
					{ SpecialShortcutData data = new SpecialShortcutData( element );
						myCharaShortcut.ShortcutSet<SpecialShortcutData>( buttonNo, data );
					}
					else
					{ ShortcutReset( buttonNo );
						invalidCount++;
					} //if
				}
					break;
			} //switch
		} //for all shortcut

		myEmotionCharaShortcut.LoadData( in_charaNo );

		yield return ShortcutSkillLearningCheck();

		// If every slot was invalid, defaults are applied without asking. Otherwise the dialog
		// offers Yes, which resets all slots to defaults, or No, which stores 1 so later loads
		// skip the prompt.
		if( inventoryListResPacket != null && invalidCount == SHORTCUT_MAX_COUNT )
		{ SetDefaultShortcutData( inventoryListResPacket.inBag );
		}
		else if( isSpecialSwitch )
		{ YesNoExec.Create( res =>
				{ if( res )
					{ for( int resetNo = 0 ; resetNo < SHORTCUT_MAX_COUNT ; ++resetNo )
						{ ShortcutReset( resetNo );
						} //for

						if( inventoryListResPacket != null )
						{ SetDefaultShortcutData( inventoryListResPacket.inBag );
						} //if

						ShortCutButtonUpdate();
					}
					else
					{ PlayerPrefs.SetInt( GameConstants.SHORTCUT_DEFAULT_CONFIRM, 1 );
					} //if
				},
				StringTable.GetStringTable( StringTable.TableData.SHORTCUT_DEFAULT_SET_TITLE ),
				StringTable.GetStringTable( StringTable.TableData.SHORTCUT_DEFAULT_SET_CONTENT ) ).SetPivot( UIWidget.Pivot.Left );
		} //if

		// This runs right away, before the player answers, which is why the Yes branch refreshes
		// the buttons again.
		ShortCutButtonUpdate();
		dst();
	} //LoadShortcut()
}
