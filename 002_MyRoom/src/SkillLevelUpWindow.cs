/*
 * A pop-up that shows one skill's name, level, cost, icon and description, and lets the player
 * learn it. Create instantiates the prefab, and InfoUpdate fills the labels from a
 * SkillItemElement. Clicks arrive through OnChildClick and run OnClickTask, which either starts
 * LearnTask or calls Close. LearnTask checks the level and prerequisite rules, asks for
 * confirmation and sends the learn request. It then registers the job master if needed, rewrites
 * matching shortcuts, and finally reports Activity through m_Result and destroys the window; Close
 * reports Cancel instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スキル習得で表示されるウィンドウ
/// </summary>
public class SkillLevelUpWindow : UiPanelControl
{
    public delegate void OnOffEventHandler(bool enable);
    /// <summary>
    /// Listeners receive false just before the learn request goes to the server. They receive true
    /// when the window reappears after a failed-condition message.
    /// </summary>
    public event OnOffEventHandler OnOffEvent
    {
        add { m_OnOffEvent += value; }
        remove { m_OnOffEvent -= value; }
    }

    private event OnOffEventHandler m_OnOffEvent = null;

    [SerializeField]
    UILabel m_TitleLabel = null;//師:習得

    [SerializeField]
    UILabel m_LearnButtonLabel = null;//&LearnButton習得

    [SerializeField]
    UILabel m_BackButtonLabel = null;//&Back戻る

    [SerializeField]
    UILabel m_SkillDetailLabel = null;//スキル 詳細

    [SerializeField]
    UILabel m_SkillNameLabel = null;//スキル名

    [SerializeField]
    UILabel m_SkillLevelLabel = null;//レベル

    [SerializeField]
    UILabel m_SkillSpLabel = null;//必要ポイント

    [SerializeField]
    UILabel m_SkillLvTextLabel = null;//習得Lv:

    [SerializeField]
    UISprite m_SkillTexture = null;//スキルアイコン

    [SerializeField]
    GameObject m_DetailWindow = null;//詳細

    /// <summary>
    /// Shows the player's current job experience. InfoUpdate prefixes it with Const.RED when it is
    /// below the skill's costPoint.
    /// </summary>
    [SerializeField]
    UILabel m_PossessionJexpLabel = null;
    [SerializeField]
    UILabel m_PossessionJexpTextLabel = null;//所持経験値
    [SerializeField]
    UILabel m_NeedJexpLabel = null;//必要経験値
    [SerializeField]
    UILabel m_NeedJexpTextLabel = null;//必要経験値

    SkillItemElement m_SelectSkill = null;//選択スキル

    public SkillBranchWindow BranchWindow { get; set; }

    public SkillItemElement SelectSkill
    {
        get { return m_SelectSkill; }
    }

    /// <summary>
    /// Set only in InfoUpdate from SkillWindowManager.m_inst.NumJobNo. LearnTask uses it to filter
    /// job storage entries and as the job passed to ModifyJobStrageInfo.
    /// </summary>
    int job_id;
    //コールバック
    System.Action<GameConstants.WindowResult> m_Result = null;
    //クリック処理中
    bool isClickEnable;
    //フォーカスコンポーネント
    UIFocusableComponent m_FocusCom = null;

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="result"></param>
    /// <param name="nextEle"></param>
    /// <returns></returns>
    public static SkillLevelUpWindow Create( System.Action<GameConstants.WindowResult> result , SkillItemElement nextEle )
    {
        //プレハブを取得
        SkillLevelUpWindow win = CommonApiBase.CreateUi( "Prefab/UI/" , "SkillLevelUpWindow" ).GetComponent<SkillLevelUpWindow>();
        //初期化
        win.Init( result , nextEle );
        return win;
    }

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public static SkillLevelUpWindow Create(System.Action<GameConstants.WindowResult> result)
    {
        //プレハブを取得
        SkillLevelUpWindow win = CommonApiBase.CreateUi("Prefab/UI/", "SkillLevelUpWindow").GetComponent<SkillLevelUpWindow>();
        // This overload skips Init, so m_SelectSkill stays null until the caller calls InfoUpdate.
        // Until then LearnTask returns at once.
        win.m_Result = result;
        // Hides the back button's parent object and moves the learn button's parent to x = 0,
        // leaving a single button.
        win.m_BackButtonLabel.transform.parent.gameObject.SetActive(false);
        win.m_LearnButtonLabel.transform.parent.SetLocalPosX(0);
        return win;
    }

    protected override void Awake()
    {
        // Fixed texts and the focus component are set here. InfoUpdate later overwrites
        // m_PossessionJexpTextLabel depending on affordability.
        base.Awake();

        //文字
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_0000146);//習得
        m_LearnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_0000147);//習得
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_0000001);//戻る
        m_NeedJexpTextLabel.text
            = StringTable.GetStringTable(StringTable.TableData.ST_0000126) + Const.SPACE;
        m_PossessionJexpTextLabel.text
            = StringTable.GetStringTable(StringTable.TableData.ST_0000142) + Const.SPACE;
        //フォーカスセット
        SetFocus();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="result"></param>
    /// <param name="nextEle"></param>
    /// <returns></returns>
    private void Init(System.Action<GameConstants.WindowResult> result , SkillItemElement nextEle)
    {
        m_Result = result;
        InfoUpdate( nextEle );
    }

    /// <summary>
    /// 情報更新
    /// </summary>
    public void InfoUpdate( SkillItemElement nextEle )
    {
        m_SelectSkill = nextEle;

        // skilldata can be null. In that case the cost label stays disabled with empty text.
        SkillElement skilldata = GlobalResources.GLOBAL_RESOURCES.skillData.find(m_SelectSkill.charge0_normal_skill_id);//スキルデータ取得
        SkillItemElement.SkillTrigger triger = (SkillItemElement.SkillTrigger)m_SelectSkill.trigger;
        bool flag = false;//フラグ

        //名前
        m_SkillNameLabel.text = m_SelectSkill.japanese_name;

        //レベル
        m_SkillLevelLabel.text = m_SelectSkill.skill_level.ToString();

        //消費スキルポイント
        m_SkillSpLabel.enabled = false;
        m_SkillSpLabel.text = string.Empty;
        if (skilldata != null)
        {
            m_SkillSpLabel.text = m_SkillSpLabel.text + string.Format(StringTable.GetStringTable(StringTable.TableData.ST_0000118), skilldata.consume_skill_point);
            // The label is shown only if some cost exists. For example, consume_skill_point 0 and
            // consume_jobexp 0 leave it hidden even though its text was written.
            flag = skilldata.consume_skill_point > 0 || skilldata.consume_jobexp > 0;

            if (skilldata.consume_jobexp > 0)
            {
                m_SkillSpLabel.text = m_SkillSpLabel.text + " " + string.Format(StringTable.GetStringTable(StringTable.TableData.ST_0000121), skilldata.consume_jobexp);
            }

            m_SkillSpLabel.enabled = flag;
        }

        //スキルアイコン
        AtlasResources.inst.SetSkillSpriteAtlas(m_SkillTexture, m_SelectSkill.icon_texture_name);

        //詳細
        m_SkillDetailLabel.text = DetailTextSet();
        // The label's height is relativeSize.y times its local scale. For example, 5 × 20 = 100
        // against a window scale of 120 minus 10 = 110 fits, so the detail window's collider is
        // enabled; a taller text disables it.
        Vector2 detailScale = m_SkillDetailLabel.relativeSize;
        //詳細がウィンドウ内に収まるか
        if (detailScale.y * m_SkillDetailLabel.transform.localScale.y <= (m_DetailWindow.transform.localScale.y - 10))
        {
            m_DetailWindow.GetComponent<Collider>().enabled = true;
        }
        else
        {
            m_DetailWindow.GetComponent<Collider>().enabled = false;
        }

        //スキルコストの取得
        job_id = SkillWindowManager.m_inst.NumJobNo;
        // Affordability compares costPoint with jobExperience. For example, a cost of 300 against
        // 250 owned takes the red branch below.
        int point = PlayerController.inst.playerStatus.jobExperience;
        //必要コスト
        m_NeedJexpLabel.text = nextEle.costPoint.ToString();
        //持ってるJEXP
        m_PossessionJexpLabel.text = point.ToString();


        if (nextEle.costPoint <= point)
        {
            m_PossessionJexpTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_0000142) + Const.SPACE;
        }
        else
        {
            // The "[-]" ends the colour started by the Const.RED prefix in the label markup, so
            // only the caption is tinted and the trailing space is dropped. The value label gets
            // the prefix with nothing after it.
            m_PossessionJexpTextLabel.text = Const.RED + StringTable.GetStringTable(StringTable.TableData.ST_0000142) + "[-]";
            m_PossessionJexpLabel.text = Const.RED + point.ToString();
        }

    }

    /// <summary>
    /// 詳細文章セット
    /// </summary>
    public string DetailTextSet()
    {
        // The level-up condition text comes first and the description follows. No separator is
        // added here.
        string result = string.Empty;
        SkillDescription skillDesc = new SkillDescription(m_SelectSkill);
        result += skillDesc.GetLevelUpCondition();
        result += skillDesc.GetDescriptionText();
        return result;
    }
    /// <summary>
    /// スキル習得遷移実行
    /// </summary>
    /// <returns></returns>
    IEnumerator LearnTask()
    {
        if (m_SelectSkill == null)
        {
            yield break;
        }

        string message = string.Empty;

        //前提スキル情報の取得
        SkillItemElement preSkill = SkillWindowManager.m_inst.GetPreconditionSkill(m_SelectSkill.precondition_skill_item_no);
        //前提スキルが存在するかどうか
        if (preSkill == null)
        {
            message = StringTable.GetStringTable(StringTable.TableData.ST_0000133);//前提スキルを取得していません
        }
        else
        {
            message = string.Empty;

            if (m_SelectSkill.limitLv > PlayerController.inst.playerStatus.level)//レベル制限判定
            {
                message = StringTable.GetStringTable(StringTable.TableData.ST_0000134);//レベルが足りません
            }

            // This check runs after the level check. If both fail, the prerequisite-level message
            // overwrites the level message.
            if (SkillWindowManager.m_inst.IsPreconditionSkill(m_SelectSkill.precondition_skill_item_no) == false)//前提スキル習得判定
            {
                message = StringTable.GetStringTable(StringTable.TableData.ST_0000135);//前提スキルのレベルが足りません
            }
        }

        if (message != string.Empty)
        {
            // The window is hidden while the OK dialog is up. Its callback shows the window again,
            // clears isClickEnable so buttons work again, and notifies listeners with true.
            gameObject.SetActive(false);

            OkWindowExec.Create(
                (bool arg1) =>
                {
                    gameObject.SetActive(true);

                    isClickEnable = false;
                    if (m_OnOffEvent != null)
                        m_OnOffEvent(true);
                },
                StringTable.GetStringTable(StringTable.TableData.ST_0000136),
                message
            );

            yield break;
        }

        //YesNoダイアログ呼び出し
        bool? yes_no = null;
        YesNoExec.Create(
            (bool arg1) => { yes_no = arg1; },
            StringTable.GetStringTable(StringTable.TableData.ST_0000136),
            StringTable.GetStringTable(StringTable.TableData.ST_0000137) + string.Format(StringTable.GetStringTable(StringTable.TableData.ST_0000141), m_SelectSkill.japanese_name, m_SelectSkill.skill_level));
        while (!yes_no.HasValue)
        {
            yield return null;
        }

        if (yes_no.Value == true)
        {
            // Job experience is checked again after confirmation. If it is short, the task ends
            // silently and only re-enables clicks.
            if (m_SelectSkill.costPoint > PlayerController.inst.playerStatus.jobExperience)
            {
                this.isClickEnable = false;
                yield break;
            }

            if (m_OnOffEvent != null)
                m_OnOffEvent(false);

            //スキル習得実行
            CommonUtilBase.CreateConnectDialog();
            // Starts as FAIL, so the request counts as failed unless the callback explicitly
            // reports OK. On failure, the OK dialog's callback calls Close, which reports Cancel.
            ServerApiResult s_result = ServerApiResult.GAMEAPIRESULT_FAIL;
            yield return CommonApi.LerningSkillLernStart((ServerApiResult res) => { s_result = res; }, m_SelectSkill.skill_item_no);
            if (s_result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                CommonUtilBase.DeleteConnectDialog();
                OkWindowExec.Create(
                    (bool arg2) =>
                    {
                        Close();
                    },
                    StringTable.GetStringTable(StringTable.TableData.ST_0000136),
                    StringTable.GetStringTable(StringTable.TableData.ST_0000140));
                yield break;
            }

            //ジョブマスター登録済みか確認を行う
            List<SkillItemElement> _eles = SkillWindowManager.m_inst.FindTargetLevelSkill(m_SelectSkill.skill_item_no, m_SelectSkill.skill_level - 1);
            bool isMaster = false;
            if (_eles != null)
            {
                yield return CommonApi.GetJobStrageList(
                    (JobStrageRespons.JobStrageInfo[] _res) => {
                        // Only entries whose job_no equals job_id are considered. isMaster becomes
                        // true when such an entry's master_skillitem_no matches any skill in
                        // _eles.
                        int i;
                        for (i = 0; i < _res.Length; ++i)
                        {
                            JobStrageRespons.JobStrageInfo info = _res[i];

                            //操作中のジョブ番号のみ行う
                            if (this.job_id != info.job_no)
                            {
                                continue;
                            }

                            //ジョブマスター登録済みか判定
                            if (_eles.Find(item =>
                             item.skill_item_no == info.master_skillitem_no)
                              != null)
                            {
                                isMaster = true;
                            }
                        }
                    });

                // When no match was found, the current skill item is registered as master for this
                // job. The server result is ignored.
                if (!isMaster)
                {
                    //ジョブマスターに登録
                    yield return CommonApi.ModifyJobStrageInfo(
                        (ServerApiResult _res) => { },
                        job_id,
                        m_SelectSkill.skill_item_no);
                }
            }

            //ショートカットスキルの再登録を行う
            SkillItemElement skillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.GetLevelOneSkill(m_SelectSkill.skill_item_no);
            var nodeSkis = SkillWindowManager.m_inst.GetSkillTreeNodeSkill(skillEle.skill_item_no);
            List<int> indexes = ShortCutManager.m_inst.myCharaShortcut.GetSkillIndexs(nodeSkis);
            
            SkillElement skilldata = GlobalResources.GLOBAL_RESOURCES.skillData.find(m_SelectSkill.charge0_normal_skill_id);
            if( indexes.Count > 0 && skilldata != null )
            {
                // skilldata may be null, as in InfoUpdate. In that case the shortcuts are not re-registered.
                SkillInfo skill = new SkillInfo(
                    m_SelectSkill.japanese_name,
                    m_SelectSkill.limitLv,
                    skilldata.consume_skill_point,
                    skilldata.consume_jobexp,
                    m_SelectSkill.icon_texture_name);
                skill.skillNo = skilldata.skill_no;
                skill.skillItemNo = m_SelectSkill.skill_item_no;

                SkillShortcutData sd = new SkillShortcutData(
                    new SkillInstance( m_SelectSkill )
                    , skill );

                // Every matching slot is overwritten with the same data for the newly learned
                // level, keyed by the skill item number as a string.
                foreach ( int i in indexes )
                {
                    ShortCutManager.m_inst.ShortcutSave<SkillShortcutData>( sd , ShortcutKind.Skill , i , m_SelectSkill.skill_item_no.ToString() );
                }

                ShortCutManager.m_inst.ShortCutButtonUpdate();
            }

            ///ウィンドウを閉じます.
            CommonUtilBase.DeleteConnectDialog();
            // After success, isClickEnable stays true, so no further clicks are handled before the
            // OK callback reports Activity and destroys the window.
            OkWindowExec.Create(
                (bool arg2)=>
                {
                    m_Result(GameConstants.WindowResult.Activity);
                    Destroy(gameObject);
                } ,
                StringTable.GetStringTable(StringTable.TableData.ST_0000136) ,
                StringTable.GetStringTable(StringTable.TableData.ST_0000139));
        }
        else
        {
            this.isClickEnable = false;
        }
    }

    /// <summary>
    /// 終了
    /// </summary>
    public void Close()
    {
        // m_Result must have been set by Create, or this call throws. Used by the back button, the
        // back key and a failed learn request.
        m_Result(GameConstants.WindowResult.Cancel);
        Destroy(this.gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        // Every click starts a new coroutine; the isClickEnable check inside OnClickTask keeps a
        // second click from running while one is still being handled.
        StartCoroutine( OnClickTask(component) );
    }

    /// <summary>
    /// 各種イベント
    /// </summary>
    /// <param name="component"></param>
    /// <returns></returns>
    private IEnumerator OnClickTask( GameObject component )
    {
        // True means a click is already being handled, so this click is ignored.
        if ( isClickEnable )
        {
            yield break;
        }

        string cName = component.name;

        // Buttons are matched by GameObject name. Any other name is ignored without setting the
        // flag.
        if ( cName == "LearnButton" )
        {
            isClickEnable = true;
            yield return LearnTask();
        }
        else if ( cName == "BackButton" )
        {
            isClickEnable = true;
            Close();
        }
    }

    public override void OnBackKey()
    {
        // The back key does nothing while an overlay panel exists.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        Close();
    }

    //フォーカスのセット
    void SetFocus()
    {
        // Focus order is the learn button first, then the back button, taken from GetFocusObjList.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
                                                            UIFocusableComponent.OperationMode.NORMAL,
                                                            this.gameObject);

        // The cancel key returns focus to BranchWindow when one is assigned; otherwise it does
        // nothing.
        m_FocusCom.onCancelKeyAction = () =>
        {
            if (BranchWindow != null)
            {
                BranchWindow.ReqFocus();
            }
        };
    }

    //フォーカス対象リストの取得
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObjList = new List<GameObject>();

        // The focus targets are the labels' parent objects, the same objects that the one-argument
        // Create hides or moves.
        focusObjList.Add(m_LearnButtonLabel.transform.parent.gameObject);
        focusObjList.Add(m_BackButtonLabel.transform.parent.gameObject);

        return focusObjList;
    }

    public void ReqFocus()
    {
        // Relies on m_FocusCom having been created by SetFocus in Awake.
        UIFocusManager.RequestFocus(m_FocusCom);
    }
}
