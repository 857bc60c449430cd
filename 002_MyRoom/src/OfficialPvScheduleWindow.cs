using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>公式PV開催スケジュール</summary>
public class OfficialPvScheduleWindow : UiPanelControl
{
	private enum Mode
	{
		Entry = 2,	       //エントリー
		Qualifying = 3,	   //予選
		FinalSelection = 4,//決勝
		Reward = 5,		   //報酬
	}

	[SerializeField]private UILabel LeftTitleLabel;			//左上ラベル
	[SerializeField]private UILabel RightTitleLabel;		//右上ラベル

	[SerializeField]private UILabel EntryButtonLabel;		//エントリー ボタンラベル
	[SerializeField]private UILabel QualifyingButtonLabel;		//予選 ボタンラベル
	[SerializeField]private UILabel FinalSelectionButtonLabel;	//決勝 ボタンラベル
	[SerializeField]private UILabel RewardButtonLabel;			//報酬 ボタンラベル
	[SerializeField]private UILabel CloseButtonLabel;			//閉じるラベル

	[SerializeField]private UISlicedSprite EntryButtonBack;			//エントリー ボタン背景
	[SerializeField]private UISlicedSprite QualifyingButtonBack;	//予選 ボタン背景
	[SerializeField]private UISlicedSprite FinalSelectionButtonBack;//決勝 ボタン背景
	[SerializeField]private UISlicedSprite RewardButtonBack;		//報酬 ボタン背景

	[SerializeField]private GameObject ScheduleObj;			//スケジュール
	[SerializeField]private UILabel TournamentNameLabel;	// 開催名ラベル
	[SerializeField]private UILabel PeriodLabel;			//期限ラベル
	[SerializeField]private UILabel PeriodTextLabel;		//X日目までテキスト
	[SerializeField]private UILabel DetailLabel;			//詳細
	[SerializeField]private UIPanel SchedulePanel;			//スケジュール panel

	[SerializeField]private GameObject ScheduleDescWindowObj;// スケジュール詳細ウィンドウ
	
	[SerializeField]private GameObject RewardObj;			//報酬
	[SerializeField]private UILabel RewardDetailTextLabel;	//報酬詳細テキスト

	[SerializeField]private UILabel RankingTextLabel;		//順位テキスト
	[SerializeField]private UISprite RankingSprite;			//順位スプライト
	[SerializeField]private UILabel PointTextLabel;			//Pテキスト
	[SerializeField]private UISprite PointSprite;			//Pスプライト

	[SerializeField]private UIPanel RewardPanel;			//報酬 panel

	[SerializeField]private GameObject RewardDescWindowObj;	//報酬詳細ウィンドウ

	private List<GameObject> RewardBarList;// 報酬アイテムバーリスト

	private GameObject RewardItemBarPrefab;// 報酬アイテムバープレファブ

	private Mode selectMode = Mode.Entry;// ボタン選択の初期状態


	private OfficialPvElement PvInSessionEle;
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(445, -120, -1);// 初期値panelPos
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 480, 320);// 初期値clipRange

    private readonly Color32 BUTTON_SELECT_COLOR = new Color32(153, 255, 51, 255);//選択状態のボタン色

    private readonly float REWARD_BAR_SPACE = 70;// 報酬バーの間隔
    
    UIFocusableComponent m_FocusCom = null; //フォーカス管理

    /// <summary>作成</summary>
    public static OfficialPvScheduleWindow Create(
		System.Action<GameConstants.WindowResult> res,OfficialPvElement ele,OfficialPvMenuManager.OfficialPvState in_state)
	{
		OfficialPvScheduleWindow self = global::CommonApiBase.CreateUi("Pvp/PvpResultObj", "OfficialPvScheduleWindow").GetComponent<OfficialPvScheduleWindow> ();

		self.Init (res,ele,in_state);
		return self;
	}

    System.Action<GameConstants.WindowResult> result;
	/// <summary>初期化</summary>
	public void Init(System.Action<GameConstants.WindowResult> res,OfficialPvElement ele, OfficialPvMenuManager.OfficialPvState in_state)
	{
        result = res;
        Mode mode = default(Mode);
        PvInSessionEle = ele;
        // With no tournament data the caller gets None and the window destroys itself before any
        // label or focus setup.
        if (PvInSessionEle == null)
        {
            // 開催情報がなければ閉じる
            result.Invoke(GameConstants.WindowResult.None);
            GameObject.Destroy(this.GetComponent<OfficialPvScheduleWindow>().gameObject);
            return;
        }

		if(in_state == OfficialPvMenuManager.OfficialPvState.Non)
		{
			// エントリー はじめの状態
			mode = Mode.Entry;
		}
		else
		{
			// The cast depends on the enum values 2 to 5 matching the OfficialPvState values; Mode
			// sets them explicitly so a state maps straight to its tab. A state outside 2 to 5
			// yields a Mode no case handles, so SetMode leaves the labels and tab colours
			// untouched.
			mode = (Mode)in_state;
		}
			
		// SetMode reads PvInSessionEle, so it must come after the null check above.
		SetMode(mode);

		RewardInfoUpdate();

		TournamentNameLabel.text = PvInSessionEle.tournament_name;

        SetFocus();
	}

	/// <summary>Awake</summary>
	protected override void Awake()
	{
		// Labels and the bar prefab are set here, before Create calls Init, so the reward bars can
		// be created from the prefab.
		base.Awake();

		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.StringOfficialPvScheduleTitle);// [左上] 公式PV開催スケジュール

		// ボタンテキスト
		EntryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.StringPvStageEntry);	// エントリー
		QualifyingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.StringQualifying);// 予選
		FinalSelectionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.StringFinalSelect);// 決勝
		RewardButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.StringScheduleReward);// 報酬

		// 閉じるボタンテキスト
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.StringClose);
		
		// ランキングテキスト
		RankingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.StringSevenDaysRankingRankingPosition) + StringTable.GetStringTable(StringTable.TableData.StringRankRankS);
		PointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.StringSubscribePointPoint); // ポイントテキスト

		RewardBarList = new List<GameObject>();

		// The prefab path must exist in Resources; a failed load leaves this null and every bar
		// creation depends on it.
		RewardItemBarPrefab = (GameObject)Resources.Load("Prefabs/UI/Menu/OfficialPvRewardItemBar");
	}

	/// <summary>ボタン　モード設定</summary>
	private void SetMode(Mode mode)
	{
		// 選択モードを保持
		selectMode = mode;
		
		// panel
		PanelPosInit();

		switch(mode)
		{
			case Mode.Entry:
				// エントリー
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.StringTournamentSchedule);// エントリー
				DetailLabel.text = PvInSessionEle.entry_description;

				//  期間panelの表示
                DateTime StartDate = PvInSessionEle.tournament_start_date;
                // The entry tab spans from tournament start to the qualifying end date, so its
                // remaining days match the qualifying tab's.
                DateTime EndDate = PvInSessionEle.qualifying_end_date;

                //期限日時のフォーマットを取得
                PeriodLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.StringPeriodFormat),
                                                 StartDate.Year, StartDate.Month, StartDate.Day,
                                                 EndDate.Year, EndDate.Month, EndDate.Day);
                

				// NowTime is nullable; a null time falls to the else branch. Comparing against
				// EndDate plus one day keeps the whole last day inside the period, so a time on
				// the end date still shows a count.
				if(OfficialPvMenuManager.NowTime != null && OfficialPvMenuManager.NowTime < EndDate.AddDays(1))
				{
					// 残り日数
					TimeSpan time = EndDate - (DateTime)OfficialPvMenuManager.NowTime;
					
					// TimeSpan.Days truncates, and the +1 counts the end day itself. Example: end
					// at midnight on the 10th, now the 8th at 15:00 gives 1 day 9 hours, Days 1,
					// shown as 2; on the 10th at 12:00 Days is 0 (truncated toward zero), shown as
					// 1.
					PeriodTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.StringDaysPeriodFormat), time.Days + 1);
				}
				else
				{
					// テーブルから読み込む文字列を設定
					PeriodLabel.text = StringTable.GetStringTable(StringTable.TableData.StringNothingPeriod);
					PeriodTextLabel.text = StringTable.GetStringTable(StringTable.TableData.StringDisplayScheduleResult);
				}

				// ボタンの色を更新
				EntryButtonBack.color = Color.white;
				QualifyingButtonBack.color = Color.white;
				FinalSelectionButtonBack.color = Color.white;
				RewardButtonBack.color = Color.white;

				EntryButtonBack.color = BUTTON_SELECT_COLOR;

				if(!ScheduleObj.activeInHierarchy)
				{
					// スケジュールを表示
					ScheduleObj.SetActive(true);
			
				}

				if(RewardObj.activeInHierarchy)
				{
					RewardObj.SetActive(false);
				}

				// スケジュールの高さから判定→共通で動作できるように
				if((DetailLabel.relativeSize.y * DetailLabel.transform.localScale.y) <= ScheduleDescWindowObj.transform.localScale.y - 10)
				{
					// テキストが枠内に収まる
					ScheduleDescWindowObj.GetComponent<Collider>().enabled = false;
				}
				else
				{
					// テキストが枠を超える
					ScheduleDescWindowObj.GetComponent<Collider>().enabled = true;
				}


				break;
			case Mode.Qualifying:
				////  予選
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.StringQualifyingSchedule);// 予選
				DetailLabel.text = PvInSessionEle.qualifying_description;

				//  期間panelの表示
				DateTime StartQDate = PvInSessionEle.qualifying_start_date;
				DateTime EndQDate = PvInSessionEle.qualifying_end_date;

                //期限日時のフォーマットを取得
                PeriodLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.StringPeriodFormat),
                                                 StartQDate.Year, StartQDate.Month, StartQDate.Day,
                                                 EndQDate.Year, EndQDate.Month, EndQDate.Day);

                if (OfficialPvMenuManager.NowTime != null && OfficialPvMenuManager.NowTime < EndQDate.AddDays(1))
				{
					// 残り日数
					TimeSpan TimeQ = EndQDate - (DateTime)OfficialPvMenuManager.NowTime;

					
					PeriodTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.StringDaysPeriodFormat), TimeQ.Days + 1);
				}
				else
				{
					// テーブルから読み込む文字列を設定
					PeriodLabel.text = StringTable.GetStringTable(StringTable.TableData.StringNothingPeriod);
					PeriodTextLabel.text = StringTable.GetStringTable(StringTable.TableData.StringDisplayScheduleResult);
				}
					
				// ボタンの色を更新
				EntryButtonBack.color = Color.white;
				QualifyingButtonBack.color = Color.white;
				FinalSelectionButtonBack.color = Color.white;
				RewardButtonBack.color = Color.white;

				QualifyingButtonBack.color = BUTTON_SELECT_COLOR;
				if(!ScheduleObj.activeInHierarchy)
				{
					// 非表示中のものにチェンジ
					ScheduleObj.SetActive(true);
					
				}
				if(RewardObj.activeInHierarchy)
				{
					RewardObj.SetActive(false);
				}


				// スケジュールの高さから判定→共通で動作できるように
				if((DetailLabel.relativeSize.y * DetailLabel.transform.localScale.y) <= ScheduleDescWindowObj.transform.localScale.y - 10)
				{
					// テキストが枠内に収まる
					ScheduleDescWindowObj.GetComponent<Collider>().enabled = false;
				}
				else
				{
					// テキストが枠を超える
					ScheduleDescWindowObj.GetComponent<Collider>().enabled = true;
				}
				
				break;
			case Mode.FinalSelection:
				////  決勝
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.StringLastStage);// 決勝
				DetailLabel.text = PvInSessionEle.finalselection_description;
				
				//  期間panelの表示
				DateTime StartFDate = PvInSessionEle.finalselection_start_date;
				DateTime EndFDate = PvInSessionEle.finalselection_end_date;

                //期限日時のフォーマットを取得
                PeriodLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.StringPeriodFormat),
                                                 StartFDate.Year, StartFDate.Month, StartFDate.Day,
                                                 EndFDate.Year, EndFDate.Month, EndFDate.Day);

                if (OfficialPvMenuManager.NowTime != null && OfficialPvMenuManager.NowTime < EndFDate.AddDays(1))
				{
					// 残り日数
					TimeSpan TimeF = EndFDate - (DateTime)OfficialPvMenuManager.NowTime;
					
					PeriodTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.StringDaysPeriodFormat), TimeF.Days + 1);
				}
				else
				{
					// テーブルから読み込む文字列を設定
					PeriodLabel.text = StringTable.GetStringTable(StringTable.TableData.StringNothingPeriod);
					PeriodTextLabel.text = StringTable.GetStringTable(StringTable.TableData.StringDisplayScheduleResult);
				}

				// ボタンの色を更新
				EntryButtonBack.color = Color.white;
				QualifyingButtonBack.color = Color.white;
				FinalSelectionButtonBack.color = Color.white;
				RewardButtonBack.color = Color.white;

				FinalSelectionButtonBack.color = BUTTON_SELECT_COLOR;
				if(!ScheduleObj.activeInHierarchy)
				{
					// 非表示中のものにチェンジ
					ScheduleObj.SetActive(true);
					
				}

				if(RewardObj.activeInHierarchy)
				{
					RewardObj.SetActive(false);
				}


				// スケジュールの高さから判定→共通で動作できるように
				if((DetailLabel.relativeSize.y * DetailLabel.transform.localScale.y) <= ScheduleDescWindowObj.transform.localScale.y - 10)
				{
					// テキストが枠内に収まる
					ScheduleDescWindowObj.GetComponent<Collider>().enabled = false;
				}
				else
				{
					// テキストが枠を超える
					ScheduleDescWindowObj.GetComponent<Collider>().enabled = true;
				}
				
				break;
			case Mode.Reward:
				////  報酬
				// ボタンの色を更新
				EntryButtonBack.color = Color.white;
				QualifyingButtonBack.color = Color.white;
				FinalSelectionButtonBack.color = Color.white;
				RewardButtonBack.color = Color.white;

				RewardButtonBack.color = BUTTON_SELECT_COLOR;

				if(!RewardObj.activeInHierarchy)
				{
					// スケジュールを消して報酬を表示
					RewardObj.SetActive(true);
					
				}

				if(ScheduleObj.activeInHierarchy)
				{
					ScheduleObj.SetActive(false);
				}

				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.StringClearReward);// 最終報酬
				RewardDetailTextLabel.text = StringTable.GetStringTable(StringTable.TableData.StringScheduleRewardInfo);// 報酬説明
				break;
		}
	}


	/// <summary>報酬アイテム更新</summary>
	private void RewardInfoUpdate()
	{
		// Runs once from Init; bars are appended to RewardBarList and never cleared here, so
		// calling this again would stack duplicate bars.
		OfficialPvElement.BattlePointReward[] BpElement = PvInSessionEle.battle_point_rewards;// BPランキング報酬

		OfficialPvElement.RankingReward[] RankingElement = PvInSessionEle.ranking_rewards;// 順位報酬

		// 生成位置を調整
		float Pos_Y = 125;

		// ランキング報酬
		if(RankingElement[0].reward_item_no > 0)
		{
			RankingTextLabel.enabled = true;
			RankingSprite.enabled = true;

			for(int i = 0; i < RankingElement.Length; i++)
			{
				// 報酬のない順位以降は表示しない
				if(RankingElement[i].reward_item_no <= 0)
				{
					break;
				}

				// 生成したバーにフォーマットを挿入
				GameObject Bar = CommonApiBase.CreatePreUI(RewardItemBarPrefab,RewardPanel.transform);

				// Pos_Y only advances when a bar is created, so a failed creation leaves no gap.
				if(Bar != null)
				{
					Bar.transform.localPosition = new Vector3(0, Pos_Y,0);
					RewardBarList.Add(Bar);
					OfficialPvRewardItemBar Barctrl = Bar.GetComponent<OfficialPvRewardItemBar>();
					Barctrl.SetInfo(RankingElement[i]);
					Pos_Y -= REWARD_BAR_SPACE;
				}
			}

			// Extra gap separating the ranking bars from the point heading that follows.
			Pos_Y -= REWARD_BAR_SPACE;
		}
		else
		{
			RankingTextLabel.enabled = false;
			RankingSprite.enabled = false;
		}

		// BP報酬
		if(BpElement[0].reward_item_no > 0)
		{
			// Pテキストとスプライトを見えるようにする
			PointTextLabel.enabled = true;
			PointSprite.enabled = true;

			// テキストを報酬バーの高さに揃える
			Vector3 Pos = PointTextLabel.transform.localPosition;
			PointTextLabel.transform.localPosition = new Vector3(Pos.x, Pos_Y, Pos.z);

			// スプライトも同じ高さに揃える
			Pos = PointSprite.transform.localPosition;
			PointSprite.transform.localPosition = new Vector3(Pos.x, Pos_Y+5, Pos.z);

			for(int i = 0; i < BpElement.Length; i++)
			{
				// 報酬のないものより後は表示しない
				if(BpElement[i].reward_item_no <= 0)
				{
					break;
				}

				// 生成したバーにフォーマットを挿入
				GameObject Bar = CommonApiBase.CreatePreUI(RewardItemBarPrefab, RewardPanel.transform);
				
				if(Bar != null)
				{
					Bar.transform.localPosition = new Vector3(0, Pos_Y,0);
					
					RewardBarList.Add(Bar);// 削除管理のためへ
					
					// バーに挿入内容を追加
					OfficialPvRewardItemBar Barctrl = Bar.GetComponent<OfficialPvRewardItemBar>();
					
					
					Barctrl.SetInfo(BpElement[i]);
					
					Pos_Y -= REWARD_BAR_SPACE;
				}
			}
		}
		else
		{
			PointSprite.enabled = false;
			
			PointTextLabel.enabled = false;
		}
	}

	/// <summary>panel位置とクリップ範囲の初期化</summary>
	private void PanelPosInit()
	{
		switch(selectMode)
		{
			case Mode.Reward:
			RewardPanel.transform.localPosition = DEFAULT_PANEL_POS;
			RewardPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
			break;
			default:
			SchedulePanel.transform.localPosition = DEFAULT_PANEL_POS;
			SchedulePanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
			break;
		}
	}

	/// <summary>子クラスクリック時の処理</summary>
	public override void OnChildClick(GameObject component)
	{
		// Buttons are told apart by their GameObject names, so renaming a button in the prefab
		// silently disables it.
		string name = component.name;
		if(name == "EntryButton")
		{
			SetMode(Mode.Entry);
		}
		else if (name == "QualifyingButton")
		{
			SetMode(Mode.Qualifying);
		}
		else if(name == "FinalSelectionButton")
		{
			SetMode(Mode.FinalSelection);
		}
		else if(name == "RewardButton")
		{
			SetMode(Mode.Reward);
		}
		else if(name == "CloseButton")
		{
            result.Invoke(GameConstants.WindowResult.Close);
            GameObject.Destroy(this.GetComponent<OfficialPvScheduleWindow>().gameObject);
        }
	}
    /// <summary>
    /// The back key closes exactly as the close button does.
    /// </summary>
    public override void OnBackKey()
    {
        result.Invoke(GameConstants.WindowResult.Close);
        GameObject.Destroy(this.GetComponent<OfficialPvScheduleWindow>().gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.GetComponent<OfficialPvScheduleWindow>().gameObject);
    }

    /// <summary>フォーカスするオブジェクトのリスト取得</summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> ObjList = new List<GameObject>();
        ObjList.Add(EntryButtonLabel.transform.parent.gameObject);
        ObjList.Add(QualifyingButtonLabel.transform.parent.gameObject);
        ObjList.Add(FinalSelectionButtonLabel.transform.parent.gameObject);
        ObjList.Add(RewardButtonLabel.transform.parent.gameObject);
        ObjList.Add(CloseButtonLabel.transform.parent.gameObject);
        ObjList.Add(ScheduleDescWindowObj);
        ObjList.Add(RewardDescWindowObj);
        return ObjList;
    }
}
