/*
 * Offers a novice character a one-time prompt in the lobby fields and, if accepted, moves them to
 * a configured position with a marker effect on a specific NPC. CheckJumpNPC decides whether to
 * prompt, shows a modal yes/no window, sets the shared m_isJump flag and issues a change-map
 * command with coordinates from GetJumpInfo. JumpAfter later finds the target NPC, attaches the
 * marker and clears the flag. EffectLoad can preload the marker prefab so JumpAfter usually gets
 * the effect object on its first try.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class JobNPCJampManager
{
	/// <summary>
	/// Set true only when the player accepts the prompt in CheckJumpNPC; cleared at the start of
	/// each check and at the end of JumpAfter.
	/// </summary>
	private static bool m_isJump;

	private const int NORVICE_ID = 1;
	private const string JOB_NPC_JAMP_ENTRANCE_ONE = "JobNPCJampEntrance1";
	private const string JOB_NPC_JAMP_ENTRANCE_TWO = "JobNPCJampEntrance2";
	private const string JOB_NPC_JAMP_ENTRANCE_THREE = "JobNPCJampEntrance3";
	private const string EFFECT_ID = "MARKER_W";

	/// <summary>
	/// Mutable defaults of 5 and 10, overwritten from const data on each lobby check, so later
	/// calls see the last loaded values.
	/// </summary>
	private static int MIN_LV = 5;
	private static int MAX_LV = 10;

	public static bool IsJump
	{
		get
		{
			return m_isJump;
		}
	}

	/// <summary>
	/// Takes the first NPCController in the scene whose npcType is 8, parents the marker effect to
	/// it at its local origin and registers it with SetEffectObj.
	/// </summary>
	public static IEnumerator JumpAfter()
	{
		NPCController[] npcList;

		npcList = (NPCController[])GameObject.FindObjectsOfType(typeof(NPCController));

		int count = 0;

		while (count < npcList.Length)
		{
			NPCController npcCtrl = npcList[count];

			if (npcCtrl.NpcElement.npcType == 8)
			{
				EffectElement effectElement = GlobalResources.GLOBAL_RESOURCES.effectData.find( EFFECT_ID );
				GameObject effectObject = null;

				if (effectElement != null)
				{
					effectObject = EffectManager.inst.GetEffectObject( SceneManager.inst.GetSystemEffectQualityPath( effectElement ) );

					if (effectObject != null)
					{
						effectObject.transform.parent = npcCtrl.transform;
						effectObject.transform.localPosition = Vector3.zero;
						effectObject.transform.rotation   = Quaternion.identity;
						CommonUtilBase.SetActiveRecursively( effectObject, true );

						npcCtrl.SetEffectObj(effectObject);
					}
					else
					{
						// The NPC stays inactive while the resident prefab loads, then is shown
						// again and the effect is fetched a second time.
						npcCtrl.gameObject.SetActive(false);

						yield return EffectManager.inst.LoadResidentEffectPrehabStart( effectElement );

						npcCtrl.gameObject.SetActive(true);

						effectObject = EffectManager.inst.GetEffectObject( SceneManager.inst.GetSystemEffectQualityPath( effectElement ) );

						effectObject.transform.parent = npcCtrl.transform;
						effectObject.transform.localPosition = Vector3.zero;
						effectObject.transform.rotation   = Quaternion.identity;
						CommonUtilBase.SetActiveRecursively( effectObject, true );

						npcCtrl.SetEffectObj(effectObject);
					}
				}

				// Exits after the first type-8 NPC, even when the effect element is missing, so at
				// most one NPC gets a marker.
				break;
			}

			count++;
		}

		// Reached whether or not a matching NPC existed.
		m_isJump = false;
	}

	public static IEnumerator EffectLoad()
	{
		EffectElement effectElement = GlobalResources.GLOBAL_RESOURCES.effectData.find( EFFECT_ID );
		
		if (effectElement != null)
		{
			yield return  EffectManager.inst.LoadResidentEffectPrehabStart( effectElement );
		}
	}

	public static IEnumerator CheckJumpNPC(int fieldNo, PlayerStatus ps)
	{
		YesNoWindowWithCheckBox yesno;
		System.Action<bool,bool> yesCB;

		// Per-character flag: -1 means never recorded; once it is 1, this character is never
		// prompted again.
		int novice = PlayerPrefs.GetInt( GameConstants.RECORDING_DATA_FLAG + ps.charaNo, -1 );
		JobNPCJampManager.m_isJump = false;

		if (novice == -1)
		{
			if (fieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId ||
			    fieldNo == FieldSpecialInfo.SystemFieldLobyB.fieldId ||
			    fieldNo == FieldSpecialInfo.SystemFieldLobyC.fieldId)
			{
				ConstElement minLv = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.NOVICE_CHANGE_JOB_MIN_LV);
				ConstElement maxLv = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.NOVICE_CHANGE_JOB_MAX_LV);

				if (minLv != null){ MIN_LV =  int.Parse(minLv.value[0]); }
				if (maxLv != null){ MAX_LV =  int.Parse(maxLv.value[0]); }

				// With the limits at 5 and 10: a novice at level 11 or any non-novice is flagged
				// and never asked; a novice at level 7 is prompted; a novice at level 3 is neither
				// flagged nor asked, so the check repeats later.
				if (JobNPCJampManager.MAX_LV < ps.level || ps.featureNo != NORVICE_ID)
				{
					PlayerPrefs.SetInt( GameConstants.RECORDING_DATA_FLAG + ps.charaNo, 1 );
				}

				if (JobNPCJampManager.MIN_LV <= ps.level && JobNPCJampManager.MAX_LV >= ps.level && ps.featureNo == NORVICE_ID)
				{
					bool res = false;

					// arg1 is the yes answer; arg2 is the checkbox, which suppresses future
					// prompts whatever the answer.
					yesno = YesNoWindowWithCheckBox.Create(yesCB = (arg1,arg2) =>
					{
						res = arg1;

						if(arg2)
						{
							PlayerPrefs.SetInt( GameConstants.RECORDING_DATA_FLAG + ps.charaNo, 1 );
						}
					});
					
					// Gameplay input and the main UI stay disabled until the window closes, then
					// both are restored below.
					SceneManager.invalidGamePlay = true;
					yesno.SetModal();
					UIManager.MainUIVisible = false;
					
					yesno.SetMsgLabel ( StringTable.GetStringTable( StringTable.TableData.ST_CONF_NOVICE_CHANGE_JOB_JANU_M01 ),
					                    StringTable.GetStringTable( StringTable.TableData.ST_CONF_NOVICE_CHANGE_JOB_JANU_M02 ),
					                    StringTable.GetStringTable( StringTable.TableData.ST_CONF_NOVICE_CHANGE_JOB_JANU_M03 ) );
					yesno.SetButtonLabel( StringTable.GetStringTable( StringTable.TableData.ST_CONF_NO ), StringTable.GetStringTable( StringTable.TableData.ST_CONF_YES ) );

					// A destroyed Unity object compares as false, so this waits one frame at a
					// time until the window is gone.
					while (yesno)
					{
						yield return null;
					}

					UIManager.MainUIVisible = true;
					SceneManager.invalidGamePlay = false;

					if (res)
					{
						JobNPCJampManager.m_isJump = true;

						Vector4 vector = GetJumpInfo(fieldNo);

						GameCommandApi.RequestCommand( GameCommandApi.COMMAND_CHANGE_MAP, new object[]{fieldNo, vector.x, vector.y, vector.z, vector.w});
					}
					else
					{
						JobNPCJampManager.m_isJump = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Splits the second value of the lobby's const entry on commas and parses four floats in
	/// invariant culture, so "1.5,0,-3,90" gives (1.5, 0, -3, 90). Any other field returns the zero
	/// vector.
	/// </summary>
	private static Vector4 GetJumpInfo(int fieldNo)
	{
		Vector4 returnVector = new Vector4();

		if (fieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId)
		{
			string[] vector = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.NOVICE_CHANGE_JOB_VECTOR_WORLD01).value[1].Split(',');
			
			returnVector.x = float.Parse(vector[0], CultureInfo.InvariantCulture);
			returnVector.y = float.Parse(vector[1], CultureInfo.InvariantCulture);
			returnVector.z = float.Parse(vector[2], CultureInfo.InvariantCulture);
			returnVector.w = float.Parse(vector[3], CultureInfo.InvariantCulture);
			
		}
		else if (fieldNo == FieldSpecialInfo.SystemFieldLobyB.fieldId)
		{
			string[] vector = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.NOVICE_CHANGE_JOB_VECTOR_WORLD02).value[1].Split(',');
			
			returnVector.x = float.Parse(vector[0], CultureInfo.InvariantCulture);
			returnVector.y = float.Parse(vector[1], CultureInfo.InvariantCulture);
			returnVector.z = float.Parse(vector[2], CultureInfo.InvariantCulture);
			returnVector.w = float.Parse(vector[3], CultureInfo.InvariantCulture);
			
		}
		else if (fieldNo == FieldSpecialInfo.SystemFieldLobyC.fieldId)
		{
			string[] vector = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.NOVICE_CHANGE_JOB_VECTOR_WORLD03).value[1].Split(',');
			
			returnVector.x = float.Parse(vector[0], CultureInfo.InvariantCulture);
			returnVector.y = float.Parse(vector[1], CultureInfo.InvariantCulture);
			returnVector.z = float.Parse(vector[2], CultureInfo.InvariantCulture);
			returnVector.w = float.Parse(vector[3], CultureInfo.InvariantCulture);
			
		}
		return returnVector;
	}

}
