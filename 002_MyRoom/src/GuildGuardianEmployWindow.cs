/*
 * Shows a guild window for ordering guardians, as a scrollable list of guardian entries that each
 * need certain materials delivered. Start checks whether the player is the guild leader or a
 * sub-leader, then ReloadInfo fetches the guardian count, delivery progress and cage capacity, and
 * only then are the bars built and the first one selected. SelectBar_Set builds the material
 * progress text and sets the OK button's label and state. Pressing OK either opens a delivery
 * window or requests the guardian; afterwards the data is reloaded and the selection redrawn.
 * m_IsClickDisable blocks input while setup or a click task is running.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ギルド睡眠場_依頼発注画面.
/// </summary>
public class GuildGuardianEmployWindow : UiPanelControl {
	/// <summary>左タイトル.</summary>
	[SerializeField]
	private UILabel m_LeftTitleLabel;
	/// <summary>右タイトル.</summary>
	[SerializeField]
	private UILabel m_RightTitleLabel;
	/// <summary>左説明.</summary>
	[SerializeField]
	private UILabel m_LeftDescLabel;
	/// <summary>右説明.</summary>
	[SerializeField]
	private UILabel m_RightDescLabel;
	/// <summary>閉じるボタンラベル.</summary>
	[SerializeField]
	private UILabel m_CloseButtonLabel;
	/// <summary>ＯＫボタンラベル.</summary>
	[SerializeField]
	private UILabel m_OKButtonLabel;
	/// <summary>スクロールバーパネル.</summary>
	[SerializeField]
	private ScrollBarPanel_lambda m_BarScrollPanel;
	/// <summary>アイテム説明パネル.</summary>
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;
	/// <summary>ＯＫボタンのスプライト.</summary>
	[SerializeField]
	private UISprite m_OKButtonSprite;
	/// <summary>ＯＫボタンのコライダー.</summary>
	[SerializeField]
	private BoxCollider m_OKButtonCol;
	/// <summary>モンスターバーリスト.</summary>
	private List<GuildGuardianMobBar> m_BarList;
	/// <summary>選択されているバー.</summary>
	private GuildGuardianMobBar m_SelectBar;
	/// <summary>クリック無効フラグ.</summary>
	private bool m_IsClickDisable;
	/// <summary>受取取得してきた情報.</summary>
	private GuardianDeliveData[] m_GuardianDeliveData;
	/// <summary>発注可能か.</summary>
	private bool m_EmployEnable;
	/// <summary>発注実行フラグ.</summary>
	private bool m_EmployUseFlag;
	/// <summary>誰かを守護者として任命しているか.</summary>
	private bool m_IsAppointGuardian;
	/// <summary>所持可能最大数.</summary>
	private int m_CageNum;
	/// <summary>守護者最大数.</summary>
	private int m_GuardianNum;

	/// <summary>
	/// フォーカスコンポーネント
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 作成処理.
	/// </summary>
	/// <returns>クラス.</returns>
	public static GuildGuardianEmployWindow Create()
	{
		// Instantiates the panel prefab under the UI root and returns its component; the rest of
		// the setup happens in Awake and the Start coroutine.
		GuildGuardianEmployWindow panel = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxm<string>(3819062260u))
											  .GetComponent<GuildGuardianEmployWindow>();
		return panel;
	}
	protected override void Awake()
	{
		base.Awake();
		this.m_BarList = new List<GuildGuardianMobBar>();
		{
			// 左タイトル.
			this.m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GS_llc02_004);
		}

		{
			// 右タイトル.
			this.m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GS_llc02_011);
		}

		{
			// 左説明.
			this.m_LeftDescLabel.text = StringTable.GetStringTable(StringTable.TableData.GS_llc02_012);
		}

		{
			// 右説明.
			this.m_RightDescLabel.text = StringTable.GetStringTable(StringTable.TableData.GS_llc02_013);
		}

		{
			// 閉じるボタンラベル.
			this.m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.INVALID_STRING_TABLE_NO);
		}

		{
			// ＯＫボタンラベル.
			this.m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GS_llc02_014);
		}

		{
			// ＯＫボタン押せないように
			this.m_OKButtonCol.enabled = false;
			// Input stays blocked until Start has finished loading data and building bars, so
			// OnBackKey and OnChildClick ignore presses until then.
			this.m_IsClickDisable = true;
		}
	}
	/// <summary>
	/// 削除し忘れ対策
	/// </summary>
	private void Delete()
	{
		//削除処理
		this.m_BarScrollPanel.AllBarDestroy();
		// The scroll panel's bars are destroyed first, then the window object itself.
		UnityEngine.Object.Destroy(this.gameObject);
	}
	private IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog();

		this.m_EmployUseFlag = false;

		// ギルド情報取得
		yield return CommonApi.GetGuildInfoStart((guildinfo, member) => {
			// m_EmployUseFlag becomes true when the player's member entry has sub_leader_flg 1 or
			// when the player is the leader; otherwise it keeps the false set just above.
			int player_no = PlayerController.inst.fieldPlayer.playerNo;

			// ギルド内メンバーか判定
			GuildMemberInfo guildMemberInfo = System.Array.Find(member, (info) => { return player_no == info.charactor_no; });
			// サブリーダーなら発注可能
			if (guildMemberInfo.sub_leader_flg == 1) {
				m_EmployUseFlag = true;
			}
			// リーダーなら発注可能
			if (guildinfo.leader_no == player_no) {
				m_EmployUseFlag = true;
			}
		}, 0, true);

		CommonUtilBase.DeleteConnectDialog();

		// Must finish before the bars are created, because selecting the first bar reads
		// m_GuardianDeliveData, m_CageNum and m_GuardianNum.
		yield return this.ReloadInfo();

		if (this.m_BarList.Count == 0)
		{
			// Creates one bar per guardian data element, with idx indexing those elements; the
			// first bar is selected as soon as it is set up.
			this.m_BarScrollPanel.CreateAndSetBar<GuildGuardianMobBar>(
				(bar, idx) => {
					bar.name = Module.gxl<string>(2578011845u);
					bar.SetParameter(GlobalResources.GLOBAL_RESOURCES.guildGuardianData.elements[idx]);
					if (idx == 0) {
						this.SelectBar_Set(bar);
					}
				},
				(list) => {
					// The scroll panel hands back its own list, which replaces the empty one made
					// in Awake.
					m_BarList = list;
				},
				GlobalResources.GLOBAL_RESOURCES.guildGuardianData.elements.Length,
				GuildGuardianMobBar.ResPath,
				this);
		}

		// Routes clicks on the two button objects to this panel's OnChildClick.
		this.m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		//フォーカス設定
		SetFocus();

		m_IsClickDisable = false;
	}
	public override void OnBackKey()
	{
		if (this.m_IsClickDisable == false)
		{
			Delete();
		}
	}
	/// <param name="component">component.</param>
	public override void OnChildClick(GameObject component)
	{
		if (this.m_IsClickDisable == false) {
			// ClickOkButton later deactivates this object, and Unity stops coroutines that run on
			// a deactivated object's components, so the task is started through CommonUtilBase.
			CommonUtilBase.StartCoroutine(OnClickTask(component));
		}
	}
	/// <summary>
	/// クリック関数のタスク
	/// </summary>
	/// <param name="component">コンポーネント</param>
	private IEnumerator OnClickTask(GameObject component)
	{
		// Kept set for the whole task so a second click cannot start a parallel one; it is cleared
		// at the end, except on close, where the object is destroyed.
		this.m_IsClickDisable = true;

		string name = component.name;

		// Dispatches on the clicked object's name: close, OK, or a bar, which Start gave its name.
		if (name == Module.gxo<string>(880247332u))
		{
			Delete();
			yield break;
		}
		else if (name == Module.gxn<string>(1034001859u))
		{
			yield return CommonUtilBase.StartCoroutine(this.ClickOkButton());
		}
		else if (name == Module.gxo<string>(3964213098u)) {
			var bar = component.GetComponent<GuildGuardianMobBar>();
			if (bar != null) {
				this.SelectBar_Set(bar);
			}
		}

		this.m_IsClickDisable = false;
	}
	/// <summary>
	/// カゴの内容を表示
	/// </summary>
	/// <param name="bar">カゴ</param>
	private void SelectBar_Set(GuildGuardianMobBar bar)
	{
		SelectBar_Set(bar, false);
	}

	/// <summary>
	/// force is true after a reload, so the same bar is redrawn with fresh data instead of being
	/// skipped.
	/// </summary>
	private void SelectBar_Set(GuildGuardianMobBar bar, bool force)
	{
		// 強制更新でなく、カゴの更新もされていないなら処理しない.
		if ((!force) && (this.m_SelectBar == bar)) {
			return;
		}

		if (this.m_SelectBar != null) {
			this.m_SelectBar.ChangeNormalColor();
		}

		this.m_SelectBar = bar;

		// Text and the enable flag are reset so they are rebuilt from scratch for the new
		// selection.
		this.m_ItemDescPanel.DescText = string.Empty;

		this.m_EmployEnable = false;

		if (this.m_SelectBar != null)
		{
			this.m_SelectBar.ChangeSelectColor();

			List<GuardianDeliveData> deliveList = new List<GuardianDeliveData>();
			// Keeps only the delivery records whose guardian matches the selected guardian's id.
			for (int i = 0; i < this.m_GuardianDeliveData.Length; i++)
			{
				if (this.m_GuardianDeliveData[i].guardian == m_SelectBar.GuardianElem.id)
				{
					deliveList.Add(this.m_GuardianDeliveData[i]);
				}
			}

			// 全素材が揃っていれば発注可能.
			this.m_EmployEnable = true;

			for (int i = 0; i < this.m_SelectBar.GuardianElem.items.Length; i++)
			{
				// Slots with item number 0 and items missing from item data are skipped, so they
				// never block ordering.
				if (this.m_SelectBar.GuardianElem.items[i].no == 0)
				{
					continue;
				}

				ItemElement itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(this.m_SelectBar.GuardianElem.items[i].no);
				if (itemElem == null)
				{
					continue;
				}

				// Takes the amount of the first delivery record for this item, or 0 if there is
				// none. Example: required 5, delivered 3 gives a line showing 3 and 5 and clears
				// m_EmployEnable.
				int deliveForCost = 0;
				// 依頼中の素材数を算出.
				if (deliveList.Count > 0)
				{
					foreach(GuardianDeliveData delive in deliveList) {
						if (delive.item_no == itemElem.itemNo) {
							deliveForCost = delive.amout;
							break;
						}
					}
				}

				this.m_ItemDescPanel.DescText = this.m_ItemDescPanel.DescText + Module.gxp<string>(3226981308u) + itemElem.jpName +
					string.Format(Module.gxp<string>(3008339732u), deliveForCost, this.m_SelectBar.GuardianElem.items[i].amount);

				if (deliveForCost < this.m_SelectBar.GuardianElem.items[i].amount)
				{
					this.m_EmployEnable = false;
				}
			}
		}

		// With materials incomplete, the button stays active under label GS_llc02_014, and OK then
		// leads to the delivery window. With materials complete, the label is GS_llc02_004, and
		// the button is active only with employ rights and m_CageNum > m_GuardianNum. Example: 3
		// cages and 3 guardians greys it and disables its collider.
		if (this.m_EmployEnable == false)
		{
			this.m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GS_llc02_014);
			this.m_OKButtonCol.enabled = true;
			this.m_OKButtonLabel.color = Color.white;
			this.m_OKButtonSprite.color = Color.white;
		}
		else
		{
			this.m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GS_llc02_004);

			// 権限と保有上限チェック.
			if (this.m_EmployUseFlag && (this.m_CageNum > this.m_GuardianNum)) {
				this.m_OKButtonCol.enabled = true;
				this.m_OKButtonLabel.color = Color.white;
				this.m_OKButtonSprite.color = Color.white;
			}
			else {
				this.m_OKButtonCol.enabled = false;
				this.m_OKButtonLabel.color = new Color32(121, 121, 121, 255);
				this.m_OKButtonSprite.color = new Color32(121, 121, 121, 255);
			}
		}
	}
	/// <returns>IEnumerator</returns>
	private IEnumerator ReloadInfo()
	{
		CommonUtilBase.CreateConnectDialog();

		// Reset before the requests so a null reply leaves no guardians and no appointment.
		this.m_IsAppointGuardian = false;
		this.m_GuardianNum = 0;

		// 睡眠場数取得
		yield return CommonApi.GuildGuardianGetInfo((data) =>
		{
			// データ無し.
			if (data == null) {
				return;
			}

			// 守護者最大数取得
			this.m_GuardianNum = data.Length;

			// 選択番の守護者を求める
			for (int ii = 0; ii < data.Length; ii++)
			{
				// Set once any entry has a nonzero taking_state.
				if (m_IsAppointGuardian == false) {
					if (data[ii].taking_state != 0) {
						m_IsAppointGuardian = true;
					}
				}
			}
		});

		// 依頼内容_取得.
		yield return CommonApi.GuildGuardianGetDelive(((delive) =>
		{
			this.m_GuardianDeliveData = delive;
		}));

		// Capacity starts at the default, and each facility whose element has type 6 adds its
		// value. Example: default 2 plus two such facilities of value 1 gives 4.
		this.m_CageNum = GuildGuardianWindow.GetCageDefaultNum();

		// 施設情報_取得.
		yield return CommonApi.GuildGuardianGetFacilityInfo((datas) =>
		{
			for (int ii = 0; ii < datas.Length; ii++)
			{
				// 保有数計算.
				FacilityData facility = datas[ii];
				GuildGuardianFacilityElement element = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find(facility.facility_no);
				if (element != null)
				{
					if (element.type == 6) {
						m_CageNum += element.value;
					}
				}
			}
		});

		CommonUtilBase.DeleteConnectDialog();
	}
	/// <summary>
	/// 発注予定の内容を確認する
	/// </summary>
	private IEnumerator ClickOkButton()
	{
		// The window is hidden during the sub-flow and shown again afterwards.
		this.gameObject.SetActive(false);

		if (this.m_EmployEnable == false)
		{
			// 納品画面が閉じられるまで待つ.
			GuildGuardianDeliverWindow window = GuildGuardianDeliverWindow.Create(this.m_SelectBar.GuardianElem);
			// Unity's overloaded null check becomes true once the delivery window's object is
			// destroyed, so this waits frame by frame until it closes.
			while (window != null)
			{
				yield return null;
			}
		}
		else
		{
			// Stays null unless the callback assigns it; in that case the else branch shows the
			// SystemUI1 message.
			GuardianGetData? guardianGetData = null;

			yield return CommonApi.GuildGuardianGet((data) =>
			{
				guardianGetData = data;
			}, this.m_SelectBar.GuardianElem.id);

			if (guardianGetData.HasValue)
			{
				Monster mons = GlobalResources.GLOBAL_RESOURCES.monsterData.find(guardianGetData.Value.mob_no);
				if (mons != null)
				{
					string message = string.Format(StringTable.GetStringTable(StringTable.TableData.GS_llc02_015), mons.monster_jname);

					// 任命されていなければ、依頼内容を報告.
					if (this.m_IsAppointGuardian == false)
					{
						message = message + Module.gxp<string>(4064885436u) +
								  StringTable.GetStringTable(StringTable.TableData.GS_llc02_016) +
								  Module.gxl<string>(1664786230u) +
								  StringTable.GetStringTable(StringTable.TableData.GS_llc02_017);
					}

					yield return CommonApiBase.MessageBoxStart(new System.Action(() => { }),
																StringTable.GetStringTable(StringTable.TableData.GS_llc02_004),
																message,
																true);
				}
			}
			else
			{
				yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
			}
		}

		this.gameObject.SetActive(true);

		// Reloads after either path, because deliveries or a new guardian change the counts. The
		// selected bar is then force-redrawn and refocused.
		yield return CommonUtilBase.StartCoroutine(this.ReloadInfo());

		this.SelectBar_Set(this.m_SelectBar, true);

		this.m_FocusCom.SelectObject(this.m_SelectBar.gameObject, false);
	}
	/// <summary>
	/// Focus order is the bars, then close, then OK; the cancel key only moves focus to the close
	/// button and does not close the window.
	/// </summary>
	private void SetFocus()
	{
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		this.m_FocusCom.onCancelKeyAction = () =>
		{
			this.m_FocusCom.SelectObject(this.m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}
	/// <returns>List</returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> returnObj = new List<GameObject>();
		for (int ii = 0; ii < this.m_BarList.Count; ii++)
		{
			returnObj.Add(this.m_BarList[ii].gameObject);
		}

		returnObj.Add(this.m_CloseButtonLabel.transform.parent.gameObject);
		returnObj.Add(this.m_OKButtonLabel.transform.parent.gameObject);
		return returnObj;
	}
}
