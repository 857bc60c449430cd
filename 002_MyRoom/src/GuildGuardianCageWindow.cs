/*
 * Shows the guild's guardian storage as a scrolling list of bars, with a status text or a 3D
 * preview of the selected guardian and buttons to raise, appoint or discharge it. Start first
 * fetches guild info to decide whether the player may use the action buttons, then ReloadInfo
 * fetches guardian and facility data, rebuilds the bars and selects the first one. Clicks go
 * through OnChildClick into the OnClickTask coroutine, and m_IsClickDisable blocks other input
 * while a task runs. Each action hides this window, waits for a dialog or the server, then reloads
 * the list and rebuilds focus. m_SelectMode decides whether SelectBar_Set fills the status text or
 * loads a model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ギルドガーディアン預かり所画面
//（MonoBehaviour継承）
public class GuildGuardianCageWindow : UiPanelControl 
{
	//
	//　プレハブにアサイン済
	//
	[SerializeField]
	UILabel m_LeftTitleLabel;
	[SerializeField]
	UILabel m_RightTitleLabel;
	[SerializeField]
	UILabel m_CloseButtonLabel;
	[SerializeField]
	UILabel m_RaiseButtonLabel;
	[SerializeField]
	UILabel m_AppointButtonLabel;
	[SerializeField]
	UILabel m_DischargeButtonLabel;
	[SerializeField]
	UILabel m_PreviewButtonLabel;
	[SerializeField]
	UILabel m_StatusButtonLabel;
    /// <summary>
    /// Visible only in Preview mode; SetWindowMode toggles it and its EnableModel flag.
    /// </summary>
    [SerializeField]
    MonsterViewer m_PetViewer;
	[SerializeField]
	ItemDescPanel m_StateDescPanel;
	[SerializeField]
	ScrollBarPanel_lambda m_BarScrollPanel;  // スクロール
	[SerializeField]
	UISprite m_RaiseButtonSprite;
	/// <summary>
	/// These colliders gate clicks on the action buttons; ReloadInfo enables or disables them
	/// together with the label and sprite tints.
	/// </summary>
	[SerializeField]
	BoxCollider m_RaiseButtonCol;
	[SerializeField]
	UISprite m_AppointButtonSprite;
	[SerializeField]
	BoxCollider m_AppointButtonCol;
	[SerializeField]
	UISprite m_DischargeButtonSprite;
	[SerializeField]
	BoxCollider m_DischargeButtonCol;
	/// <summary>
	/// Background sprites that SetWindowMode swaps between the select and non-select sprite and
	/// tint to mark the current mode.
	/// </summary>
	[SerializeField]
	UISprite m_PreviewButtonBack;
	[SerializeField]
	UISprite m_StatusButtonBack;
    // 非選択スプライト
    readonly string NON_SELECT_SPRITE = "button_mini_kanriwindow_02";
    //選択スプライト
    readonly string SELECT_SPRITE = "button_mini_kanriwindow_03";
    // ボタン選択色
    readonly Color BUTTONSELECT_COLOR = new Color32(84, 255, 0, 80);

    // ウィンドウモード
    PetManageWindow.WindowMode m_SelectMode = PetManageWindow.WindowMode.Status;

	//
	//　生成時アサイン
	//
	bool                                                m_IsClickDisable  = false;  // クリック無効フラグ(自身の行動や他のメッセージBOXの表示）
    /// <summary>
    /// Set only in Start from the player's guild role, and read by ReloadInfo to decide whether the
    /// raise, appoint and discharge buttons are usable.
    /// </summary>
    bool m_MenuUseFlag = false;// メニュー項目は操作できるか
	/// <summary>
	/// Replaced on each ReloadInfo by the list the scroll panel hands back; its order sets the
	/// first selection and the middle of the focus order.
	/// </summary>
	List<GuildGuardianMobBar>                           m_BarList;
	/// <summary>
	/// Latest server array; bar number idx shows element idx, and its Length is the held count in
	/// the title.
	/// </summary>
	GuardianData[]                                      m_GuardianData;
	/// <summary>
	/// The bar that the raise, appoint and discharge handlers act on; they read its GuardianData
	/// uid and name label.
	/// </summary>
	GuildGuardianMobBar                                 m_SelectBar;
	/// <summary>
	/// Kept so that SelectBar_Set can pass the facilities into the status string.
	/// </summary>
	FacilityData[] m_FacilityDatas;

	// モデル
	Monster m_mob;

	//フォーカス操作
	UIFocusableComponent m_FocusCom;

	// 関数
	public static GuildGuardianCageWindow Create()
	{
		// Instantiates the prefab under the UI root; Unity runs Awake during instantiation and the
		// Start coroutine later.
		GameObject obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "Prefab/UI/Window/GuildCamp/GuildGuardianCageWindow");

		GuildGuardianCageWindow component = obj.GetComponent<GuildGuardianCageWindow> ();

		return component;

	}

	/// <summary>
	/// Fills the static texts and keeps the action buttons unclickable until ReloadInfo has checked
	/// the player's role and the guardian count.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();

        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_KEEPING_BOX);
		// SelectBar_Set later writes the selected guardian's monster name here.
		m_RightTitleLabel.text = string.Empty;
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYSTEM1_0503);
		m_RaiseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYSTEM_GUILD_GUARDIAN_10);//育成
		m_AppointButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYSTEM_GUILD_GUARDIAN_11);//就任
		m_DischargeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYSTEM_GUILD_GUARDIAN_12);//解任
		m_PreviewButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.SYSTEM_BASTION01_11);//プレビュー
		m_StatusButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.SYSTEM_BASTION01_12);//ステータス
		m_BarList = new List<GuildGuardianMobBar>();
		
		//操作可否が決まるまでボタンは機能しない
		m_RaiseButtonCol.enabled = false;
		m_AppointButtonCol.enabled = false;
		m_DischargeButtonCol.enabled = false;

		m_IsClickDisable = true;//オープン演出のため
	}
	
	/// <summary>
	/// Used by the back key and the Close button; it releases the model and the scroll bars before
	/// the GameObject itself is destroyed.
	/// </summary>
	void Delete()
	{
        //モデル破棄
        m_PetViewer.DestroyModel();
		//バースクロール破棄
		m_BarScrollPanel.AllBarDestroy ();
		if (m_BarList != null)
		{
			m_BarList = null;
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// The order matters: the role check must finish before ReloadInfo, which reads m_MenuUseFlag
	/// when it tints and enables the buttons.
	/// </summary>
	IEnumerator Start()
	{
		//接続ダイアログ表示
		CommonUtilBase.CreateConnectDialog ();

		m_MenuUseFlag = false;

		// ギルド情報取得
		yield return CommonApi.GetGuildInfoStart (delegate(GuildInfo guildinfo, GuildMemberInfo[] member) {

			// The local player's number is compared with the leader number and then with each
			// member's charactor_no.
			int player_no = PlayerController.inst.fieldPlayer.playerNo;

			if(guildinfo.leader_no == player_no)
			{
				// ギルドマスターだったら操作可能
				m_MenuUseFlag = true;
			}else{
			
				// Looks up the player's own member entry so its sub-leader flag can be read.
				GuildMemberInfo info = System.Array.Find(member, m=>(player_no == m.charactor_no));

				// A flag value of 1 grants the same button access as the leader.
				if(info.sub_leader_flg == 1)
				{
					// サブマスターだったら操作可能

					m_MenuUseFlag = true;
				}
			}
		}, 0,true);

		//接続ダイアログ削除
		CommonUtilBase.DeleteConnectDialog ();

		yield return ReloadInfo();


		if (m_AppointButtonLabel != null)
		{
			// Each button is the parent of its label, so the component is added there and pointed
			// at this panel through panelControll.
			m_AppointButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		}
		if (m_StatusButtonLabel != null)
		{
			m_StatusButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		}
		if (m_RaiseButtonLabel != null)
		{
			m_RaiseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		}
		if (m_DischargeButtonLabel != null)
		{
			m_DischargeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		}
		if (m_CloseButtonLabel != null)
		{
			m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		}
		if (m_PreviewButtonLabel != null)
		{
			m_PreviewButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		}

		// Input opens only once the data, bars and button links are ready.
		m_IsClickDisable = false;

		SetFocus ();
	}

	// 戻るキーで閉じる
	public override void OnBackKey()
	{
		// The back key is ignored while the window is opening or while a click task is still
		// running.
		if (m_IsClickDisable)
		{
			return;
		}
		Delete ();
	}


	//
	// INPUT エリア
	//
	public override void OnChildClick(GameObject component)
	{
		if (m_IsClickDisable)
		{
			return;
		}
		// The task runs through CommonUtilBase instead of this component's own StartCoroutine; the
		// action handlers deactivate this gameObject, and Unity halts coroutines owned by
		// components of an inactive object.
		CommonUtilBase.StartCoroutine (OnClickTask (component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		// Held for the whole task, including dialogs and server calls, so a second click or the
		// back key cannot start overlapping work.
		m_IsClickDisable = true;

		// Dispatch uses the clicked GameObject's name; buttons match by their object names.
		string name = component.name;
		GuildGuardianMobBar bar = null;

		switch(name)
		{
		// Every bar gets the name ResPath in ReloadInfo, so this one case covers any bar in the
		// list.
		case string barName when barName == GuildGuardianMobBar.ResPath:
			bar = component.GetComponent<GuildGuardianMobBar>();
			if (bar != null)
			{
				// force is false, so clicking the bar that is already selected leaves its
				// highlight as it is.
				yield return SelectBar_Set(bar, false);
			}
			break;
		case "Button_Status":
			SetWindowMode(PetManageWindow.WindowMode.Status);
			break;
		case "Button_Raise":
			yield return CommonUtilBase.StartCoroutine(ClickRaiseButton());
			break;
		case "Button_Appoint":
			yield return CommonUtilBase.StartCoroutine(ClickAppointButton());
			break;
		case "Button_Discharge":
			yield return CommonUtilBase.StartCoroutine(ClickDischargeButton());
			break;
		case "Button_Preview":
			//プレビューモード切り替え
			SetWindowMode(PetManageWindow.WindowMode.Preview);
			break;
		case "Button_Close":
			Delete();
			break;
		}

		m_IsClickDisable = false;
	}

    // 預かり所情報を取得して表示
    IEnumerator ReloadInfo()
    {
		//接続ダイアログ表示
		CommonUtilBase.CreateConnectDialog ();

        // Capacity is calculated after this call, and the title below reads m_GuardianData.Length
        // from it.
        yield return CommonApi.GuildGuardianGetInfo(delegate (GuardianData[] data)
        {
            m_GuardianData = data;
        });

		// 預かり数ベース計算
		int cageNum = GuildGuardianWindow.GetCageDefaultNum();

		yield return CommonApi.GuildGuardianGetFacilityInfo(
			delegate(FacilityData[] datas) {

				m_FacilityDatas = datas;

				foreach(FacilityData data in datas)
				{
					// Facility numbers with no master entry are skipped and add nothing.
					GuildGuardianFacilityElement element = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find(data.facility_no);
	
					if(element == null)
					{
						continue;
					}

					// Example: a base of 5 plus two type 6 facilities with values 2 and 3 gives
					// cageNum 10.
					if(element.type == 6)
					{
						cageNum += element.value;
					}
				}
			}
		);

		// With 3 guardians and cageNum 10, the title becomes the keeping-box title followed by "
		// 3/10匹".
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_KEEPING_BOX) + "  " + m_GuardianData.Length + "/" + cageNum + "匹";

		// 既存のバーを破棄
		m_BarScrollPanel.AllBarDestroy ();
		if (m_BarList != null)
		{
			m_BarList.Clear ();
		}

		// バーの追加処理
		m_BarScrollPanel.CreateAndSetBar<GuildGuardianMobBar>
		(
			delegate(GuildGuardianMobBar bar, int idx)//追加
			{

				// This shared name is how OnClickTask recognises a clicked bar.
				bar.name = GuildGuardianMobBar.ResPath;
				// idx runs over the count passed below, so each bar shows the guardian at the same
				// index.
				bar.SetParameter(m_GuardianData[idx]);
			},
			delegate(List<GuildGuardianMobBar> list)//バースクロール用リスト生成
			{
				m_BarList = list;
			},
			m_GuardianData.Length,
			GuildGuardianMobBar.ResPath,
			this
		);

		// 操作不可時の色
		Color disableColor = new Color32(121, 121, 121, 255);

		// With no guardians, the list is empty and the else branch clears the view and disables
		// every action.
		if (m_BarList.Count > 0)
		{
			// 先頭のバーを選択
			yield return CommonUtilBase.StartCoroutine(SelectBar_Set(m_BarList[0], true));

			// The action buttons open only when the player is leader or sub-leader and at least
			// one guardian exists.
			if (m_MenuUseFlag)
			{
				// メニュー操作可能
				m_RaiseButtonCol.enabled = true;
				m_RaiseButtonLabel.color = Color.white;
				m_RaiseButtonSprite.color = Color.white;
				m_AppointButtonCol.enabled = true;
				m_AppointButtonLabel.color = Color.white;
				m_AppointButtonSprite.color = Color.white;
				m_DischargeButtonCol.enabled = true;
				m_DischargeButtonLabel.color = Color.white;
				m_DischargeButtonSprite.color = Color.white;
			}
			else
			{
				// メニュー操作不可
				m_RaiseButtonCol.enabled = false;
				m_RaiseButtonLabel.color = disableColor;
				m_RaiseButtonSprite.color = disableColor;
				m_AppointButtonCol.enabled = false;
				m_AppointButtonLabel.color = disableColor;
				m_AppointButtonSprite.color = disableColor;
				m_DischargeButtonCol.enabled = false;
				m_DischargeButtonLabel.color = disableColor;
				m_DischargeButtonSprite.color = disableColor;
			}
		}
		else
		{
			// 預かりがいなければ表示を消して操作不可
			m_RightTitleLabel.text = string.Empty;
			m_PetViewer.DestroyModel();
			m_StateDescPanel.DescText = string.Empty;

			m_RaiseButtonCol.enabled = false;
			m_RaiseButtonLabel.color = disableColor;
			m_RaiseButtonSprite.color = disableColor;
			m_AppointButtonCol.enabled = false;
			m_AppointButtonLabel.color = disableColor;
			m_AppointButtonSprite.color = disableColor;
			m_DischargeButtonCol.enabled = false;
			m_DischargeButtonLabel.color = disableColor;
			m_DischargeButtonSprite.color = disableColor;
		}

		//接続ダイアログ削除
		CommonUtilBase.DeleteConnectDialog ();
        
    }

	IEnumerator SelectBar_Set(GuildGuardianMobBar bar, bool force)
	{
        // The mode is read once, so the whole selection uses one branch, preview or status.
        PetManageWindow.WindowMode mode = m_SelectMode;

		// 前に選択していたバーを解除
		if((m_SelectBar != null) && (force || m_SelectBar != bar))
		{
			// （強制でなければ、自分で自分を再度選択した場合は何もしない）
			m_SelectBar.ChangeNormalColor();
		}
		m_SelectBar = bar;

		// モデルを消す
		if(m_mob !=null)
		{
			// The previous model is only removed if a monster was selected before; m_mob keeps the
			// last lookup after this.
			m_PetViewer.DestroyModel();
		}
		// Both panels are cleared first; only the one for the current mode is filled again below.
		m_StateDescPanel.DescText = string.Empty;
		m_RightTitleLabel.text = string.Empty;

		if(m_SelectBar != null)
		{
			// 選択したバーの色を変更
			m_SelectBar.ChangeSelectColor ();
			
			// Monster master data found through the guardian's mob_no supplies the name shown in
			// the right title and the mesh used by LoadModel.
			m_mob = GlobalResources.GLOBAL_RESOURCES.monsterData.find (m_SelectBar.GuardianData.Value.mob_no);
			m_RightTitleLabel.text = m_mob.monster_jname;

			// In Status mode no model is loaded; SetWindowMode loads it later when Preview is
			// chosen and no model exists.
			if(mode == PetManageWindow.WindowMode.Preview){
                // モデルリロード
                LoadModel();
			}
			else{
				// ステータス表示
				m_StateDescPanel.DescText = GuildGuardianWindow.GetGuardianStatusString(
					m_SelectBar.GuardianData.Value.status_text
					, m_SelectBar.GuardianData.Value.mob_no
					, m_SelectBar.GuardianData.Value.exp
					, m_SelectBar.GuardianData.Value.mhp
					, m_SelectBar.GuardianData.Value.atk
					, m_SelectBar.GuardianData.Value.matk
					, m_SelectBar.GuardianData.Value.def
					, m_SelectBar.GuardianData.Value.mdef
					, m_SelectBar.GuardianData.Value.cri
					, m_FacilityDatas
				);
			}
		}

		// Nothing waits inside; yield break only makes this an iterator that callers can yield on.
		yield break;
	}

    /// <summary>
    /// The mesh path is RESOURCE_PATH_MOB + msh_name + RESOURCE_PATH_SLASH + msh_name; scale and Y
    /// offset come from the guardian info entry when there is one, otherwise the viewer's values
    /// stay unchanged.
    /// </summary>
    void LoadModel()
    {
        if(m_SelectBar != null)
        {
            var mob_spec = GlobalResources.GLOBAL_RESOURCES.guildGuardianInfoListData.find(m_SelectBar.GuardianData.Value.mob_no);

            if(m_mob != null)
            {
                string path = GameConstants.RESOURCE_PATH_MOB + m_mob.msh_name + GameConstants.RESOURCE_PATH_SLASH + m_mob.msh_name;
                m_PetViewer.InitModelNoWait(path);

                if (mob_spec != null)
                {
                    m_PetViewer.SetScale(mob_spec.scale);
                    m_PetViewer.SetYCorrection(mob_spec.y_correction);
                }
            }
        }
    }

    // ウィンドウモードを変更してビューを表示
    void SetWindowMode(PetManageWindow.WindowMode mode)
    {
		// Returning early keeps a repeated press on the active mode from reloading or re-tinting
		// anything.
		if(m_SelectMode == mode) return;
		// ウィンドウモード変更
		m_SelectMode = mode;

        switch(m_SelectMode)
        {
            case PetManageWindow.WindowMode.Preview:
                m_PreviewButtonBack.color = BUTTONSELECT_COLOR;
                m_PreviewButtonBack.spriteName = SELECT_SPRITE;
                m_StatusButtonBack.color = Color.white;
                m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;
                m_StateDescPanel.gameObject.SetActive(false);
				m_PetViewer.gameObject.SetActive (true);
                m_PetViewer.EnableModel = true;
				// Only loads when no model exists, for example after a selection made in Status
				// mode.
				if(m_PetViewer.Model == null)
				{
					// モデルが読み込まれていなければ読み込みに入る
					LoadModel();
				}

                break;
            case PetManageWindow.WindowMode.Status:
                m_PreviewButtonBack.color = Color.white;
                m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
                m_StatusButtonBack.color = BUTTONSELECT_COLOR;
                m_StatusButtonBack.spriteName = SELECT_SPRITE;
                m_StateDescPanel.gameObject.SetActive(true);
				m_PetViewer.gameObject.SetActive(false);
                m_PetViewer.EnableModel = false;
                break;
        }
    }

    /// <summary>
    /// Hides the window, asks for confirmation, sends the release request for the selected
    /// guardian's uid, shows the outcome and then reloads the list.
    /// </summary>
    IEnumerator ClickDischargeButton()
	{
		// 一時的にウィンドウとプレビューを切る
		gameObject.SetActive(false);
		// Saved so that every exit path can restore the viewer to the state it had before the
		// dialog.
		bool enableModel = m_PetViewer.EnableModel;
		m_PetViewer.EnableModel = false;
        bool isYes = false;

        YesNoExec window = YesNoExec.Create(
            delegate (bool res)
            {
                isYes = res;
            },
            StringTable.GetStringTable(StringTable.TableData.SYSTEM_GUILD_GUARDIAN_12),
            string.Format(StringTable.GetStringTable(StringTable.TableData.SYSTEM_GUILD_GUARDIAN_30), m_SelectBar.NameLabel.text));
        window.SetButtonText(StringTable.GetStringTable(StringTable.TableData.SHOP_13), StringTable.GetStringTable(StringTable.TableData.SHOP_14));

        // 選択されるまで待ち
        while (window != null)
        {
            yield return null;
        }

        if (!isYes)
        {
            gameObject.SetActive(true);
            m_PetViewer.EnableModel = enableModel;
            yield break;
        }

        // Starts as FAIL, so if the callback never assigns a result, the generic failure message
        // is shown.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        yield return CommonApi.GuildGuardianRelease(res => { result = res; }, m_SelectBar.GuardianData.Value.uid);

        string message = string.Empty;

        // NGメッセージで教えてくれるケースなら、ここで戻る
        if (result == ServerApiResult.GAMEAPIRESULT_NG_MESSAGE)
        {
            // This path returns without reloading, so the list stays as it was before the request.
            gameObject.SetActive(true);
            m_PetViewer.EnableModel = enableModel;
            yield break;
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_FAIL)
        {
            // The generic failure text is shown, yet the list is still reloaded afterwards.
            message = StringTable.SystemUI1;
        }
        else
        {
            message = string.Format(StringTable.GetStringTable(StringTable.TableData.SYSTEM_GUILD_GUARDIAN_31), m_SelectBar.NameLabel.text);
        }

        // 結果メッセージが閉じられるまで待ち
        yield return CommonApiBase.MessageBoxStart(delegate { }, StringTable.GetStringTable(StringTable.TableData.SYSTEM_GUILD_GUARDIAN_12), message, true);

        gameObject.SetActive(true);
        // The window is reactivated before the reload so the rebuilt bars and the first selection
        // happen on a visible panel.
        yield return CommonUtilBase.StartCoroutine(ReloadInfo());

        SetFocus();
        m_PetViewer.EnableModel = enableModel;
	}

	/// <summary>
	/// Same flow as discharge, but it sends the change request and uses the appoint texts.
	/// </summary>
	IEnumerator ClickAppointButton()
	{
		// 一時的にウィンドウとプレビューを切る
		gameObject.SetActive(false);
		bool enableModel = m_PetViewer.EnableModel;
        m_PetViewer.EnableModel = false;
        bool isYes = false;

        YesNoExec window = YesNoExec.Create(
            delegate (bool res)
            {
                isYes = res;
            },
            StringTable.GetStringTable(StringTable.TableData.SYSTEM_GUILD_GUARDIAN_11),
            string.Format(StringTable.GetStringTable(StringTable.TableData.SYSTEM_GUILD_GUARDIAN_28), m_SelectBar.NameLabel.text));
        window.SetButtonText(StringTable.GetStringTable(StringTable.TableData.SHOP_13), StringTable.GetStringTable(StringTable.TableData.SHOP_14));

        // 選択されるまで待ち
        while (window != null)
        {
            yield return null;
        }

        if (!isYes)
        {
            gameObject.SetActive(true);
            m_PetViewer.EnableModel = enableModel;
            yield break;
        }

        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        yield return CommonApi.GuildGuardianChange(res => { result = res; }, m_SelectBar.GuardianData.Value.uid);

        string message = string.Empty;

        // NGメッセージで教えてくれるケースなら、ここで戻る
        if (result == ServerApiResult.GAMEAPIRESULT_NG_MESSAGE)
        {
            gameObject.SetActive(true);
            m_PetViewer.EnableModel = enableModel;
            yield break;
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_FAIL)
        {
            message = StringTable.SystemUI1;
        }
        else
        {
            message = string.Format(StringTable.GetStringTable(StringTable.TableData.SYSTEM_GUILD_GUARDIAN_29), m_SelectBar.NameLabel.text);
        }

        // 結果メッセージが閉じられるまで待ち
        yield return CommonApiBase.MessageBoxStart(delegate { }, StringTable.GetStringTable(StringTable.TableData.SYSTEM_GUILD_GUARDIAN_11), message, true);

        gameObject.SetActive(true);
        yield return CommonUtilBase.StartCoroutine(ReloadInfo());

        SetFocus();
        m_PetViewer.EnableModel = enableModel;
    }

	IEnumerator ClickRaiseButton()
	{
		//　育成ウィンドウを開く
		gameObject.SetActive(false);
		bool enableModel = m_PetViewer.EnableModel;
		m_PetViewer.EnableModel = false;

        // Opens the raise window for the selected guardian's uid; this window stays hidden until
        // the raise window is destroyed.
        GuildGuardianRaiseWindow window = GuildGuardianRaiseWindow.Create(m_SelectBar.GuardianData.Value.uid);

        // 育成ウィンドウが閉じられるまで待ち
        while (window != null)
        {
            yield return null;
        }

        gameObject.SetActive(true);
        // Reloads after the raise window closes so that any changed stats appear in the rebuilt
        // list.
        yield return CommonUtilBase.StartCoroutine(ReloadInfo());

        SetFocus();
        m_PetViewer.EnableModel = enableModel;
	}

	//
	// フォーカス操作系
	//
	void SetFocus() 
	{
		// The focus component is created once; later calls give it the new object list, because
		// ReloadInfo replaces the bars.
		if (m_FocusCom == null) 
		{
            m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
		} else {
			m_FocusCom.SetParts (GetFocusObjList (), true);
		}

		// The cancel key only moves focus to the Close button; closing still needs a press there.
		m_FocusCom.onCancelKeyAction = () => {
            m_FocusCom.SelectObject (m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}
	/// <summary>
	/// Horizontal focus order: close, preview, status, raise, appoint, then every bar in list
	/// order, then discharge.
	/// </summary>
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> buttonObj = new List<GameObject>();
        buttonObj.Add(m_CloseButtonLabel.transform.parent.gameObject);
        buttonObj.Add(m_PreviewButtonLabel.transform.parent.gameObject);
        buttonObj.Add(m_StatusButtonLabel.transform.parent.gameObject);
        buttonObj.Add(m_RaiseButtonLabel.transform.parent.gameObject);
        buttonObj.Add(m_AppointButtonLabel.transform.parent.gameObject);

		for (int i = 0; i < m_BarList.Count; i++) {
			buttonObj.Add (m_BarList[i].gameObject);
		}

        buttonObj.Add(m_DischargeButtonLabel.transform.parent.gameObject);

		return buttonObj;
	}
}
