/*
 * Shows a window listing one bar per guild guardian facility type and lets the player pick one and
 * open a delivery window for it. Start runs ReloadInfo, which fetches the guild's facility records
 * and guild info, builds the bars through BarInit and selects the first visible bar; only then are
 * the buttons linked to this panel and input enabled. Clicks go through OnClickTask, which blocks
 * further input while it runs. SelectBar_Set fills the right-hand detail from the chosen bar and
 * greys out the OK button when that facility step is already finished. After the delivery window
 * closes, the list is rebuilt and focus is reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GuildGuardianFacilitiesWindow : UiPanelControl
{
	#region SerializeField
	[SerializeField] private UILabel m_LeftTitleLabel;
	[SerializeField] private UILabel m_RightTitleLabel;
	[SerializeField] private UILabel m_LeftDescLabel;
	[SerializeField] private UILabel m_CloseButtonLabel;
	[SerializeField] private UILabel m_OKButtonLabel;
	[SerializeField] private ScrollBarPanel_lambda m_BarScrollPanel;
	[SerializeField] private ItemDescPanel m_ItemDescPanel;
	[SerializeField] private UILabel m_RightBarNameLabel;
	[SerializeField] private UILabel m_RightBarExpLabel;
	[SerializeField] private UISprite m_OKButtonSprite;
	[SerializeField] private BoxCollider m_OKButtonCol;

	#endregion
	
	#region private Member
	/// <summary>
	/// True from Awake until Start finishes loading, and again while a click is being handled;
	/// OnBackKey and OnChildClick ignore input while it is set.
	/// </summary>
	private bool m_IsClickDisable;

	private FacilityData[] m_FacilityDatas;
	private List<GuildGuardianFacilitiesBar> m_BarList;

	private GuildGuardianFacilitiesBar m_SelectBar;
	private UIFocusableComponent m_FocusCom;

	#endregion
	
	public static string ResPath => "Prefab/UI/Window/GuildCamp/GuildGuardianFacilitiesWindow";

	public static GuildGuardianFacilitiesWindow Create()
	{
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, ResPath).GetComponent<GuildGuardianFacilitiesWindow>();
		
		return window;
	}

	protected override void Awake()
	{
		base.Awake();

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_GUARDIAN_FACILITY_LIST);
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_GUARDIAN_FACILITY_DETAIL);
		m_LeftDescLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_GUARDIAN_FACILITY_DESC);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_GUARDIAN_FACILITY_DELIVER);

		m_IsClickDisable = true;
	}
    private void Delete()
    {
        m_BarScrollPanel.AllBarDestroy();
        m_BarList = null;
        
        Destroy(gameObject);
    }
	private IEnumerator Start()
	{
		{
			yield return ReloadInfo();
		}

		{
			// Buttons are linked to this panel only after the first load, so they cannot act on an
			// empty list.
			m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			m_IsClickDisable = false;
			SetFocus();
		}
	}
    public override void OnBackKey()
	{
		if (m_IsClickDisable) return;
		
		// 破棄
		Delete();
	}

	public override void OnChildClick(GameObject component)
	{
		if(m_IsClickDisable) return;
		
		CommonUtilBase.StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Dispatches on the clicked object's name; bars are named "Facility" in BarInit, so they reach
	/// the last branch.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;

        // 生産開始
        if (component.name == "OKButton")
        {
			yield return CommonUtilBase.StartCoroutine(ClickOkButton());
		}
		else if (component.name == "CloseButton")
		{
	        Delete();
		}
		else
		{
            var bar = component.GetComponent<GuildGuardianFacilitiesBar>();
        
            if(bar != null) 
				SelectBar_Set(bar, false);
		}

		m_IsClickDisable = false;
	}

	
	/// <summary>
	/// With force false, clicking the bar that is already selected does nothing; ReloadInfo passes
	/// true so the detail is rebuilt even for the same bar object.
	/// </summary>
	private void SelectBar_Set(GuildGuardianFacilitiesBar bar, bool force)
	{
		if(force == false && m_SelectBar == bar) return;

		if (m_SelectBar != null) m_SelectBar.ChangeNormalColor();

		// バーの更新
		m_SelectBar = bar;
		m_ItemDescPanel.DescText = string.Empty;

		// A null bar clears the description and leaves the other detail labels as they were.
		if (m_SelectBar == null) return;

		m_SelectBar.ChangeSelectColor();
		m_RightBarNameLabel.text = m_SelectBar.NameLabel.text;
		m_ItemDescPanel.DescText = m_SelectBar.FacilityElem.text; 
		m_RightBarExpLabel.text = string.Empty;

		if(m_SelectBar.FacilityElem.exp_long > 0)
		{
			// Integer division truncates and Math.Min caps it, e.g. ExpLong 30 of exp_long 120
			// gives 25, and 150 of 120 gives 100.
			long per = Math.Min(100, 100 * m_SelectBar.ExpLong / m_SelectBar.FacilityElem.exp_long);
			m_RightBarExpLabel.text = per + "%完了";
		}

		bool completed = false;

		// Looks for the player's record whose element has the same no as the selected bar; if none
		// matches, completed stays false and OK stays enabled.
		if (m_FacilityDatas != null)
		{
			FacilityData[] facilityDatas = m_FacilityDatas;
			for (int count = 0; count < facilityDatas.Length; count++)
			{
				FacilityData facilityData = facilityDatas[count];
				GuildGuardianFacilityElement check = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find(facilityData.facility_no);

				if (check == null) continue;
				if (check.no != m_SelectBar.FacilityElem.no) continue;

				// 次のレベルは完成済み
				completed = m_SelectBar.ExpLong >= check.exp_long;
				break;
			}
		}

		if (completed)
		{
			// Disabling the collider stops clicks; the grey tint only shows the state.
			m_OKButtonCol.enabled = false;
			m_OKButtonLabel.color = new Color32(121, 121, 121, 255);
			m_OKButtonSprite.color = new Color32(121, 121, 121, 255);
		}
		else
		{
			m_OKButtonCol.enabled = true;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonSprite.color = Color.white;
		}
    }
	
    private IEnumerator ReloadInfo()
    {
		{
			m_BarScrollPanel.AllBarDestroy();
			if (m_BarList != null) m_BarList.Clear();

			CommonUtilBase.CreateConnectDialog();

			yield return CommonApi.GuildGuardianGetFacilityInfo((datas) =>
			{
				m_FacilityDatas = datas;
			});
				
			// If the callback never runs, guildInfo stays null and BarInit skips the rank and
			// skill checks.
			GuildInfo? guildInfo = null;
			yield return CommonApi.GetGuildInfoStart((info, menbers) =>
			{
				guildInfo = info;
			}, 0, false, false, true);

			CommonUtilBase.DeleteConnectDialog();

			// データを集計する
			{
				// Each key in elementsTypeDictionary becomes one bar, and the bar's index picks
				// its type from this array.
				int[] types = new int[GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.elementsTypeDictionary.Keys.Count];
				GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.elementsTypeDictionary.Keys.CopyTo(types, 0);

				m_BarScrollPanel.CreateAndSetBar<GuildGuardianFacilitiesBar>((bar, idx) =>
					{
						BarInit(bar, types[idx], guildInfo);
					},
					(list) =>
					{
						m_BarList = list;
					}, types.Length, GuildGuardianFacilitiesBar.ResPath, this);
			}

			// BarInit hides bars with nothing to show, so the first active bar is chosen; if none
			// is active, Find returns null and the detail is cleared.
			if (m_BarList.Count > 0) SelectBar_Set(m_BarList.Find(b => b.gameObject.activeSelf), true);
        }
    }

    
    private IEnumerator ClickOkButton()
    {
	    if (!m_SelectBar) yield break;

	    gameObject.SetActive(false);
	    var deliver = GuildGuardianDeliverWindow.Create(m_SelectBar.FacilityElem, m_SelectBar.ExpLong);

	    // Polls once per frame until the delivery window compares equal to null.
	    while (deliver != null)
	    {
		    yield return null;
	    }

	    // 破棄されていたらデータを再取得
	    gameObject.SetActive(true);
	    yield return CommonUtilBase.StartCoroutine(ReloadInfo());

	    SetFocus();
    }

    private void BarInit(GuildGuardianFacilitiesBar bar, int type, GuildInfo? guildInfo)
    {
        bar.name = "Facility";

        var library = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData;
        List<GuildGuardianFacilityElement> elements = library.GetListFromType(type);
        
        long exp = 0L;
		
		// ユーザーのデータを拾い上げる
		GuildGuardianFacilityElement facilityData = null;
		// Takes the first player record whose element has this type, along with its exp.
		if (m_FacilityDatas != null)
		{
			foreach (var data in m_FacilityDatas)
			{
				var check = library.find(data.facility_no);

				if (check == null) continue;
				if (check.type != type) continue;

				facilityData = check;
				// exp情報を拾い上げる
				exp = data.exp;
				break;
			}
		}

		// 完了?
		if (facilityData != null && exp < facilityData.exp_long)
		{
			facilityData = null;
		}

		// 施設リストから対象種別の最初を拾い上げる
		GuildGuardianFacilityElement elem = elements[0];

		if (facilityData != null)
		{
			// 次の候補を探す
			elem = null;
			// The candidate is the element after the finished one; if the finished one is last,
			// elem stays null and the finished facility is shown instead.
			for (int i = 0; i < elements.Count - 1; i++)
			{
				if (facilityData.no == elements[i].no) elem = elements[i + 1];
			}
		}

		// ギルドの情報から、施設作成条件を抜き出す
		if (elem != null && guildInfo.HasValue)
		{
			// Guild level below the element's rank, or a required skill level not reached, means
			// the candidate cannot be built yet.
			if (guildInfo.Value.lv < elem.rank)
			{
				elem = null;
			}
			else
			{
				var skillLevel = GuildSkillMenu.GetGuildSkillLevel(guildInfo.Value, elem.check_skill_type);

				if (elem.check_skill_lv > 0 && skillLevel < elem.check_skill_lv)
				{
					elem = null;
				}
			}
		}

		// 施設を作ろうにも、次が無い状態
		if (elem == null && facilityData != null)
		{
			elem = facilityData;
		}

		// Nothing to show for this type: the bar still gets the first element, then is hidden.
		if (elem == null)
		{
			bar.SetParameter(elements[0], exp);
			bar.gameObject.SetActive(false);
		}
		else
		{
			// 指定施設情報からステータスメニューを生成
			bar.SetParameter(elem, exp);
		}
    }

    private void SetFocus()
	{
		// The first call creates the focus component; later calls only replace its parts after the
		// bars are rebuilt.
		if (m_FocusCom == null)
		{
			m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
			// The cancel key moves focus to the close button instead of closing the window.
			m_FocusCom.onCancelKeyAction = () =>
			{
				m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
			};
		}
		else m_FocusCom.SetParts(GetFocusObjList(), true);
	}
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		// Order is all bars, then close, then OK.
		for (int count = 0; count < m_BarList.Count; count++)
			list.Add(m_BarList[count].gameObject);

		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		list.Add(m_OKButtonLabel.transform.parent.gameObject);

		return list;
	}
}
