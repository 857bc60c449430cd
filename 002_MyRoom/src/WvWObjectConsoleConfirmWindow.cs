using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コンソールのスキル選択して確認ウィンドウ
/// </summary>
public class WvWObjectConsoleConfirmWindow : UiPanelControl
{
    /// <summary>
    /// タイトルラベル
    /// </summary>
    [SerializeField]
    private UILabel m_TitleLabel;
    /// <summary>
    /// はいボタンラベル
    /// </summary>
    [SerializeField]
    private UILabel m_YesButtonLabel;
    /// <summary>
    /// いいえボタンラベル
    /// </summary>
    [SerializeField]
    private UILabel m_NoButtonLabel;
    /// <summary>
    /// クリスタルのNameラベル
    /// </summary>
    [SerializeField]
    private UILabel m_CristalNameLabel;
    /// <summary>
    /// クリスタルの数値ラベル
    /// </summary>
    [SerializeField]
    private UILabel m_CristalNumLabel;
    /// <summary>
    /// ヘルプラベル
    /// </summary>
    [SerializeField]
    private UILabel m_DescLabel;
    /// <summary>
    /// バーのアイコンスプライト
    /// </summary>
    [SerializeField]
    private UISprite m_BarIconSprite;
    /// <summary>
    /// バーのアイコン枠スプライト
    /// </summary>
    [SerializeField]
    private UISprite m_BarIconWaku;
    /// <summary>
    /// バーのスキル名ラベル
    /// </summary>
    [SerializeField]
    private UILabel m_BarNameLabel;
    /// <summary>
    /// バーの値段ラベル
    /// </summary>
    [SerializeField]
    private UILabel m_BarPriceLabel;

    /// <summary>
    /// 消費クリスタル
    /// </summary>
    private int m_PayCristal;
    /// <summary>
    /// データ
    /// </summary>
    private WvWControlObjectMenuElement m_Data;

    /// <summary>
    /// 結果を返す処理
    /// </summary>
    private System.Action<bool> m_Result;

    /// <summary>
    /// データ
    /// </summary>
    public WvWControlObjectMenuElement Data
    {
        get { return m_Data; }
    }

    /// <summary>
    /// 結果返却
    /// </summary>
    protected System.Action<bool> Result
    {
        set { m_Result = value; }
    }

    /// <summary>
    /// スキルセレクトウィンドウを実際に作るメソッド
    /// </summary>
    /// <param name="result">結果を返す処理</param>
    /// <param name="data">データ</param>
    /// <param name="pay_cristal">消費クリスタル</param>
    public static WvWObjectConsoleConfirmWindow Create(System.Action<bool> result, WvWControlObjectMenuElement data,int pay_cristal)
    {
        WvWObjectConsoleConfirmWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "WorldWide/WvWObject/ConsoleConfirmWindow").GetComponent<WvWObjectConsoleConfirmWindow>();
        component.SetData(data,pay_cristal);
        // result must be set to a non-null action, because a click or the back key invokes it
        // directly.
        component.m_Result = result;
        return component;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        var focusableObjectList = new List<GameObject>();

        // The focus targets are the button objects that parent the labels. Yes comes before no and
        // they are navigated vertically, so this list order sets the focus order.
        focusableObjectList.Add(m_YesButtonLabel.transform.parent.gameObject);
        focusableObjectList.Add(m_NoButtonLabel.transform.parent.gameObject);

        UIFocusableComponent.CreateAndSetFocus(focusableObjectList.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
    }

    /// <summary>
    /// データをセットする
    /// </summary>
    /// <param name="data">データ</param>
    /// <param name="cost_crystal">消費クリスタル</param>
    protected void SetData(WvWControlObjectMenuElement data, int cost_crystal)
    {
        m_Data = data;
        m_PayCristal = cost_crystal;

        // With null data the labels stay untouched, but the data and cost are still stored.
        if (data != null)
        {
            //タイトル設定
            m_TitleLabel.text = data.skill_name;
            //バーラベル設定
            m_BarNameLabel.text = data.skill_name;
            //バーの値段ラベル
            m_CristalNumLabel.text = cost_crystal.ToString() + WvWControlObjectMenuElement.POSSESSION_CRISTAL;

            //アイコン画像を設定する
            AtlasResources.inst.SetSkillSpriteAtlas(m_BarIconSprite, data.icon_name);
        }
    }

    /// <summary>
    /// The fixed texts are set in Start, so they do not overwrite the data labels that Create
    /// already filled through SetData.
    /// </summary>
    private void Start()
    {
        //テキスト設定
        m_CristalNameLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_000_11_CRYSTAL);
        m_DescLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_010_13_POS_WINDOW_BUY);
        m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_010_9_PURCHASE);
        m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_002_NO);
    }

    /// <summary>
    /// ウィンドウ削除する
    /// </summary>
    private void Delete()
    {
        // This destroys the parent object, so the whole window root goes, not only this component.
        Destroy(transform.parent.gameObject);
    }

    /// <summary>
    /// 子オブジェクトをクリックする時の処理
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    [System.Diagnostics.DebuggerHidden]
    private IEnumerator OnClickTask(GameObject component)
    {
        var name = component.name;

        // Clicks are matched by the button object's name. If a button is renamed in the prefab, it
        // no longer matches and the click does nothing.
        if (name == m_YesButtonLabel.transform.parent.name)
        {
            // The callback runs before Delete, so the caller gets the choice while the window
            // still exists.
            m_Result(true);
            Delete();
        }
        else if(name == m_NoButtonLabel.transform.parent.name)
        {
            m_Result(false);
            Delete();
        }
        yield break;
    }

    /// <summary>
    /// バックキー押した時の処理
    /// </summary>
    public override void OnBackKey()
    {
        // The back key is reported as a no.
        m_Result(false);
        Delete();
    }


}
