/*
 * Shows a modal window that lets the player spend guild points to raise one guardian's level by
 * one. Create spawns the window and stores the guardian uid, and Awake fills the fixed labels and
 * covers the screen with a click blocker. The Start coroutine fetches the guild's point balance
 * and the guardian list, works out the current level and the cost of the next one, and enables the
 * yes button only when the balance covers that cost. Clicks go through OnChildClick to
 * OnClickTask, which uses m_IsClickDisable to block re-entry. The yes path sends the level-up
 * request, shows a result message and closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ギルド守護神レベルアップウィンドウ
/// </summary>
public class GuildGuardianRaiseLvUpWindow : UiPanelControl
{
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_Msg1Label;
	[SerializeField] private UILabel m_Msg2Label;
	[SerializeField] private UILabel m_FrameLabel;
	[SerializeField] private UILabel m_YesButtonLabel;
	[SerializeField] private UILabel m_NoButtonLabel;
	[SerializeField] private BoxCollider m_Col;
	[SerializeField] private UISprite m_YesButtonSprite;
	[SerializeField] private BoxCollider m_YesButtonCol;

	private bool m_IsClickDisable = false;

	private long m_GuildPoint;

	private long m_UID;
	private GuardianData[] m_GuardianData;
	private GuardianData? m_SelectGuardianData;

	private bool m_LvUpEnable;
	private int m_Level;

	public GuildGuardianRaiseLvUpWindow()
	{
	}

	/// <summary>
	/// Use this rather than instantiating directly, so that m_UID is set before Start's guardian
	/// lookup reads it.
	/// </summary>
	public static GuildGuardianRaiseLvUpWindow Create(long uid)
	{
		var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildGuardianRaiseLvUpWindow")
			                  .GetComponent<GuildGuardianRaiseLvUpWindow>();
		obj.m_UID = uid;
		return obj;
	}

	protected override void Awake()
	{
		base.Awake();

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianRaiseLvUp);

		// The collider is twice the UI root size, so it covers the whole screen and catches clicks
		// meant for panels underneath.
		m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 2, GameSystemBase.UIRootHeight * 2, 1);
		m_FrameLabel.text = string.Empty;
		m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianRaiseLvUp);
		m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemUI2);

		var pos = gameObject.transform.position;
		// Multiplying by lossyScale.z turns the -600 offset into world units, which places the
		// window in front along z.
		pos.z = -600 * gameObject.transform.lossyScale.z;
		gameObject.transform.position = pos;

		m_Msg1Label.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianRaiseLvUpMsg1);
		m_Msg2Label.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianRaiseLvUpMsg2);

		// The yes button stays unclickable until Start has checked the point cost.
		m_YesButtonCol.enabled = false;
	}
	
	private void Delete()
	{
		Destroy(this.gameObject);
	}

	private IEnumerator Start()
	{
		List<GameObject> objects = new List<GameObject>();

		CommonUtilBase.CreateConnectDialog();
		
		yield return CommonApi.GetGuildInfoStart((info, menbers) =>
		{
			this.m_GuildPoint = info.deliveryPoint;
		}, 0, false);

		// If no guardian matches m_UID this stays null, and level-up remains disabled.
		m_SelectGuardianData = null;

		yield return CommonApi.GuildGuardianGetInfo((data) =>
		{
			this.m_GuardianData = data;

			for (int i = 0; i < m_GuardianData.Length; i++)
			{
				if (m_GuardianData[i].uid == this.m_UID)
				{
					m_SelectGuardianData = m_GuardianData[i];
					break;
				}
			}
		});

		CommonUtilBase.DeleteConnectDialog();

		this.m_LvUpEnable = false;
		if (m_SelectGuardianData.HasValue)
		{
			var lvList = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData;
			// find maps the accumulated exp to its level entry. If findFromLevel(level + 1)
			// returns null, there is no next level, so the frame label stays empty and the button
			// stays disabled.
			var lvData = lvList.find(m_SelectGuardianData.Value.exp);
			if (lvData != null)
			{
				this.m_Level = lvData.level;

				GuardianLevelsElement lvUpData = lvList.findFromLevel(lvData.level + 1);
				if (lvUpData != null)
				{
					// Example: with exp 350 and a next level at 500, reqPoint is 150. A guild
					// balance of 120 then leaves the button grey and disabled.
					var reqPoint = lvUpData.exp - m_SelectGuardianData.Value.exp;
					this.m_FrameLabel.text = string.Concat(new string[]
					{
						Module.gxn<string>( 3524507274u),
						lvData.level.ToString(),
						Module.gxl<string>( 3283741159u),
						StringTable.GetStringTable(StringTable.TableData.GuildGuardianRequiredPoint),
						CommonUtil.GetTextOfMoneyAmount( reqPoint, false),
					});
					
					//ポイントチェック
					m_LvUpEnable = m_GuildPoint >= reqPoint;
				}
			}
		}

		// Focus navigation covers only the parents of the yes and no buttons.
		objects.Add(m_YesButtonLabel.transform.parent.gameObject);
		objects.Add(m_NoButtonLabel.transform.parent.gameObject);

		//実行可能／不可の色を設定
		if (m_LvUpEnable)
		{
			m_YesButtonCol.enabled = true;
			m_YesButtonSprite.color = Color.white;
			m_YesButtonLabel.color = Color.white;
		}
		else
		{
			m_YesButtonCol.enabled = false;
			m_YesButtonSprite.color = new Color32(121, 121, 121, 255);
			m_YesButtonLabel.color = new Color32(121, 121, 121, 255);
		}

		UIFocusableComponent.CreateAndSetFocus(objects.ToArray(),
			UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}
	
	public override void OnBackKey()
	{
		// The back key is ignored while a click task is running.
		if (m_IsClickDisable == false)
		{
			Delete();
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsClickDisable == false)
		{
			// The task runs on CommonUtilBase's host, because ClickYesButton deactivates this
			// object and would otherwise stop its own coroutine.
			CommonUtilBase.StartCoroutine(OnClickTask(component));
		}
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// The flag stays set for the whole task, which blocks the back key and further clicks
		// until the server call and its message box finish.
		m_IsClickDisable = true;
		var name = component.name;
		// The clicked child is matched by GameObject name. Any other name does nothing except
		// clear the flag.
		if (name == Module.gxn<string>(4237775429u))
		{ //ウィンドウを閉じる
			Delete();
		}
		else if (name == Module.gxl<string>(2472861490u))
		{ //はい
			yield return CommonUtilBase.StartCoroutine(ClickYesButton());
		}

		m_IsClickDisable = false;
	}

	private IEnumerator ClickYesButton()
	{
		ServerApiResult result = ServerApiResult.None;

		// The window is hidden while the request runs and the message box is shown.
		gameObject.SetActive(false);

		yield return CommonApi.GuildGuardianLvUp((res) =>
		{
			result = res;
		}, this.m_UID);

		// The success text uses the m_Level captured in Start, showing the old level and m_Level +
		// 1.
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			yield return CommonApiBase.MessageBoxStart(() => { },
			                                             string.Concat(new string[]
			                                             {
				                                             StringTable.GetStringTable(StringTable.TableData.GuildGuardianRaiseLvUp),
				                                             Module.gxo<string>( 1745986608u),
				                                             m_Level.ToString(),
				                                             Module.gxp<string>( 2886515753u),
				                                             (m_Level + 1).ToString(),
				                                             Module.gxm<string>( 2912648091u),
			                                             }),
			                                             StringTable.GetStringTable(StringTable.TableData.TitleUI6), true);
		}
		else
		{
			yield return CommonApiBase.MessageBoxStart(() => { },
			                                             StringTable.GetStringTable(StringTable.TableData.GuildGuardianRaiseLvUp),
			                                             StringTable.SystemUI1, true);
		}
		// The window is shown again and then destroyed, whether the request succeeded or failed.
		gameObject.SetActive(true);

		//ウィンドウを閉じる
		this.Delete();
	}
}
