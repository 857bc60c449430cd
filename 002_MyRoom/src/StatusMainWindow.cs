/*
 * Shows the character's status screen (level, experience, HP/SP, attack and defence, base stats
 * and their corrections, inspection value and rank) in one of two modes: a live view of the
 * server's current stats, or a simulate mode that previews stat allocations held in m_diffStatus.
 * Init fetches a packet through GetStatusInfo and passes it to SetStatusText, which compares it
 * against the baseline packet kept on the manager to colour changed values. Clicks arrive by child
 * name in ClickTask and either apply the allocation, open the pet status, feed and food windows,
 * open the help book, or close. A tutorial state on the manager moves a guide finger between the
 * buttons and is advanced by the click and apply handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatusMainWindow : UiPanelControl
{
	/// <summary>
	/// Five base stats held as shorts; used both for absolute values (m_Status) and for per-stat
	/// deltas (m_diffStatus).
	/// </summary>
	public struct StatusValue
	{
		public short STR;

		public short INT;

		public short VIT;

		public short MEN;

		public short DEX;
	}

	/// <summary>
	/// Outcome of the feed pre-check in ClickPetFeedButtonResult; only OK opens the food chooser.
	/// </summary>
	private enum PetFeedState
	{
		OK,
		MaxLv,
		NoFeedItem
	}

	/// <summary>
	/// Must be set through SetManager before Start and Init run, because both read
	/// m_Mane.m_TextDict and the tutorial state.
	/// </summary>
	private StatusWindowManager m_Mane;

	private float updateTime;

	/// <summary>
	/// Unspent stat points, taken from the server packet only outside simulate mode or set through
	/// SetStatusPt.
	/// </summary>
	public short m_StatusPt;

	/// <summary>
	/// Base stats from the last non-simulated fetch; simulate mode leaves it unchanged so it keeps
	/// the pre-allocation values.
	/// </summary>
	public StatusValue m_Status;

	/// <summary>
	/// Per-stat allocation deltas, sent both to the simulation call and to the apply request.
	/// </summary>
	public StatusValue m_diffStatus;

	public short m_diffStatusPt;

	[SerializeField]
	private UILabel m_HPLabel;

	[SerializeField]
	private UILabel m_SPLabel;

	[SerializeField]
	private UILabel m_ATKLabel;

	[SerializeField]
	private UILabel m_DEFLabel;

	[SerializeField]
	private UILabel m_MATKLabel;

	[SerializeField]
	private UILabel m_MDEFLabel;

	[SerializeField]
	private UILabel m_HITLabel;

	[SerializeField]
	private UILabel m_STRLabel;

	[SerializeField]
	private UILabel m_INTLabel;

	[SerializeField]
	private UILabel m_VITLabel;

	[SerializeField]
	private UILabel m_MENLabel;

	[SerializeField]
	private UILabel m_DEXLabel;

	[SerializeField]
	private UILabel m_HeaderATKLabel;

	[SerializeField]
	private UILabel m_HeaderDEFLabel;

	[SerializeField]
	private UILabel m_HeaderMATKLabel;

	[SerializeField]
	private UILabel m_HeaderMDEFLabel;

	[SerializeField]
	private UILabel m_HeaderHITLabel;

	[SerializeField]
	private UILabel m_HeaderSTRLabel;

	[SerializeField]
	private UILabel m_HeaderINTLabel;

	[SerializeField]
	private UILabel m_HeaderVITLabel;

	[SerializeField]
	private UILabel m_HeaderMENLabel;

	[SerializeField]
	private UILabel m_HeaderDEXLabel;

	[SerializeField]
	private UILabel m_revisionSTRLabel;

	[SerializeField]
	private UILabel m_revisionINTLabel;

	[SerializeField]
	private UILabel m_revisionVITLabel;

	[SerializeField]
	private UILabel m_revisionMENLabel;

	[SerializeField]
	private UILabel m_revisionDEXLabel;

	[SerializeField]
	private UILabel m_operatorSTRLabel;

	[SerializeField]
	private UILabel m_operatorINTLabel;

	[SerializeField]
	private UILabel m_operatorVITLabel;

	[SerializeField]
	private UILabel m_operatorMENLabel;

	[SerializeField]
	private UILabel m_operatorDEXLabel;

	[SerializeField]
	private GameObject m_StatUpLabel;

	[SerializeField]
	private GameObject m_StatusUpButton;

	[SerializeField]
	private UILabel m_InspectionLabel;

	[SerializeField]
	private UILabel m_InspectionInputLabel;

	[SerializeField]
	private UILabel m_InspectionRankLabel;

	[SerializeField]
	private GameObject m_BaseLvLabel;

	[SerializeField]
	private GameObject m_BaseLvExpLabel;

	[SerializeField]
	private GameObject m_JobLvExpLabel;

	[SerializeField]
	private UILabel m_JobLabel;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_StatusPtLabel;

	[SerializeField]
	private UILabel m_StatusUpButtonLabel;

	[SerializeField]
	private GameObject m_helpBookButton;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_PetButtonLabel;

	[SerializeField]
	private UILabel m_JobNameLabel;

	/// <summary>
	/// True while previewing an allocation; it switches button labels, colouring rules, close
	/// behaviour and what the status button does.
	/// </summary>
	private bool m_isSimulate;

	private int dpMax;

	private HelpBookElement helpBookElement;

	private GameObject guideFingerObj;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Bracketed hex colour codes used inline in label text; blue marks a simulated increase,
	/// yellow a field or level-sync correction, and white resets the colour after the value.
	/// </summary>
	private readonly string blueFont = "[255EFF]";

	private readonly string whiteFont = "[FFFFFF]";

	private readonly string yellowFont = "[FFE500]";

	protected override void Awake()
	{
		base.Awake();
		// Adds a UiComponentControl to a child found by name and gives it this panel as
		// panelControll.
		base.transform.Find(Module.gxp<string>(2036074575u)).gameObject.AddComponent<UiComponentControl>().panelControll = this;
		ContentInviteElement? contInviteElem = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.StatusMainWindow);
		// The help book is looked up only when this window has an enabled content-invite entry;
		// with no element the help button is hidden and OnClickHelpBook does nothing.
		if (contInviteElem.HasValue && contInviteElem.Value.isEnable)
		{
			helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contInviteElem.Value.help_book_id);
		}
		if (helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
		// The status-up button starts greyed and unclickable; Init enables it only when points are
		// available.
		StatusUpButtonOff();
		SetFocus();
	}

	private IEnumerator Start()
	{
		// Init is started but not awaited, so SetText and the DP_MAX lookup run before the network
		// fetch finishes.
		IsPetButton();
		StartCoroutine(Init(false));
		SetText();
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DP_MAX);
		if (constElement != null)
		{
			int value;
			// dpMax stays 0 when the constant is missing or its first value is not an integer.
			if (int.TryParse(constElement.value[0], out value))
			{
				dpMax = value;
			}
		}
		yield break;
	}

	private void SetText()
	{
		m_TitleLabel.text = PlayerController.inst.fieldPlayer.playerName;
		m_HeaderSTRLabel.text = StringTable.GetStringTable((StringTable.TableData)1292);
		m_HeaderDEXLabel.text = StringTable.GetStringTable((StringTable.TableData)1296);
		m_InspectionLabel.text = m_Mane.m_TextDict[3];
		m_JobNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1334);
		m_HeaderDEFLabel.text = StringTable.GetStringTable((StringTable.TableData)1299);
		m_HeaderMENLabel.text = StringTable.GetStringTable((StringTable.TableData)1295);
		m_HeaderVITLabel.text = StringTable.GetStringTable((StringTable.TableData)1294);
		m_HeaderINTLabel.text = StringTable.GetStringTable((StringTable.TableData)1293);
		m_StatusPtLabel.text = m_Mane.m_TextDict[0];
		m_HeaderATKLabel.text = StringTable.GetStringTable((StringTable.TableData)1297);
		m_StatusUpButtonLabel.text = m_Mane.m_TextDict[1];
		m_HeaderMATKLabel.text = StringTable.GetStringTable((StringTable.TableData)1298);
		m_HeaderMDEFLabel.text = StringTable.GetStringTable((StringTable.TableData)1300);
		m_HeaderHITLabel.text = StringTable.GetStringTable((StringTable.TableData)1301);
	}

	/// <summary>
	/// Only the mode flag decides which labels and buttons are shown. The connect dialog stays up
	/// for the whole fetch, then the fetched packet fills the labels, the status-up button state is
	/// set, and the tutorial finger and focus list are refreshed.
	/// </summary>
	public IEnumerator Init(bool _isSimulate)
	{
		m_isSimulate = _isSimulate;
		if (!m_isSimulate)
		{
			m_CloseButtonLabel.text = m_Mane.m_TextDict[2];
			m_PetButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4005);
			IsPetButton();
		}
		else
		{
			// In simulate mode the pet button is relabelled and force-enabled, even in WvW or with
			// no pet, because ClickStatusButton routes this mode to ApplyStatus instead of the pet
			// window.
			m_CloseButtonLabel.text = m_Mane.m_TextDict[5];
			m_PetButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1330);
			m_PetButtonLabel.color = Color.white;
			m_PetButtonLabel.transform.parent.transform.Find("On").GetComponent<UISprite>().color = Color.white;
			m_PetButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
		CommonUtilBase.CreateConnectDialog();
		ChrStatResponsePacket resPacket = null;
		yield return GetStatusInfo(delegate(ChrStatResponsePacket _res)
		{
			resPacket = _res;
		});
		CommonUtilBase.DeleteConnectDialog();
		SetStatusText(resPacket);
		if (m_isSimulate)
		{
			m_StatusUpButton.SetActive(false);
		}
		else
		{
			m_StatusUpButton.SetActive(true);
			// WvW always greys the button. Otherwise it is enabled only for more than zero points;
			// at zero or less nothing changes here, so it keeps its previous state, which Awake
			// set to off.
			if (StatusWindowManager.Inst != null && StatusWindowManager.Inst.IsWvW)
			{
				StatusUpButtonOff();
			}
			else if (m_StatusPt > 0)
			{
				StatusUpButtonOn();
			}
		}
		// With no points left, a tutorial waiting at STATUS_UP is finished (DONE) instead of
		// showing a finger on a button that cannot be used.
		if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.STATUS_UP && m_StatusPt <= 0)
		{
			m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.DONE;
		}
		else
		{
			TutorialGuideFingerSetting(m_Mane.tutorialState, m_isSimulate);
		}
		// Focus parts are reset after the button states change so navigation matches what is now
		// active.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// Produces one packet through the callback. In simulate mode it makes two calls in order: a
	/// zero-delta call whose result becomes the manager's baseline m_StatusPacket, then a call with
	/// m_diffStatus whose result is returned. WvW makes a single zero-delta call with the last flag
	/// set and uses its result as both. Otherwise a plain stat request serves as both.
	/// </summary>
	private IEnumerator GetStatusInfo(Action<ChrStatResponsePacket> res)
	{
		if (m_isSimulate)
		{
			yield return CommonApi.CalcChangeStatusStart(delegate(StatusApplyResponsepPacket.Result arg1, ChrStatResponsePacket arg2)
			{
				m_Mane.m_StatusPacket = arg2;
			}, 0, 0, 0, 0, 0, false);
			yield return CommonApi.CalcChangeStatusStart(delegate(StatusApplyResponsepPacket.Result arg1, ChrStatResponsePacket arg2)
			{
				res(arg2);
			}, m_diffStatus.DEX, m_diffStatus.STR, m_diffStatus.INT, m_diffStatus.MEN, m_diffStatus.VIT, false);
		}
		else if (StatusWindowManager.Inst != null && StatusWindowManager.Inst.IsWvW)
		{
			yield return CommonApi.CalcChangeStatusStart(delegate(StatusApplyResponsepPacket.Result arg1, ChrStatResponsePacket arg2)
			{
				m_Mane.m_StatusPacket = arg2;
				res(arg2);
			}, 0, 0, 0, 0, 0, true);
		}
		else
		{
			yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(delegate(ChrStatResponsePacket obj)
			{
				m_Mane.m_StatusPacket = obj;
				res(obj);
			}, new ChrStatRequestPacket());
		}
	}

	private string GetInspDispText(bool isDisplay)
	{
		if (isDisplay)
		{
			return m_Mane.m_TextDict[15];
		}
		return m_Mane.m_TextDict[16];
	}

	/// <summary>
	/// Outside simulate mode the value is returned as plain text. In simulate mode it is tinted
	/// blue only when it rose, e.g. baseSta 55 against origSta 50 passes the blue tag, 55 and the
	/// white tag to the format string, while 50 against 50 returns "50".
	/// </summary>
	private string ColorJudge(int baseSta, int origSta)
	{
		if (m_isSimulate)
		{
			if (baseSta > origSta)
			{
				return string.Format(Module.gxl<string>(253694133u), blueFont, baseSta, whiteFont);
			}
		}
		return baseSta.ToString();
	}

	private string ColorJudge(short baseSta, short origSta)
	{
		if (m_isSimulate)
		{
			if (baseSta > origSta)
			{
				return string.Format(Module.gxn<string>(2223558142u), blueFont, baseSta, whiteFont);
			}
		}
		return baseSta.ToString();
	}

	/// <summary>
	/// Same simulate rule as above, but outside simulate mode a true isCorrection passes the yellow
	/// tag instead, regardless of whether the value changed.
	/// </summary>
	private string ColorJudge(short baseSta, short origSta, bool isCorrection)
	{
		if (m_isSimulate)
		{
			if (baseSta > origSta)
			{
				return string.Format(Module.gxp<string>(877221967u), blueFont, baseSta, whiteFont);
			}
			return baseSta.ToString();
		}
		if (isCorrection)
		{
			return string.Format(Module.gxo<string>(3805051546u), yellowFont, baseSta, whiteFont);
		}
		return baseSta.ToString();
	}

	private string ColorJudge(int baseSta, int origSta, bool isCorrection)
	{
		if (m_isSimulate)
		{
			if (baseSta > origSta)
			{
				return string.Format(Module.gxl<string>(253694133u), blueFont, baseSta, whiteFont);
			}
			return baseSta.ToString();
		}
		if (isCorrection)
		{
			return string.Format(Module.gxo<string>(3805051546u), yellowFont, baseSta, whiteFont);
		}
		return baseSta.ToString();
	}

	/// <summary>
	/// Writes one of two operator strings into operLabel according to the sign and returns the
	/// magnitude, e.g. -3 gives "3". The product is computed as int, so short.MinValue becomes
	/// 32768 without overflow. Zero counts as non-negative.
	/// </summary>
	private string ReturnRevisionStatus(short param, UILabel operLabel)
	{
		if (param >= 0)
		{
			operLabel.text = Module.gxp<string>(361305430u);
			return param.ToString();
		}
		operLabel.text = Module.gxn<string>(2062112669u);
		int num = param * -1;
		return num.ToString();
	}

	/// <summary>
	/// statusPacket is the baseline used for colour comparison. Outside simulate mode it is the
	/// same packet as _resPacket, so only the correction flags can tint values.
	/// </summary>
	private void SetStatusText(ChrStatResponsePacket _resPacket)
	{
		m_BaseLvLabel.GetComponent<UILabel>().text = _resPacket.inBaseLv.ToString();
		// Remaining experience to the next level, e.g. need 1000 and now 750 shows 250.
		long restExp = _resPacket.inNeedExp - _resPacket.inNowExp;
		m_BaseLvExpLabel.GetComponent<UILabel>().text = restExp.ToString();
		m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(_resPacket.inJobNo);
		m_JobLvExpLabel.GetComponent<UILabel>().text = _resPacket.inJobNowExp.ToString();
		ChrStatResponsePacket statusPacket = m_Mane.m_StatusPacket;
		if (!m_isSimulate)
		{
			m_StatusPt = _resPacket.inStatPt;
			m_StatUpLabel.GetComponent<UILabel>().text = _resPacket.inStatPt.ToString();
		}
		m_HPLabel.text = string.Format(Module.gxp<string>(4238325914u), _resPacket.inHP, ColorJudge(_resPacket.inMaxHP, statusPacket.inMaxHP, _resPacket.field_change_max_hp));
		m_SPLabel.text = string.Format(Module.gxm<string>(2738404795u), _resPacket.inSP, ColorJudge(_resPacket.inMaxSP, statusPacket.inMaxSP, _resPacket.field_change_max_sp));
		// ATK, MATK, DEF and MDEF each show two values through one format string; the yellow flag
		// is set when either the field-change flag for that value or the matching level-sync flag
		// is true.
		m_ATKLabel.text = string.Format(Module.gxo<string>(1328721197u), ColorJudge(_resPacket.inMinATK, statusPacket.inMinATK, _resPacket.field_change_min_physics_atk || _resPacket.IsLevelSyncAtk), ColorJudge(_resPacket.inMaxATK, statusPacket.inMaxATK, _resPacket.field_change_max_physics_atk || _resPacket.IsLevelSyncAtk));
		m_MATKLabel.text = string.Format(Module.gxp<string>(1682349030u), ColorJudge(_resPacket.inMinMATK, statusPacket.inMinMATK, _resPacket.field_change_min_magic_atk || _resPacket.IsLevelSyncMatk), ColorJudge(_resPacket.inMaxMATK, statusPacket.inMaxMATK, _resPacket.field_change_max_magic_atk || _resPacket.IsLevelSyncMatk));
		m_DEFLabel.text = string.Format(Module.gxl<string>(2189707069u), ColorJudge(_resPacket.inAddPhysicDEF, statusPacket.inAddPhysicDEF, _resPacket.field_change_add_physics_def || _resPacket.IsLevelSyncDef), ColorJudge(_resPacket.inMultiplePhysicDEF, statusPacket.inMultiplePhysicDEF, _resPacket.field_change_mul_physics_def || _resPacket.IsLevelSyncDef));
		m_MDEFLabel.text = string.Format(Module.gxp<string>(2794599959u), ColorJudge(_resPacket.inAddMagicDEF, statusPacket.inAddMagicDEF, _resPacket.field_change_add_magic_def || _resPacket.IsLevelSyncMdef), ColorJudge(_resPacket.inMultipleMagicDEF, statusPacket.inMultipleMagicDEF, _resPacket.field_change_mul_magic_def || _resPacket.IsLevelSyncMdef));
		m_HITLabel.text = ColorJudge(_resPacket.inHIT, statusPacket.inHIT, _resPacket.IsLevelSyncHit);
		if (!m_isSimulate)
		{
			m_Status.STR = _resPacket.inBaseSTR;
			m_Status.INT = _resPacket.inBaseINT;
			m_Status.VIT = _resPacket.inBaseVIT;
			m_Status.MEN = _resPacket.inBaseMEN;
			m_Status.DEX = _resPacket.inBaseDEX;
		}
		// Stat labels use the two-argument ColorJudge, so corrections never turn them yellow;
		// corrections appear in the separate revision labels below.
		m_STRLabel.text = ColorJudge(_resPacket.inBaseSTR, statusPacket.inBaseSTR);
		m_VITLabel.text = ColorJudge(_resPacket.inBaseVIT, statusPacket.inBaseVIT);
		m_INTLabel.text = ColorJudge(_resPacket.inBaseINT, statusPacket.inBaseINT);
		m_MENLabel.text = ColorJudge(_resPacket.inBaseMEN, statusPacket.inBaseMEN);
		m_DEXLabel.text = ColorJudge(_resPacket.inBaseDEX, statusPacket.inBaseDEX);
		m_revisionSTRLabel.text = ReturnRevisionStatus(_resPacket.inRevisionSTR, m_operatorSTRLabel);
		m_revisionINTLabel.text = ReturnRevisionStatus(_resPacket.inRevisionINT, m_operatorINTLabel);
		m_revisionVITLabel.text = ReturnRevisionStatus(_resPacket.inRevisionVIT, m_operatorVITLabel);
		m_revisionMENLabel.text = ReturnRevisionStatus(_resPacket.inRevisionMEN, m_operatorMENLabel);
		m_revisionDEXLabel.text = ReturnRevisionStatus(_resPacket.inRevisionDEX, m_operatorDEXLabel);
		m_InspectionInputLabel.text = string.Format(Module.gxm<string>(3901439508u), CommonUtil.GetTextOfMoneyAmount(_resPacket.Inspection, false), GetInspDispText(_resPacket.InspectionDisplay));
		// Ranks 1 to 100 are shown as a rank with text 17; anything outside that range, such as 0
		// or 150, falls back to the rank rate with text 18.
		if (_resPacket.InspectionRank < 1 || _resPacket.InspectionRank > 100)
		{
			m_InspectionRankLabel.text = string.Format(m_Mane.m_TextDict[18], _resPacket.InspectionRankRate);
		}
		else
		{
			m_InspectionRankLabel.text = string.Format(m_Mane.m_TextDict[17], _resPacket.InspectionRank);
		}
	}

	/// <summary>
	/// Sends the m_diffStatus allocation (same DEX, STR, INT, MEN, VIT order) and shows a modal OK
	/// window whose texts depend on inResult. During the REFLECTION tutorial step, a zero result
	/// sets the state back to STATUS_UP and any other result moves it to CLOSE. The coroutine waits
	/// until the OK window deactivates, destroys it, then asks the manager to change the main view.
	/// </summary>
	private IEnumerator ApplyStatus()
	{
		StatusApplyResponsepPacket respacket = null;
		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket<StatusApplyResponsepPacket>(delegate(StatusApplyResponsepPacket obj)
		{
			respacket = obj;
		}, new StatusApplyRequestPacket(m_diffStatus.DEX, m_diffStatus.STR, m_diffStatus.INT, m_diffStatus.MEN, m_diffStatus.VIT));
		CommonUtilBase.DeleteConnectDialog();
		// The guide finger is removed before the modal opens while in the REFLECTION step.
		if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.REFLECTION)
		{
			if (guideFingerObj)
			{
				UnityEngine.Object.Destroy(guideFingerObj);
			}
		}
		GameObject okWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxo<string>(928981991u));
		OKWindow oKWindow = okWindow.AddComponent<OKWindow>();
		oKWindow.SetModal();
		oKWindow.SetButtonText(m_Mane.m_TextDict[14]);
		if (respacket.inResult == 0)
		{
			oKWindow.SetText(m_Mane.m_TextDict[12], m_Mane.m_TextDict[13]);
			if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.REFLECTION)
			{
				m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.STATUS_UP;
			}
		}
		else
		{
			UISoundManager.PlaySound(UISoundManager.SoundType.SatusUp);
			oKWindow.SetText(m_Mane.m_TextDict[10], m_Mane.m_TextDict[11]);
			if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.REFLECTION)
			{
				m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.CLOSE;
			}
		}
		yield return new WaitWhile(() => okWindow.activeSelf);
		UnityEngine.Object.DestroyImmediate(okWindow);
		m_Mane.ChangeMain();
	}

	public void SetManager(StatusWindowManager in_WindowMane)
	{
		m_Mane = in_WindowMane;
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(ClickTask(component));
	}

	/// <summary>
	/// Dispatches on the clicked child's name; unmatched names do nothing. For the status button
	/// the coroutine waits on ClickStatusButton, which is a single frame when it returns null.
	/// </summary>
	private IEnumerator ClickTask(GameObject component)
	{
		string name = component.name;
		if (name == null)
		{
			yield break;
		}
		if (name == Module.gxo<string>(3809171187u))
		{
			yield return ClickStatusButton();
		}
		else if (name == Module.gxn<string>(2610862332u))
		{
			ClickClose();
		}
		else if (name == Module.gxp<string>(484100802u))
		{
			ClickStatusUpButton();
		}
		else if (name == Module.gxl<string>(633066347u))
		{
			OnClickHelpBook();
		}
	}

	public override void OnBackKey()
	{
		ClickClose();
	}

	/// <summary>
	/// In simulate mode this applies the allocation and returns its coroutine to wait on; otherwise
	/// it opens the pet status window and returns null.
	/// </summary>
	private Coroutine ClickStatusButton()
	{
		if (m_isSimulate)
		{
			return StartCoroutine(ApplyStatus());
		}
		ClickPetButton();
		return null;
	}

	private void OnClickHelpBook()
	{
		if (helpBookElement == null)
		{
			return;
		}
		// The panel is hidden while the help content is open and reactivated by the close
		// callback.
		base.gameObject.SetActive(false);
		HelpContentExec.Create(delegate
		{
			this.gameObject.SetActive(true);
		}, helpBookElement);
	}

	/// <summary>
	/// Also used by the back key. A live view closes every status window; simulate mode returns to
	/// the allocation screen through ChangeStatusUp(true).
	/// </summary>
	private void ClickClose()
	{
		if (!m_isSimulate)
		{
			m_Mane.CloseAll();
		}
		else
		{
			m_Mane.ChangeStatusUp(true);
		}
	}

	/// <summary>
	/// Moves the tutorial from STATUS_UP to CONFIRMATION before opening the allocation screen with
	/// ChangeStatusUp(false).
	/// </summary>
	private void ClickStatusUpButton()
	{
		if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.STATUS_UP)
		{
			m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.CONFIRMATION;
		}
		m_Mane.ChangeStatusUp(false);
	}

	/// <summary>
	/// Off greys the "On" child sprite, while On whitens the same "On" child sprite.
	/// </summary>
	private void StatusUpButtonOff()
	{
		m_StatusUpButton.GetComponent<BoxCollider>().enabled = false;
		GameObject gameObject = m_StatusUpButton.transform.Find("On").gameObject;
		if (m_StatusUpButtonLabel != null)
		{
			m_StatusUpButtonLabel.color = Color.gray;
		}
		gameObject.GetComponent<UISlicedSprite>().color = Color.gray;
	}

	private void StatusUpButtonOn()
	{
		m_StatusUpButton.GetComponent<BoxCollider>().enabled = true;
		GameObject gameObject = m_StatusUpButton.transform.Find("On").gameObject;
		gameObject.GetComponent<UISlicedSprite>().color = Color.white;
		if (m_StatusUpButtonLabel != null)
		{
			m_StatusUpButtonLabel.color = Color.white;
		}
	}

	/// <summary>
	/// Only exactly zero greys the button; any other value, including a negative one, enables it.
	/// </summary>
	public void SetStatusPt(short in_Pt)
	{
		m_StatusPt = in_Pt;
		m_StatUpLabel.GetComponent<UILabel>().text = m_StatusPt.ToString();
		if (m_StatusPt == 0)
		{
			StatusUpButtonOff();
		}
		else
		{
			StatusUpButtonOn();
		}
	}

	/// <summary>
	/// The pet button is enabled only outside WvW with a pet taken. With no manager instance the
	/// button is left unchanged.
	/// </summary>
	private void IsPetButton()
	{
		if (StatusWindowManager.Inst == null)
		{
			return;
		}
		if (!StatusWindowManager.Inst.IsWvW && StatusWindowManager.Inst.IsTakePet)
		{
			m_PetButtonLabel.color = Color.white;
			m_PetButtonLabel.transform.parent.transform.Find("On").GetComponent<UISprite>().color = Color.white;
			m_PetButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
			return;
		}
		m_PetButtonLabel.color = Color.gray;
		m_PetButtonLabel.transform.parent.transform.Find("On").GetComponent<UISprite>().color = Color.gray;
		m_PetButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
	}

	/// <summary>
	/// Does nothing without taking-pet data. Otherwise it hides this panel and opens the pet status
	/// window, whose callback dispatches by button name. petStMenu is captured by the callback and
	/// assigned on return from Create, so later clicks see the created window.
	/// </summary>
	private void ClickPetButton()
	{
		PetStatusWindow petStMenu = null;
		if (!StatusWindowManager.Inst.TakingPetData.HasValue)
		{
			return;
		}
		base.gameObject.SetActive(false);
		petStMenu = PetStatusWindow.Create(delegate(string buttonName)
		{
			if (buttonName == null)
			{
				return;
			}
			if (buttonName == Module.gxn<string>(3911811464u))
			{
				PetStClickOK(petStMenu);
			}
			else if (buttonName == Module.gxm<string>(2105570631u))
			{
				PetStClickCancel(petStMenu);
			}
			else if (buttonName == Module.gxp<string>(1658065588u))
			{
				// Started on the manager because this panel's GameObject was deactivated above,
				// and Unity cannot start a coroutine on an inactive GameObject.
				StatusWindowManager.Inst.StartCoroutine(ClickFeedButton(petStMenu));
			}
		}, StatusWindowManager.Inst.TakingPetData.Value);
		petStMenu.ToFeedButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4006);
		petStMenu.OkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4007);
		petStMenu.CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);
	}

	private void PetStClickOK(PetStatusWindow petStMenu)
	{
		base.gameObject.SetActive(true);
		UnityEngine.Object.Destroy(petStMenu.gameObject);
		// Re-running Init refreshes the stats after returning from the pet window.
		StartCoroutine(Init(false));
	}

	private void PetStClickCancel(PetStatusWindow petStMenu)
	{
		petStMenu.gameObject.SetActive(true);
		UnityEngine.Object.Destroy(petStMenu.gameObject);
		m_Mane.CloseAll();
	}

	/// <summary>
	/// The bag is refreshed first so the checks and the food list use the current inventory. A
	/// failed check hides the pet model during the message and restores it afterwards only in
	/// Preview mode. On success the pet window is hidden while the food chooser is open; closing
	/// the chooser destroys it and shows the pet window again, re-initialising it unless the result
	/// was Cancel.
	/// </summary>
	private IEnumerator ClickFeedButton(PetStatusWindow petStMenu)
	{
		yield return StatusWindowManager.Inst.BagUpdateTask();
		PetFeedState state = ClickPetFeedButtonResult();
		if (state != PetFeedState.OK)
		{
			string title = StringTable.GetStringTable((StringTable.TableData)4006);
			string message = string.Empty;
			if (state == PetFeedState.MaxLv)
			{
				message = StringTable.GetStringTable((StringTable.TableData)4018);
			}
			else if (state == PetFeedState.NoFeedItem)
			{
				message = StringTable.GetStringTable((StringTable.TableData)4019);
			}
			petStMenu.ModelEnable = false;
			OkWindowExec.Create(delegate
			{
				if (petStMenu.WindowMode == PetManageWindow.WindowMode.Preview)
				{
					petStMenu.ModelEnable = true;
				}
			}, title, message);
			yield break;
		}
		petStMenu.gameObject.SetActive(false);
		List<InventoryListResponsePacket.Bag> foodList = CreatePetFoodItemList(StatusWindowManager.Inst.TakingPetData.Value);
		PetFoodChooseMenu menu = null;
		menu = PetFoodChooseMenu.Create(delegate(GameConstants.WindowResult res)
		{
			UnityEngine.Object.Destroy(menu.gameObject);
			if (res == GameConstants.WindowResult.Cancel)
			{
				petStMenu.gameObject.SetActive(true);
			}
			else
			{
				petStMenu.gameObject.SetActive(true);
				petStMenu.Init(StatusWindowManager.Inst.TakingPetData.Value);
			}
		}, foodList, StatusWindowManager.Inst.TakingPetData.Value);
	}

	/// <summary>
	/// The level check runs before the food check. If the pet has no data entry, max level stays 0,
	/// so any stat level of 0 or more reports MaxLv. For example max_lv 30 with st_lv 30 is MaxLv,
	/// and st_lv 29 with no matching items is NoFeedItem.
	/// </summary>
	private PetFeedState ClickPetFeedButtonResult()
	{
		PetFeedState result = PetFeedState.OK;
		int num = 0;
		PetsElement petsElement = GlobalResources.GLOBAL_RESOURCES.petsData.find(StatusWindowManager.Inst.TakingPetData.Value.pet_no);
		if (petsElement != null)
		{
			num = petsElement.max_lv;
		}
		if (num <= StatusWindowManager.Inst.TakingPetData.Value.st_lv)
		{
			return PetFeedState.MaxLv;
		}
		List<InventoryListResponsePacket.Bag> foodList = CreatePetFoodItemList(StatusWindowManager.Inst.TakingPetData.Value);
		if (foodList.Count == 0)
		{
			return PetFeedState.NoFeedItem;
		}
		return result;
	}

	/// <summary>
	/// Keeps the bag entries whose item number is in the pet's usable food list, in bag order,
	/// including duplicate entries; the result is empty if none match.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> CreatePetFoodItemList(PetData pet)
	{
		List<InventoryListResponsePacket.Bag> bag = StatusWindowManager.Inst.ItemList;
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
		List<int> useFoodList = GlobalResources.GLOBAL_RESOURCES.petFoodItemData.GetUseFoodList(pet.pet_no);
		foreach (InventoryListResponsePacket.Bag current in bag)
		{
			if (useFoodList.Contains(current.itemNo))
			{
				list.Add(current);
			}
		}
		return list;
	}

	/// <summary>
	/// Default directional movement is turned off, so navigation between the three buttons follows
	/// only the explicit link elements added here.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		m_FocusCom.disableDefaultMove = true;
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_StatusUpButton, m_CloseButtonLabel.transform.parent.gameObject, m_CloseButtonLabel.transform.parent.gameObject, null, null));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_PetButtonLabel.transform.parent.gameObject, m_StatusUpButton, m_StatusUpButton, m_CloseButtonLabel.transform.parent.gameObject, m_CloseButtonLabel.transform.parent.gameObject));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CloseButtonLabel.transform.parent.gameObject, m_StatusUpButton, m_StatusUpButton, m_PetButtonLabel.transform.parent.gameObject, m_PetButtonLabel.transform.parent.gameObject));
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_StatusUpButton);
		list.Add(m_PetButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}

	/// <summary>
	/// Picks the button the finger should point at from the tutorial state and mode. CONFIRMATION
	/// leaves the finger untouched, and any other state or mode combination with no target hides
	/// it.
	/// </summary>
	private void TutorialGuideFingerSetting(StatusWindowManager.TUTORIAL_STATE state, bool isSimulate)
	{
		GameObject gameObject = null;
		switch (state)
		{
		case StatusWindowManager.TUTORIAL_STATE.STATUS_UP:
			if (!isSimulate)
			{
				gameObject = m_StatusUpButton;
			}
			break;
		case StatusWindowManager.TUTORIAL_STATE.CONFIRMATION:
			return;
		case StatusWindowManager.TUTORIAL_STATE.REFLECTION:
			if (isSimulate)
			{
				gameObject = m_PetButtonLabel.transform.parent.gameObject;
			}
			break;
		case StatusWindowManager.TUTORIAL_STATE.CLOSE:
			if (!isSimulate)
			{
				gameObject = m_CloseButtonLabel.transform.parent.gameObject;
			}
			break;
		}
		if (gameObject)
		{
			if (!guideFingerObj)
			{
				// Created once at an offset of (120, -48, -100) from the target and then parented
				// to this panel.
				guideFingerObj = TutorialGuideCreate.CreateTapGuide(new Vector3(120f, -48f, -100f), 1f, 0.8f, 0f, null, gameObject);
				guideFingerObj.transform.SetParent(base.transform, true);
			}
			else
			{
				// Reusing the finger: it is parented to the new target to set the same local
				// offset there, then moved back under this panel with world position kept, so it
				// stays over the target.
				guideFingerObj.transform.SetParent(gameObject.transform, true);
				guideFingerObj.transform.localPosition = new Vector3(120f, -48f, -100f);
				guideFingerObj.transform.SetParent(base.transform, true);
			}
			guideFingerObj.SetActive(true);
		}
		else if (guideFingerObj)
		{
			guideFingerObj.SetActive(false);
		}
	}
}
