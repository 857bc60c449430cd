/*
 * Shows the detail window for one selected achievement: its name, description, progress text, the
 * reward list and a button to claim the reward. Create instantiates the prefab and calls SetInfo,
 * which fills the labels, decides whether the claim button stays visible and builds the cursor
 * focus list. Clicks arrive through OnChildClick and run as a coroutine, and the claim button runs
 * GetRewardTask, which sends the claim request and then shows a result dialog. Every close goes
 * through Close, which reports a result to the callback stored by SetInfo and destroys the window,
 * so SetInfo must run before any click or back key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Torrelix;

/// <summary>
/// アチーブメントのカテゴリ一覧.
/// </summary>
public class AchievementCategory : UiPanelControl
{
	[SerializeField]
	/// <summary>タイトルラベル.</summary>
	private UILabel m_TitleLabel = null;
	[SerializeField]
	/// <summary>報酬ボタンラベル.</summary>
	private UILabel m_RewardButtonLabel = null;
	[SerializeField]
	/// <summary>戻るボタンラベル.</summary>
	private UILabel m_BackButtonLabel = null;
	[SerializeField]
	/// <summary>条件ラベル.</summary>
	private UILabel m_ContentTextLabel = null;
	[SerializeField]
	/// <summary>達成状況ラベル.</summary>
	private UILabel m_ProgressTextLabel = null;
	[SerializeField]
	/// <summary>報酬ラベル.</summary>
	private UILabel m_RewardTextLabel = null;
	[SerializeField]
	/// <summary>達成状況テキストラベル.</summary>
	private UILabel m_ProgressLabel = null;
	[SerializeField]
	/// <summary>報酬テキストラベル.</summary>
	private UILabel m_RewardLabel = null;
	[SerializeField]
	/// <summary>報酬獲得ボタンオブジェクト.</summary>
	private GameObject m_RewardButtonObj = null;
    [SerializeField]
	/// <summary>説明文パネル.</summary>
	private ItemDescPanel m_DescPanel = null;

	/// <summary>一覧で選ばれた詳細.</summary>
	private AchievementManager.AchievementInfo m_SelectInfo = null;
	/// <summary>結果のアクション.</summary>
	private System.Action<GameConstants.WindowResult> m_Result = null;

	/// <summary>カーソルの挙動制御用</summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Read only by Close, where it replaces whatever result was requested with CloseAll.
	/// </summary>
	private bool m_WillCloseAll = false;

	/// <summary>
	/// 一気に全部閉じるフラグ.
	/// 一覧も強制的に閉じる。
	/// </summary>
	public bool WillCloseAll
	{
		set{ m_WillCloseAll = value; }
		get{ return m_WillCloseAll; }
	}

	/// <summary>
	/// 生成.
	/// </summary>
	/// <param name="res">結果のアクション.</param>
	/// <param name="in_info">成果詳細.</param>
	/// <returns>生成したオブジェクト.</returns>
	public static AchievementCategory Create(System.Action<GameConstants.WindowResult> res, AchievementManager.AchievementInfo in_info)
	{
		// Unity calls Awake when the prefab is instantiated, so the fixed label texts are already
		// set before SetInfo fills the achievement-specific ones.
		AchievementCategory achievementCategory = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_PREFAB_PATH + "Menu/Achievements/Category")
			.GetComponent<AchievementCategory>();

		achievementCategory.SetInfo(res, in_info);

		return achievementCategory;
	}

	/// <summary>
	/// 起動.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
        m_ContentTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_TITLE_03);

        //ラベル
        m_ProgressTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_TITLE_01);
		m_RewardTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_TITLE_02);
        m_RewardButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_TITLE_06);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_TITLE_07);
	}

	/// <summary>
	/// 情報設定.
	/// </summary>
	/// <param name="res">結果のアクション.</param>
	/// <param name="in_info">選ばれた詳細.</param>
	public void SetInfo(System.Action<GameConstants.WindowResult> res, AchievementManager.AchievementInfo in_info)
	{
		//コールバック設定
		m_Result = res;

		//情報を格納
		m_SelectInfo = in_info;

		//アチーブメント名
		m_TitleLabel.text = m_SelectInfo.element.name;

		//説明文
        m_DescPanel.DescText = m_SelectInfo.element.description;

		//達成状況
        if (m_SelectInfo.isClear)
        {
            // A cleared achievement passes isClear, so GetValue shows target/target and ignores
            // the value; otherwise status.value_a is the progress, or 0 when there is no status.
            // For example, with value[0] = 5 and value_a = 3 the label ends in "3/5".
            m_ProgressLabel.text = GetValue(m_SelectInfo.element, 0, true);
        }
        else if (m_SelectInfo.status != null)
        {
            var status = m_SelectInfo.status.Value;
            m_ProgressLabel.text = GetValue(m_SelectInfo.element, status.value_a);
        }
        else
        {
            m_ProgressLabel.text = GetValue(m_SelectInfo.element, 0);
        }

		//報酬
		string rewardText = string.Empty;

		//ジェム
		if (m_SelectInfo.element.reward_money > 0)
		{
			// Each typed reward is added only when its amount is above zero, in the order gems,
			// EXP, JEXP, shop coin, gacha tickets; a newline goes in front of a reward only when
			// text already exists. For example, 100 gems and 50 EXP give the money text plus
			// "Gem", a newline, then "50EXP".
			rewardText += CommonUtil.GetTextOfMoneyAmount(m_SelectInfo.element.reward_money, false) + "Gem";
		}

		//経験値
		if (m_SelectInfo.element.reward_exp > 0)
		{
			rewardText += (rewardText != string.Empty) ? "\n" + m_SelectInfo.element.reward_exp + "EXP" : m_SelectInfo.element.reward_exp + "EXP";
		}

        //Junon経験値
        if (m_SelectInfo.element.reward_jexp > 0)
        {
            rewardText += (rewardText != string.Empty) ? "\n" + m_SelectInfo.element.reward_jexp + "JEXP" : m_SelectInfo.element.reward_jexp + "JEXP";
        }

		//G
		if (m_SelectInfo.element.reward_shop_coin > 0)
		{
			if (!string.IsNullOrEmpty(rewardText))
			{
				rewardText += "\n";
			}
			rewardText += "・";
			rewardText += string.Format(StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_ACHIEVEMENT_12), m_SelectInfo.element.reward_shop_coin);
		}

        //ガチャチケット
        if (m_SelectInfo.element.reward_gacha_ticket > 0)
        {
            // The ticket line gets its own newline whenever earlier rewards were already written.
            if (!string.IsNullOrEmpty(rewardText))
            {
                rewardText += "\n";
            }
            rewardText += string.Format(StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_ACHIEVEMENT_29), m_SelectInfo.element.reward_gacha_ticket);
        }
        rewardText += " ";

        //アイテム
        if (rewardText != string.Empty)
        {
            rewardText += "\n";
        }

        int i;
		ItemElement element;
		// Slots whose item_no is 0 or less are skipped. The others are looked up in the global
		// item table and written on one line, each followed by a space, such as "A×2 B×1 ".
		for(i = 0; i < m_SelectInfo.element.rewardItems.Length; i++)
		{
			if(m_SelectInfo.element.rewardItems[i].item_no > 0)
			{
				element = GlobalResources.GLOBAL_RESOURCES.itemData.find( m_SelectInfo.element.rewardItems[i].item_no );
				rewardText = rewardText + element.jpName + "×" + m_SelectInfo.element.rewardItems[i].item_num + " ";
			}
		}

        if (rewardText != string.Empty)
        {
            rewardText += "\n";
        }

		//期間限定
		if (m_SelectInfo.element.etcRewardType  == AchievementElement.EtcRewardType.eTimeLimitedResource)
		{
            // A time-limited resource is listed only for the eTimeLimitedResource reward type, and
            // an id not found in the table adds nothing.
            TimeLimitResourceElement tile_res_ele = GlobalResources.GLOBAL_RESOURCES.timeLimitResourceData.find(m_SelectInfo.element.etcRewardId);
			if (tile_res_ele != null)
			{
				rewardText = rewardText + tile_res_ele.name + "×" + m_SelectInfo.element.etcRewardCount;
			}
		}

        // This text is reused as-is by GetRewardTask in the success message.
        m_RewardLabel.text = rewardText;

		//報酬ボタン
		if(!m_SelectInfo.isClear)
		{
			// The claim button is hidden when the achievement is not cleared, when there is no
			// clear record or the reward was already gained, or when the current server group is a
			// WvW or sport server. In any other case its active state is left as it is.
			m_RewardButtonObj.SetActive(false);
		}
		else if (!m_SelectInfo.clearInfo.HasValue || m_SelectInfo.clearInfo.Value.gained)
		{
			//受取済み
			m_RewardButtonObj.SetActive(false);
		}
		else if (ServerInfo.currentServerInfo != null
			&& (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) || GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo)))
		{
			//受け取れないサーバ
			m_RewardButtonObj.SetActive(false);
		}

        SetFocus();

		//報酬ボタンを選択状態にする
		if (m_RewardButtonObj.activeSelf)
		{
			// The cursor starts on the claim button only when it is visible. DontRequireReceiver
			// means nothing fails if the selected object has no OnFocusSelect handler.
			m_FocusCom.SelectObject(m_RewardButtonObj, false);
			m_FocusCom.selectedObject.SendMessage("OnFocusSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// 達成状況の文字列を取得する.
	/// </summary>
	/// <param name="in_ele">アチーブメント情報.</param>
	/// <param name="value">表示する段階.</param>
	/// <param name="isClear">クリアかどうか.</param>
	private string GetValue(AchievementElement in_ele, long value, bool isClear = false)
	{
		string ret = string.Empty;
		// eRunnerStart shows 1/1 or 0/1. Every other kind shows progress over value[0] after the
		// same prefix, or value[0]/value[0] when cleared. For example, value 2 with value[0] = 10
		// gives the prefix plus "2/10".
		AchieveType kind = (AchieveType)in_ele.kind;

		//特殊系はここ

		//ランナア開始
		if (kind == AchieveType.eRunnerStart)
		{
			ret += StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_ACHIEVEMENT_03) +
			(isClear ? "1/1" : "0/1");
			return ret;
		}
		else if (kind == AchieveType.eNormalQuestClear)
		{
			//通常クエストを〇エリアまでクリアしている
			ret += StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_ACHIEVEMENT_07); //その他

			ret += (isClear) ? in_ele.value[0] + "/" + in_ele.value[0] : value + "/" + in_ele.value[0];
			return ret;
		}


		//数値系はここ

		//ランナアランクN
		ret += StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_ACHIEVEMENT_07); //その他
		ret += (isClear) ? in_ele.value[0] + "/" + in_ele.value[0] : value + "/" + in_ele.value[0];
		return ret;
	}
		

	/// <summary>
	/// 報酬受け取りタスク.
	/// </summary>
	/// <returns>実行Enumerator.</returns>
	private IEnumerator GetRewardTask()
	{
		//通信結果
		AchieveGainResponsePacket res = null;

		//サーバに送る
		CommonUtilBase.CreateConnectDialog();
		// The connect dialog covers the request, and the callback stores the server response in
		// res for the checks below.
		yield return CommonApi.AchieveGainStart(delegate(AchieveGainResponsePacket dst) { res = dst; }, m_SelectInfo.element.achive_no);
		CommonUtilBase.DeleteConnectDialog();

		// The window is hidden while the result dialog is shown. On failure, the dialog callback
		// shows it again; on success, it is closed instead.
		CommonUtilBase.SetActiveRecursively(gameObject, false);

		//メッセージ
		string title = string.Empty;
		string message = string.Empty;
        
        if (res.result == ServerApiResult.GAMEAPIRESULT_OK)
		{
            //アイテム取得ウィンドウ
            message = StringTable.GetStringTable(res.GainInventoryType == InventoryType.PRESENT ? (StringTable.TableData.SCENE_MENU_ACHIEVEMENT_04) : (StringTable.TableData.SCENE_MENU_ACHIEVEMENT_01)) +
                "\n" + m_RewardLabel.text;

			OkWindowExec.Create(delegate(bool a_res)
			{
				// After OK, quest targets and shortcuts are updated for the reward items, the
				// manager flag is set and the window closes with OK, or CloseAll when WillCloseAll
				// is set.
				ShortcutCheck(m_SelectInfo.element.rewardItems);
                AchievementManager.m_inst.isGetItrem = true;
                Close(GameConstants.WindowResult.OK);
			}, StringTable.GetStringTable(StringTable.TableData.COMMON_OK), message);
			yield break;
		}

		//スクロール表示にするか
		bool isScroll = false;

		// Both stack overflow results list the reward item names in a scrolling window. Weight
		// over appends the total reward weight, and every other result shows a generic message in
		// the plain window.
		switch (res.result)
		{
			// Box-full results list the reward items, which can be long, so they use the scrolling
			// label window instead of the plain OK window.
			case ServerApiResult.GAMEAPIRESULT_INVENTRY_MAYBE_STACK_OVERFLOW:
				isScroll = true;
				title = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
				message = StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_ACHIEVEMENT_11) + "\n" + GetRewardItemName();
				break;
			case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW:
				isScroll = true;
				title = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
				message = StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_ACHIEVEMENT_09) + "\n" + GetRewardItemName();
				break;
			case ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER:
				//Weight溢れ
				title = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
				message = StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_MENU_TAB_13) + "\n" +
					StringTable.GetStringTable(StringTable.TableData.ERROR_CODE_13) + CalcRewardItemWeight();
				break;
			default:
				title = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
				message = StringTable.GetStringTable(StringTable.TableData.SCENE_MENU_ACHIEVEMENT_15);
				break;
		}

		if (!isScroll)
		{
			OkWindowExec.Create(delegate(bool a_res)
			{
				CommonUtilBase.SetActiveRecursively(gameObject, true);
			}, title, message);
		}
		else
		{
			OkWindowExec.CreateLabelScrollMenu( delegate(bool a_res)
			{
				CommonUtilBase.SetActiveRecursively(gameObject, true);
			}, title, message);
		}
	}

	/// <summary>
    /// 報酬アイテムの名前を取得する.
    /// </summary>
	private string GetRewardItemName()
	{
		ItemElement element;
		string ret = string.Empty;

		for (int i = 0; i < m_SelectInfo.element.rewardItems.Length; i++)
		{
			if (m_SelectInfo.element.rewardItems[i].item_no > 0)
			{
				element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectInfo.element.rewardItems[i].item_no);
				// Each listed item is written as name×count followed by a newline.
				ret = ret + element.jpName + "×" + m_SelectInfo.element.rewardItems[i].item_num + ((i != m_SelectInfo.element.rewardItems.Length) ? "\n" : string.Empty);
			}
		}

		return ret;
    }

	/// <summary>
    /// 報酬アイテムの合計の重さを取得する.
    /// </summary>
	private short CalcRewardItemWeight()
	{
		short weight = 0;

		for (int i = 0; i < m_SelectInfo.element.rewardItems.Length; i++)
		{
			if (m_SelectInfo.element.rewardItems[i].item_no > 0)
			{
				// Each non-empty slot adds its item weight times its count. For example, weight 3
				// and count 4 add 12.
				weight += (short)(GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectInfo.element.rewardItems[i].item_no).weight * m_SelectInfo.element.rewardItems[i].item_num);
			}
		}

		return weight;
	}

	/// <summary>
	/// ショートカットDB更新確認.
	/// </summary>
	private void ShortcutCheck(AchievementElement.RewardItemInfo[] inItemReward)
	{
		List<int> itemShortcutChangeList;

		// Nothing is updated when the first reward slot is empty. Otherwise every non-empty slot
		// is registered with quest progress, and all their item numbers go to a single shortcut
		// update.
		if (inItemReward[0].item_no <= 0)
		{
			return;
		}

		itemShortcutChangeList = new List<int>();

		//クエスト目標
		foreach (var itmeInfo in inItemReward)
		{
			if (itmeInfo.item_no > 0)
			{
				SceneManager.questProgressManager.SetTargetItemInfo(itmeInfo.item_no, itmeInfo.item_num);
                itemShortcutChangeList.Add(itmeInfo.item_no);
			}
		}

        ShortCutManager.m_inst.itemShortCutUpdate(itemShortcutChangeList.ToArray());
    }

	public override void OnChildClick(GameObject component)
	{
		// Clicks run as a coroutine so that the reward task can wait on the server request.
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// クリック参照先.
	/// </summary>
	/// <param name="component">クリックされたオブジェクト.</param>
	/// <returns>なし.</returns>
	private IEnumerator OnClickTask(GameObject component)
	{
		if (component == m_RewardButtonObj)
		{
			//報酬ボタン
			yield return GetRewardTask();
		}
		else if (component == m_BackButtonLabel.transform.parent.gameObject)
		{
			//閉じる
			Close(GameConstants.WindowResult.Close);
		}
	}

	public override void OnBackKey()
	{
        // The back key closes the window in the same way as the back button.
        Close(GameConstants.WindowResult.Close);
	}

	/// <summary>
	/// 指定した結果で閉じる.
	/// </summary>
	/// <param name="windowResult">ウインドウの状態.</param>
	private void Close(GameConstants.WindowResult windowResult)
	{
		if (m_WillCloseAll)
		{
			windowResult = GameConstants.WindowResult.CloseAll;
		}

		// The callback runs before the object is destroyed, and DestroyImmediate removes the
		// object at once instead of at the end of the frame.
		m_Result(windowResult);
		DestroyImmediate(gameObject);
	}

	/// <summary>
	/// フォーカスを設定.
	/// </summary>
	private void SetFocus()
	{
		//初期フォーカス
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		// The focus component covers the objects from GetFocusObjList and is rooted at this
		// window.
		m_FocusCom.disableDefaultLRMove = true;
		//戻るボタンをキャンセルボタンに設定.
		m_FocusCom.SetCancelButtonChange(m_BackButtonLabel.transform.parent.gameObject);
	}

	/// <summary>
	/// フォーカスするオブジェクト一覧を取得する.
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		// The list order is the description panel's scroll objects, then the claim button, then
		// the back button. The claim button is added even when SetInfo has hidden it.
		List<GameObject> targetObjList = new List<GameObject>();
		//説明文のスクロールビュー
		targetObjList.AddRange(m_DescPanel.GetFocusObjList());
		//受け取るボタン
		targetObjList.Add(m_RewardButtonObj);
		//戻るボタン
        targetObjList.Add(m_BackButtonLabel.transform.parent.gameObject);

        return targetObjList;
	}
}
