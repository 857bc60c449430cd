/*
 * Shows the skills of one job as a scrollable list, lets the player pick one and sends that choice
 * to the server. Init takes the job from a menu bar, builds one bar per matching skill tree node,
 * selects the first bar and fills the detail panel from it. Clicks arrive in OnChildClick and are
 * routed by GameObject name. The OK path runs as a coroutine that resolves the highest learned
 * level of the chosen skill, posts it, shows a result window and reloads the job data. m_isClick
 * limits input to one action per frame, and m_isBackKey blocks the back key before Init finishes
 * and while a request is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ThirdJobChangeSkillListMenu : UiPanelControl
{
	//左タイトルテキスト
	[SerializeField] private UILabel m_LeftTitleLabel;
	//右タイトルテキスト
	[SerializeField] private UILabel m_RightTitleLabel;
	//決定ボタンテキスト
	[SerializeField] private UILabel m_OKButtonLabel;
	//戻るボタンテキスト
	[SerializeField] private UILabel m_BackButtonLabel;
	//スキル説明文表示
	[SerializeField] private ItemDescPanel m_SkillDescPanel;
	//スキル名表示
	[SerializeField] private UILabel m_SkillNameLabel;
	//スキルアイコン表示
	[SerializeField] private UISprite m_SkillIconSprite;
	//スキルフレーム表示
	[SerializeField] private UISprite m_SkillFrameSprite;
	//スキル一覧表示スクロールパネル
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
	//決定ボタンスプライト
	[SerializeField] private UISprite m_OKButtonSprite;
	//決定ボタン
	[SerializeField] private GameObject m_OKButton;

	//クリック判定
	private bool m_isClick = false;
	//戻るキー判定
	private bool m_isBackKey = false;
	//職業情報
	private JobElement m_JobInfo;
	//表示したスキルバーのリスト
	private List<ThirdJobChangeSkillBar> m_SkillBarList;
	//現在選択しているスキルバー
	private ThirdJobChangeSkillBar m_NowSelectBar;


	//フォーカスコンポーネント
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Awake runs before Init, so SetFocus builds the focus list while m_SkillBarList is still
	/// empty; Init later replaces those parts once the bars exist.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_isBackKey = false;
		m_SkillBarList = new List<ThirdJobChangeSkillBar>();

		SetText();
		SetFocus();
	}

	/// <summary>
	/// The OK button is hidden first and is shown again only if CreateBar finds at least one bar,
	/// through SetSkillDesc. The back key is enabled only at the end, after the bars and focus
	/// parts are in place.
	/// </summary>
	public void Init(ThirdJobChangeMenuBar bar)
	{
		m_JobInfo = bar.JobInfo;
		//決定ボタンを非表示にしておく
		m_OKButton.SetActive(false);

		//スキルバーを作成
		CreateBar();

		m_FocusCom.SetParts(GetFocusObjList(), true);

		m_isBackKey = true;
	}

	private void SetText()
	{
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_DATA_09);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_DATA_10);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_DATA_01);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.NORMAL,
			gameObject
		);
	}

	/// <summary>
	/// Builds the focus order: skill bars, then the back button (found as the parent of its label),
	/// then the detail panel's own parts, then the OK button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objs = new List<GameObject>();

		//スキル一覧
		foreach (ThirdJobChangeSkillBar bar in m_SkillBarList)
		{
			objs.Add(bar.gameObject);
		}

		//戻るボタン
		objs.Add(m_BackButtonLabel.transform.parent.gameObject);

		//スキル詳細パネル
		objs.AddRange(m_SkillDescPanel.GetFocusObjList());

		//決定ボタン
		objs.Add(m_OKButton);

		return objs;
	}

	/// <summary>
	/// Clearing the flag every frame means at most one click or back key is handled between Update
	/// calls. Later input in the same frame is dropped.
	/// </summary>
	void Update()
	{
		m_isClick = false;
	}

	//子要素のクリックを検知した時に呼ぶ
	public override void OnChildClick(GameObject component)
	{
		// Any name other than the three below still sets m_isClick, so it uses up that frame's
		// click.
		if (!m_isClick)
		{
			m_isClick = true;

			string componentName = component.name;

			/*
			 * 戻るボタン
			 */
			if (componentName == "Button_Back")
			{
				ClickBackButton();
			}
			/*
			 * スキルバー
			 */
			else if (componentName == "SkillBar")
			{
				ClickBar(component);
			}
			/*
			 * 決定ボタン
			 */
			else if (componentName == "Button_OK")
			{
				// The coroutine is started on the manager, because deactivating this GameObject on
				// the next line would stop coroutines started on this component.
				ThirdJobChangeMenuManager.Inst.StartCoroutine(ClickOKButton());
				//処理中は画面を非表示にする
				gameObject.SetActive(false);
			}
		}
	}

	//戻るキーが押されたときの処理を記入
	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			if (!m_isClick)
			{
				m_isClick = true;

				ClickBackButton();
			}
		}
	}

	private void ClickBackButton()
	{
		//メイン画面に戻る
		ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
	}

	/// <summary>
	/// Runs while this panel is inactive. Both the success and failure branches end by reactivating
	/// the panel and re-enabling the back key.
	/// </summary>
	private IEnumerator ClickOKButton()
	{
		//スキルバーで選択しているスキルIDを入れる変数
		int skill_id;

		//処理中は戻るキーを無効にする
		m_isBackKey = false;

		//背後の入力制御
		CommonUtil.CreateConnectDialog();

		// Defaults to failure, so if the callback never sets a result, the failure window is
		// shown.
		ServerApiResult res = ServerApiResult.GAMEAPIRESULT_FAIL;

		//スキルID受け渡し
		skill_id = GetSkillLearningMaxLevel(m_NowSelectBar.SkillNode.skillItem.skill_item_no).skill_item_no;

		//サーバーに送る
		yield return CommonApi.ModifyJobStrageInfo(
			//数値
			(r) =>
			{
				res = r;
			},

			//入力データ
			m_JobInfo.id,
			skill_id
		);

		//背後の入力制御解除
		CommonUtil.DeleteConnectDialog();


		if (res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			//ショートカット削減スキル削除
			RemoveShortCutPreMasterSkill(skill_id);

			//完了した旨表示
			OKWindowWithFrame completeWindow = OKWindowWithFrame.Create(false);
			completeWindow.SetModal();
			completeWindow.SetMsg(
				StringTable.GetStringTable(StringTable.TableData.STRING_DATA_09),
				string.Format(
					StringTable.GetStringTable(StringTable.TableData.STRING_DATA_08),
					m_NowSelectBar.SkillNode.skillItem.japanese_name
				),
				StringTable.GetStringTable(StringTable.TableData.STRING_DATA_05)
			);

			// A destroyed Unity object compares as false, so this loop waits until the player
			// closes the window.
			while (completeWindow)
			{
				yield return null;
			}

			//職業情報を取得し直す
			CommonUtil.CreateConnectDialog();

			// Waits for the manager to reload the job storage info before the panel is shown
			// again.
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(
					ThirdJobChangeMenuManager.Inst.GetJobStrageInfo()
				);

			CommonUtil.DeleteConnectDialog();
		}
		else
		{
			//通信に失敗しました画面表示
			GameObject windowObj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.PREFAB_OK_WINDOW);
			OKWindow window = windowObj.AddComponent<OKWindow>();
			window.SetModal();
			window.SetText(
				StringTable.GetStringTable(StringTable.TableData.STRING_DATA_07),
				StringTable.GetStringTable(StringTable.TableData.STRING_DATA_03)
			);
			window.SetButtonText(StringTable.GetStringTable(StringTable.TableData.STRING_DATA_12));

			while (window)
			{
				yield return null;
			}
		}

		//画面を再表示して戻るキーを有効にする
		gameObject.SetActive(true);
		m_isBackKey = true;
	}

	/// <summary>
	/// Returns early when the selected bar is clicked again, so it is not deselected. Otherwise the
	/// new bar is selected before the previous one is cleared, and the detail panel follows the new
	/// bar.
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		ThirdJobChangeSkillBar bar = null;

		//既に選択しているのと同じのをクリックした場合は何もしない
		if (obj == m_NowSelectBar.gameObject)
		{
			return;
		}

		/*
		 * クリックされたオブジェクトのデータを入れて選択
		 * スキルの詳細も表示
		 */
		bar = obj.GetComponent<ThirdJobChangeSkillBar>();
		bar.Select();

		//前に選択していたスキルバーの選択を解除
		m_NowSelectBar.NonSelect();

		//選択中のスキルバー設定
		m_NowSelectBar = bar;

		SetSkillDesc(bar.SkillNode);
	}




	/// <summary>
	/// スキル詳細
	/// </summary>
	/// <param name="ele"></param>
	private void SetSkillDesc(SkillTreeNodeElement ele)
	{
		// A null node resets the panel to the empty icon and frame index 0 and hides OK. A real
		// node uses frame index 1 and shows OK.
		if (ele != null)
		{
			SkillDescription skillDesc = new SkillDescription(ele.skillItem);
			m_SkillDescPanel.DescText = skillDesc.GetDescriptionText();
			m_RightTitleLabel.text = ele.skillItem.japanese_name;
			m_SkillNameLabel.text = ele.skillItem.japanese_name;

			AtlasResources.inst.SetSkillSpriteAtlas(m_SkillIconSprite, ele.skillItem.icon_texture_name);
			// The frame takes the atlas that SetSkillSpriteAtlas just gave the icon.
			m_SkillFrameSprite.atlas = m_SkillIconSprite.atlas;
			m_SkillFrameSprite.spriteName = GameConstants.SKILL_FRAME_SPRITE_NAME[1];
		}
		else
		{
			m_SkillDescPanel.DescText = string.Empty;
			m_SkillNameLabel.text = string.Empty;
			m_SkillIconSprite.atlas = AtlasResources.inst.novice_atlas1;
			m_SkillIconSprite.spriteName = GameConstants.SKILL_ICON_NONE_SPRITE_NAME;
			m_SkillFrameSprite.atlas = AtlasResources.inst.novice_atlas1;
			m_SkillFrameSprite.spriteName = GameConstants.SKILL_FRAME_SPRITE_NAME[0];

			//何も選択していない場合は、決定ボタンを非表示にして以下の処理は通らないようにする
			m_OKButton.SetActive(false);

			return;
		}

		//決定ボタンを表示する
		m_OKButton.SetActive(true);
	}


	/// <summary>
	/// スキル欄に表示するスキルを取得
	/// </summary>
	/// <returns></returns>
	private List<SkillTreeNodeElement> GetDispSkillList()
	{
		// Keeps the global tree node order and only the nodes whose jobNo equals the job's id. The
		// result is empty if none match.
		List<SkillTreeNodeElement> skilles = new List<SkillTreeNodeElement>();

		foreach (SkillTreeNodeElement sTN in GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList)
		{
			//選択中の職業に合うスキルのみ
			if (sTN.jobNo != m_JobInfo.id)
			{
				continue;
			}

			skilles.Add(sTN);
		} 

		return skilles;
	}


	/// <summary>
	/// スキルの最大レベルで習得しているかどうか
	/// </summary>
	/// <param name="skillNodeID"></param>
	/// <returns></returns>
	private SkillItemElement GetSkillLearningMaxLevel(int skillNodeID)
	{
		// Starts from the item for the given number, then walks the learned list. An entry is
		// skipped when CompareSkill_Node is false or when its level is below the current result's
		// level. Otherwise it becomes the result, and later entries are compared against it.
		// Returns null if no learned entry was accepted. Example: given level 1, with learned
		// levels 1 and 3 on the same node, the result becomes level 1, then level 3.
		SkillItemElement res = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillNodeID);

		//最大レベルのスキルが習得済みかどうか
		bool findFlag = false;
		//習得スキルリスト
		foreach (int learningID in ThirdJobChangeMenuManager.Inst.LearningSkillList)
		{
			SkillItemElement tmpSkillItem = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(learningID);

			if (GlobalResources.GLOBAL_RESOURCES.skillItemData.CompareSkill_Node(tmpSkillItem.skill_item_no, res.skill_item_no) == false)
			{
				continue;
			}
			else if (res.skill_level > tmpSkillItem.skill_level)
			{
				continue;
			}

			//リターンするスキルを習得済みかどうか
			findFlag = true;

			res = tmpSkillItem;
		}

		//リターンするスキルを習得していなかったらnullを返す
		if (findFlag == false)
		{
			res = null;
		}

		return res;
	}

	/// <summary>
	/// ショートカット登録されているスキルを削除
	/// </summary>
	/// <param name="newSkillNo">ショートカットスキルの番号</param>
	private void RemoveShortCutPreMasterSkill(int newSkillNo)
	{
	}


	/// <summary>
	/// スキルバー作成
	/// </summary>
	private void CreateBar()
	{
		//削除
		BarDestroy();

		// Nodes without a skill item are skipped. Nodes with condition_display equal to 1 are
		// listed only when some level of that skill has been learned.
		List<SkillTreeNodeElement> skills = GetDispSkillList();

		//スキル欄に並べる
		foreach (SkillTreeNodeElement sTN in skills)
		{
			if (sTN.skillItem == null)
			{
				continue;
			}
			//表示条件付きのスキルは、最大レベルで習得していない場合は表示しない
			else if (sTN.skillItem.condition_display == 1 && GetSkillLearningMaxLevel(sTN.skillItem.skill_item_no) == null)
			{
				continue;
			}

			//メニューバー生成
			ThirdJobChangeSkillBar bar = CommonApi.CreateUi(
				GameConstants.UI_ROOT_PATH,
				GameConstants.PREFAB_THIRD_JOB_CHANGE_SKILL_BAR,
				true
			).GetComponent<ThirdJobChangeSkillBar>();

			//スキルノード情報セット
			bar.SkillNode = sTN;

			//スキルリストに登録
			m_SkillBarList.Add(bar);

			//スクロールパネルに追加
			m_ScrollBarPanel.AddBar(bar.gameObject, this);

			bar.gameObject.SetActive(false);
			bar.gameObject.SetActive(true);
		}

		//スクロール位置を一番上に戻す
		m_ScrollBarPanel.ScrollReset(false);

		//１つ以上スキル欄のスキルバーがあった場合、先頭のスキルバーの情報を表示する
		if (m_SkillBarList.Count != 0)
		{
			// The first bar becomes the current selection, so a later ClickBar has a previous bar
			// to deselect.
			SetSkillDesc(m_SkillBarList[0].SkillNode);
			m_NowSelectBar = m_SkillBarList[0];
			//先頭のスキルバーを選択状況にする
			m_SkillBarList[0].Select();
		}
		//0個しかスキルバーがなかったら何もナシの状態表示にする
		else
		{
			// With no bars, the panel shows the empty state and the OK button stays hidden.
			SetSkillDesc(null);
		}
	}

	/// <summary>
	/// スキルバーを全て削除して空にする
	/// </summary>
	private void BarDestroy()
	{
		//削除準備
		m_SkillBarList.Clear();

		//ボタン削除
		m_ScrollBarPanel.AllBarDestroy();
	}
}
