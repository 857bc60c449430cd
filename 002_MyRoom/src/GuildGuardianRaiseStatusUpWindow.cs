/*
 * Shows a window for spending a guild guardian's unallocated status points across six stats and
 * sending the result to the server. Create stores the guardian uid, and Awake wires the six
 * StatusUpBar rows to this window and labels them. Start fetches guardian and facility data, takes
 * the chosen guardian's stored stats as the baseline and fills the bars. ChangeStatusPoint
 * recomputes the points left whenever a bar changes. ClickOKButton runs a server confirm call, a
 * confirmation window and then the final server call, and m_IsClickDisable keeps clicks from
 * overlapping while it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildGuardianRaiseStatusUpWindow : StatusUpWindowBase
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_StatusPointLabel;

	[SerializeField]
	private UILabel m_StatusPointNumLabel;

	[SerializeField]
	private UILabel m_HPLabel;

	[SerializeField]
	private UILabel m_ATKLabel;

	[SerializeField]
	private UILabel m_MATKLabel;

	[SerializeField]
	private UILabel m_DEFLabel;

	[SerializeField]
	private UILabel m_MDEFLabel;

	[SerializeField]
	private UILabel m_CRILabel;

	[SerializeField]
	private StatusUpBar m_HpBar;

	[SerializeField]
	private StatusUpBar m_AtkBar;

	[SerializeField]
	private StatusUpBar m_MatkBar;

	[SerializeField]
	private StatusUpBar m_DefBar;

	[SerializeField]
	private StatusUpBar m_MdefBar;

	[SerializeField]
	private StatusUpBar m_CriBar;

	[SerializeField]
	private UISprite m_OKButtonSprite;

	[SerializeField]
	private BoxCollider m_OKButtonCol;

	/// <summary>
	/// Set for the whole of OnClickTask so back-key and child clicks are ignored until the current
	/// click has finished.
	/// </summary>
	private bool m_IsClickDisable;

	/// <summary>
	/// Set by Create before Start runs, and used both to pick the guardian in Start and as the id
	/// in both server calls.
	/// </summary>
	private long m_UID;

	private GuardianData[] m_GuardianData;

	private GuardianData? m_SelectGuardianData;

	/// <summary>
	/// Stat values the guardian had on the server when the window opened; they seed the bars and
	/// form the baseline for the points left.
	/// </summary>
	private int m_DefaultHp;

	private int m_DefaultAtk;

	private int m_DefaultMatk;

	private int m_DefaultDef;

	private int m_DefaultMdef;

	private int m_DefaultCri;

	private int m_Level;

	private string m_MobName = string.Empty;

	/// <summary>
	/// Points left when the window opened; ChangeStatusPoint enables OK only once the remaining
	/// points fall below this.
	/// </summary>
	private int m_DefaultStatusPoint;

	/// <summary>
	/// Passed on unchanged to GuildGuardianWindow.GetGuardianStatusString when the confirmation
	/// text is built.
	/// </summary>
	private FacilityData[] m_FacilityDatas;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Awake has already run when the component is returned, but Unity calls Start only later, so
	/// the uid set here is in place when Start reads it.
	/// </summary>
	public static GuildGuardianRaiseStatusUpWindow Create(long uid)
	{
		GuildGuardianRaiseStatusUpWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildGuardianRaiseStatusUpWindow").GetComponent<GuildGuardianRaiseStatusUpWindow>();
		component.m_UID = uid;
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		// Each bar gets a reference back to this window, and m_BarList keeps them in HP, ATK,
		// MATK, DEF, MDEF, CRI order.
		m_HpBar.StUpWindow = this;
		m_AtkBar.StUpWindow = this;
		m_MatkBar.StUpWindow = this;
		m_DefBar.StUpWindow = this;
		m_MdefBar.StUpWindow = this;
		m_CriBar.StUpWindow = this;
		m_BarList = new List<StatusUpBar>();
		m_BarList.Add(m_HpBar);
		m_BarList.Add(m_AtkBar);
		m_BarList.Add(m_MatkBar);
		m_BarList.Add(m_DefBar);
		m_BarList.Add(m_MdefBar);
		m_BarList.Add(m_CriBar);
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_22);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_23);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CMD_CLOSE);
		m_StatusPointLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_24);
		m_StatusPointNumLabel.text = string.Empty;
		m_HPLabel.text = StringTable.GetStringTable(StringTable.TableData.CMD_HP);
		m_ATKLabel.text = StringTable.GetStringTable(StringTable.TableData.CMD_ATK);
		m_MATKLabel.text = StringTable.GetStringTable(StringTable.TableData.CMD_MATK);
		m_DEFLabel.text = StringTable.GetStringTable(StringTable.TableData.CMD_DEF);
		m_MDEFLabel.text = StringTable.GetStringTable(StringTable.TableData.CMD_MDEF);
		m_CRILabel.text = StringTable.GetStringTable(StringTable.TableData.CMD_CRI);
		// The cap comes from the guardian level table's maximum status point rather than a fixed
		// number.
		STATUS_CAP = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.getMaxStatusPoint();
	}

	private void Delete()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private IEnumerator Start()
	{
		// The window is moved 5000 units to the right while data loads and moved back only at the
		// end; on either early exit below it stays off-screen.
		Vector3 defaultPosition = base.transform.localPosition;
		Vector3 hidePosition = defaultPosition;
		hidePosition.x += 5000f;
		base.transform.localPosition = hidePosition;
		CommonUtilBase.CreateConnectDialog();
		m_SelectGuardianData = null;
		yield return CommonApi.GuildGuardianGetInfo(delegate(GuardianData[] data)
		{
			m_GuardianData = data;
			// The selection is overwritten on each pass and the loop stops at the matching uid, so
			// if no uid matches, the last guardian in the array stays selected; an empty array
			// leaves it null.
			for (int i = 0; i < m_GuardianData.Length; i++)
			{
				m_SelectGuardianData = m_GuardianData[i];
				if (m_GuardianData[i].uid == m_UID)
				{
					break;
				}
			}
		});
		yield return CommonApi.GuildGuardianGetFacilityInfo(delegate(FacilityData[] datas)
		{
			m_FacilityDatas = datas;
		});
		CommonUtilBase.DeleteConnectDialog();
		if (!m_SelectGuardianData.HasValue)
		{
			yield break;
		}
		m_DefaultHp = m_SelectGuardianData.Value.mhp;
		m_DefaultAtk = m_SelectGuardianData.Value.atk;
		m_DefaultMatk = m_SelectGuardianData.Value.matk;
		m_DefaultDef = m_SelectGuardianData.Value.def;
		m_DefaultMdef = m_SelectGuardianData.Value.mdef;
		m_DefaultCri = m_SelectGuardianData.Value.cri;
		Monster mob = GlobalResources.GLOBAL_RESOURCES.monsterData.find(m_SelectGuardianData.Value.mob_no);
		if (mob == null)
		{
			yield break;
		}
		m_MobName = mob.monster_jname;
		GuildGuardianInfoListElement guildGuardianInfoListElement = GlobalResources.GLOBAL_RESOURCES.guildGuardianInfoListData.find(m_SelectGuardianData.Value.mob_no);
		// A missing info entry is replaced by a default instance so the per-point multipliers
		// below can still be read.
		if (guildGuardianInfoListElement == null)
		{
			guildGuardianInfoListElement = new GuildGuardianInfoListElement();
		}
		GuardianLevelsElement guardianLevelsElement = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.find(m_SelectGuardianData.Value.exp);
		if (guardianLevelsElement != null)
		{
			m_Level = guardianLevelsElement.level;
			// Free points are the level's point total minus what is already spent; for example a
			// total of 30 with stats 5+5+3+2+2+1=18 gives 12, and a negative result is clamped to
			// 0.
			int statusPoint = guardianLevelsElement.point - (m_DefaultHp + m_DefaultAtk + m_DefaultMatk + m_DefaultDef + m_DefaultMdef + m_DefaultCri);
			if (statusPoint < 0)
			{
				statusPoint = 0;
			}
			currentStatusPt = (short)statusPoint;
			m_DefaultStatusPoint = statusPoint;
		}
		// The second value is the shown stat, the monster's base value plus spent points times the
		// per-point rate; a base HP of 1000, 5 points and a rate of 20 give (int)(1000 + 5 * 20) =
		// 1100.
		m_HpBar.SetValue(m_DefaultHp, (int)((float)mob.status_mhp + (float)m_DefaultHp * guildGuardianInfoListElement.hp), 0);
		m_AtkBar.SetValue(m_DefaultAtk, (int)((float)mob.weapon_min_atk + (float)m_DefaultAtk * guildGuardianInfoListElement.atk), 0);
		m_MatkBar.SetValue(m_DefaultMatk, (int)((float)mob.weapon_min_magatk + (float)m_DefaultMatk * guildGuardianInfoListElement.matk), 0);
		m_DefBar.SetValue(m_DefaultDef, (int)((float)mob.protector_phydef + (float)m_DefaultDef * guildGuardianInfoListElement.def), 0);
		m_MdefBar.SetValue(m_DefaultMdef, (int)((float)mob.protector_magdef + (float)m_DefaultMdef * guildGuardianInfoListElement.mdef), 0);
		m_CriBar.SetValue(m_DefaultCri, (int)((float)mob.status_dex + (float)m_DefaultCri * guildGuardianInfoListElement.cri), 0);
		// Runs after the bars are set so the points-left label and the OK button state reflect the
		// baseline values.
		ChangeStatusPoint();
		SetFocus();
		base.transform.localPosition = defaultPosition;
	}

	public override void OnBackKey()
	{
		if (!m_IsClickDisable)
		{
			Delete();
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (!m_IsClickDisable)
		{
			CommonUtilBase.StartCoroutine(OnClickTask(component));
		}
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;
		string name = component.name;
		if (name == "StatusUpWindowButton002")
		{
			Delete();
		}
		else if (name == "StatusUpWindowButton001")
		{
			yield return CommonUtilBase.StartCoroutine(ClickOKButton());
		}
		m_IsClickDisable = false;
	}

	public override void UpdateStatusPt()
	{
		m_StatusPointNumLabel.text = currentStatusPt.ToString();
		// With no points left every plus button is turned off; ChangeStatusPoint then recomputes
		// the count from the bars and rewrites the label.
		if (currentStatusPt == 0)
		{
			AllOffPlusButton();
		}
		else
		{
			AllOnPlusButton();
		}
		ChangeStatusPoint();
	}

	private void ChangeStatusPoint()
	{
		// Reads m_SelectGuardianData.Value, so it must only run after Start has selected a
		// guardian.
		GuardianLevelsElement guardianLevelsElement = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.find(m_SelectGuardianData.Value.exp);
		if (guardianLevelsElement != null)
		{
			// Same sum as in Start but over the bars' current values, so the points left follow
			// each plus or minus press.
			int allocatedPoints = m_HpBar.m_NowValue + m_AtkBar.m_NowValue + m_MatkBar.m_NowValue + m_DefBar.m_NowValue + m_MdefBar.m_NowValue + m_CriBar.m_NowValue;
			int pointsLeft = guardianLevelsElement.point - allocatedPoints;
			if (pointsLeft < 0)
			{
				pointsLeft = 0;
			}
			currentStatusPt = (short)pointsLeft;
		}
		m_StatusPointNumLabel.text = currentStatusPt.ToString();
		// OK is enabled only when points were free at the start and at least one has been spent;
		// with a baseline of 12, 10 left enables it while 12 left greys it out. A baseline of 0
		// always keeps it disabled.
		if (m_DefaultStatusPoint != 0 && m_DefaultStatusPoint > currentStatusPt)
		{
			m_OKButtonLabel.color = Color.white;
			m_OKButtonSprite.color = Color.white;
			m_OKButtonCol.enabled = true;
		}
		else
		{
			m_OKButtonCol.enabled = false;
			m_OKButtonLabel.color = new Color32(121, 121, 121, byte.MaxValue);
			m_OKButtonSprite.color = new Color32(121, 121, 121, byte.MaxValue);
		}
	}

	private IEnumerator ClickOKButton()
	{
		// Starts as a failure so the error message box is shown unless the callback reports
		// success.
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		yield return CommonApi.GuildGuardianStUpConfirm(delegate(ServerApiResult res, string text)
		{
			result = res;
		}, m_UID, m_HpBar.m_NowValue, m_AtkBar.m_NowValue, m_MatkBar.m_NowValue, m_DefBar.m_NowValue, m_MdefBar.m_NowValue, m_CriBar.m_NowValue);
		if (result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			yield return CommonApiBase.MessageBoxStart(delegate
			{
			}, StringTable.GetStringTable(StringTable.TableData.GUARDIAN_22), StringTable.SystemUI1, true);
			yield break;
		}
		// The window is hidden while the confirmation window is open and shown again once that
		// window is gone, whichever answer was given.
		base.gameObject.SetActive(false);
		string guardianStatusString = m_SelectGuardianData.Value.status_text;
		if (!string.IsNullOrEmpty(guardianStatusString))
		{
			// The status preview is rebuilt from the new bar values only when the guardian already
			// has status text; otherwise the empty or null text is passed on as it is.
			guardianStatusString = GuildGuardianWindow.GetGuardianStatusString(m_SelectGuardianData.Value.status_text, m_SelectGuardianData.Value.mob_no, m_SelectGuardianData.Value.exp, m_HpBar.m_NowValue, m_AtkBar.m_NowValue, m_MatkBar.m_NowValue, m_DefBar.m_NowValue, m_MdefBar.m_NowValue, m_CriBar.m_NowValue, m_FacilityDatas, m_SelectGuardianData.Value.mhp, m_SelectGuardianData.Value.atk, m_SelectGuardianData.Value.matk, m_SelectGuardianData.Value.def, m_SelectGuardianData.Value.mdef, m_SelectGuardianData.Value.cri);
		}
		string titleText = StringTable.GetStringTable(StringTable.TableData.CHARA_LV) + m_Level.ToString() + StringTable.GetStringTable(StringTable.TableData.GUARDIAN_25) + m_MobName;
		bool isYes = false;
		GuildGuardianRaiseConfirmWindow confirm = GuildGuardianRaiseConfirmWindow.Create(delegate(bool res)
		{
			isYes = res;
		}, titleText, guardianStatusString);
		// Unity's equality check treats a destroyed object as null, so this loop waits frame by
		// frame until the confirmation window has been destroyed.
		while (confirm != null)
		{
			yield return null;
		}
		base.gameObject.SetActive(true);
		if (!isYes)
		{
			yield break;
		}
		// The final call sends the same six bar values that were confirmed above.
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult result2 = ServerApiResult.GAMEAPIRESULT_FAIL;
		yield return CommonApi.GuildGuardianStUp(delegate(ServerApiResult res)
		{
			result2 = res;
		}, m_UID, m_HpBar.m_NowValue, m_AtkBar.m_NowValue, m_MatkBar.m_NowValue, m_DefBar.m_NowValue, m_MdefBar.m_NowValue, m_CriBar.m_NowValue);
		CommonUtilBase.DeleteConnectDialog();
		// The generic system message is used unless the server reports success; either way the
		// window is closed after the message box.
		string resultMsg = StringTable.SystemUI1;
		if (result2 == ServerApiResult.GAMEAPIRESULT_OK)
		{
			resultMsg = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_27);
		}
		yield return CommonApiBase.MessageBoxStart(delegate
		{
		}, StringTable.GetStringTable(StringTable.TableData.GUARDIAN_22), resultMsg, true);
		Delete();
	}

	private void SetFocus()
	{
		// SetFocusLink creates the focus component again and assigns it to m_FocusCom, so the link
		// table is applied to that second instance.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		SetFocusLink();
		m_FocusCom.enableDisabledColMove = true;
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_HpBar.PlusButtonObj);
		list.Add(m_HpBar.MinusButtonObj);
		list.Add(m_AtkBar.PlusButtonObj);
		list.Add(m_AtkBar.MinusButtonObj);
		list.Add(m_MatkBar.PlusButtonObj);
		list.Add(m_MatkBar.MinusButtonObj);
		list.Add(m_DefBar.PlusButtonObj);
		list.Add(m_DefBar.MinusButtonObj);
		list.Add(m_MdefBar.PlusButtonObj);
		list.Add(m_MdefBar.MinusButtonObj);
		list.Add(m_CriBar.PlusButtonObj);
		list.Add(m_CriBar.MinusButtonObj);
		list.Add(m_OKButtonCol.gameObject);
		// The Close button is taken to be the parent object of its label.
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}

	private void SetFocusLink()
	{
		GameObject okButton = m_OKButtonCol.gameObject;
		GameObject closeButton = m_CloseButtonLabel.transform.parent.gameObject;
		GameObject hpPlus = m_HpBar.PlusButtonObj;
		GameObject hpMinus = m_HpBar.MinusButtonObj;
		GameObject atkPlus = m_AtkBar.PlusButtonObj;
		GameObject atkMinus = m_AtkBar.MinusButtonObj;
		GameObject matkPlus = m_MatkBar.PlusButtonObj;
		GameObject matkMinus = m_MatkBar.MinusButtonObj;
		GameObject defPlus = m_DefBar.PlusButtonObj;
		GameObject defMinus = m_DefBar.MinusButtonObj;
		GameObject mdefPlus = m_MdefBar.PlusButtonObj;
		GameObject mdefMinus = m_MdefBar.MinusButtonObj;
		GameObject criPlus = m_CriBar.PlusButtonObj;
		GameObject criMinus = m_CriBar.MinusButtonObj;
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		// Default movement is turned off, so focus moves only along the links added below.
		m_FocusCom.disableDefaultMove = true;
		m_FocusCom.SetCancelButtonChange(closeButton);
		// Each entry names an item and four neighbours: plus and minus of a row point to each
		// other in the last two slots, the rows chain HP to CRI through the middle two slots, and
		// the top and bottom rows connect through the Close and OK buttons.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(hpPlus, closeButton, atkPlus, hpMinus, hpMinus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(hpMinus, okButton, atkMinus, hpPlus, hpPlus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(atkPlus, hpPlus, matkPlus, atkMinus, atkMinus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(atkMinus, hpMinus, matkMinus, atkPlus, atkPlus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(matkPlus, atkPlus, defPlus, matkMinus, matkMinus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(matkMinus, atkMinus, defMinus, matkPlus, matkPlus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(defPlus, matkPlus, mdefPlus, defMinus, defMinus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(defMinus, matkMinus, mdefMinus, defPlus, defPlus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(mdefPlus, defPlus, criPlus, mdefMinus, mdefMinus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(mdefMinus, defMinus, criMinus, mdefPlus, mdefPlus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(criPlus, mdefPlus, closeButton, criMinus, criMinus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(criMinus, mdefMinus, okButton, criPlus, criPlus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(okButton, criMinus, hpMinus, closeButton, closeButton));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeButton, criPlus, hpPlus, okButton, okButton));
		m_FocusCom.enableDisabledColMove = true;
	}
}
