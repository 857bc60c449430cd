using UnityEngine;

/// <summary>
/// スキルコンソールのスキルを表示するバー
/// </summary>
public class WvWObjectConsoleTransportBar : ScrollBarBase
{
    /// <summary>
    /// 背景スプライト
    /// </summary>
    [SerializeField]
    protected UISprite m_BackSprite;

    /// <summary>
    /// バーが持つスキルデータ
    /// </summary>
    private WvWTransportElement m_TransportElem;

    /// <summary>
    /// バーが持つスキルデータ
    /// </summary>
    public WvWTransportElement TransportElem
    {
        get { return m_TransportElem; }
    }

    public static string ResPath
    {
        get { return "WorldWide/WvWObject/ConsoleWvWTransportBar"; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected virtual void Awake()
    {
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    protected virtual void Start()
    {
        GetPanelRange();
    }

    /// <summary>
    /// バーの色変更
    /// </summary>
    public void ChangeSelectColor()
    {
        m_BackSprite.spriteName = SELECT_SPRITE;
        m_BackSprite.color = SELECT_COLOR;
    }

    /// <summary>
    /// バーの色をデフォルトの色に変える
    /// </summary>
    public void ChangeNormalColor()
    {
        m_BackSprite.spriteName = NON_SELECT_SPRITE;
        m_BackSprite.color = NON_SELECT_COLOR;
    }

    /// <summary>
    /// パラメーターのセット
    /// スキルアイテムメニューセット用
    /// </summary>
    /// <param name="elem">転送先情報</param>
    public void SetParameter(WvWTransportElement elem)
    {
        // The element is stored before the lookup, so TransportElem is set even when no field is
        // found. elem must not be null, since trans_field is read from it.
        m_TransportElem = elem;

        // If no field matches trans_field, the name label keeps whatever text it had before.
        var field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(m_TransportElem.trans_field);
        if (field != null)
        {
            //フィールド名をセット
            m_NameLabel.text = field.field_jname;
        }
    }


}
