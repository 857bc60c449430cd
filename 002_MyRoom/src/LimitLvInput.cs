/*
 * Keeps a pair of level-range inputs, a low bound and a high bound, consistent as the user submits
 * them. Awake seeds the range to 0–100 and the allowed limits to the same span. Callers then set
 * the limits, the player's level and the current values through the properties. Each submit
 * handler restores the last accepted value for empty or non-digit text. Otherwise it clamps the
 * number, drags the opposite bound along if the two would cross, and calls UpdateFunc; ChangeState
 * greys out and disables both inputs together.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Lv制限の入力フィールド
/// </summary>
public class LimitLvInput : MonoBehaviour
{
    /// <summary>
    /// Lv制限の表記
    /// </summary>
    [SerializeField]
    private UILabel m_LimitLabel;
    /// <summary>
    ///  プレイヤー自信のLv
    /// </summary>
    private int m_MyLevel;
    /// <summary>
    /// 低いほうの入力フィールド
    /// </summary>
    public UIInput m_LowLevelInput;
    /// <summary>
    /// 高いほうの入力フィールド
    /// </summary>
    public UIInput m_HighLevelInput;
    /// <summary>
    /// Lvの最小値
    /// </summary>
    public int m_LowLv;

    /// <summary>
    /// Lvの最大値
    /// </summary>
    public int m_HighLv;

    /// <summary>
    /// 入力後のコールバック
    /// </summary>
	private System.Action m_updateFunc;

    /// <summary>
    /// Updateメソッドのプロパティ
    /// </summary>
    public System.Action UpdateFunc
    {
        get
        {
            return m_updateFunc;
        }
        set
        {
            m_updateFunc = value;
        }
    }

    /// <summary>
    /// プレイヤーが規定Lv以下でもOKならfalse
    /// プレイヤーが規定Lv以上の値を要求したらエラーにしたいならtrue
    /// </summary>
    private bool m_myLevelCheck = true;

    // Use this for initialization
    void Awake()
    {
        m_LimitLabel.text = StringTable.StringTableGetValue("LV制限");
        // The allowed limits start equal to the initial range, so a fresh field accepts 0 through
        // 100.
        LimitLowLevel = 0;
        m_LowLv = 0;
        m_HighLv = 100;
        LimitHighLevel = 100;
        m_LowLevelInput.label.text = m_LowLv.ToString();
        m_HighLevelInput.label.text = m_HighLv.ToString();
        // Zero here means no player cap, because both submit handlers only apply m_MyLevel when it
        // is above 0.
        m_MyLevel = 0;
    }

    /// <summary>
    /// プレイヤーのLvをセット
    /// </summary>
    public int MyLevel
    {
        set
        {
            this.m_MyLevel = value;
        }
    }

    /// <summary>
    /// Lv最低値
    /// </summary>
    public int LowLv
    {
        get
        {
            return m_LowLv;
        }
        set
        {
            // Only the label is written, and the value is not clamped or compared with HighLv, so
            // a caller setting both must keep the low value not above the high one.
            m_LowLv = value;
            m_LowLevelInput.label.text = m_LowLv.ToString();
        }
    }

    /// <summary>
    /// Lv最高値
    /// </summary>
    public int HighLv
    {
        get
        {
            return m_HighLv;
        }
        set
        {
            m_HighLv = value;
            m_HighLevelInput.label.text = m_HighLv.ToString();
        }
    }

    /// <summary>
    /// Lv制限文字列設定
    /// </summary>
    public string LimitLabelText
    {
        set
        {
            m_LimitLabel.text = value;
        }
    }
    /// <summary>
    /// 入力できる下限レベル
    /// </summary>
    public int LimitLowLevel { get; set; }
    /// <summary>
    /// 入力できる上限レベル
    /// </summary>
    public int LimitHighLevel { get; set; }

    /// <summary>
    /// プレイヤー自身のレベルに対するバリデーションを行うかどうか
    /// </summary>
    public bool isMyLevelCheck
    {
        set {
            // Only the high-bound handler reads this flag; the low-bound handler caps at the
            // player's level whenever that level is above 0.
            m_myLevelCheck = value;
        }
    }

    /// <summary>
    /// レベルの上限入力
    /// </summary>
    private void SubmitHighLevel()
    {
        // Empty text restores the last accepted high value and returns before the callback, so an
        // empty submit does not notify listeners.
        char[] chars = m_HighLevelInput.text.ToCharArray();

        // 空なら対象のレベルに戻す
        if (chars.Length == 0)
        {
            m_HighLevelInput.text = m_HighLv.ToString();
            return;
        }

        bool isNum = true;

        // 数字以外入力したらエラー
        for (int i = 0; i < chars.Length; i++)
        {
            // Any character outside '0'–'9' fails, which also rejects a minus sign, so negative
            // input is never parsed.
            if (chars[i] < '0' || '9' < chars[i])
            {
                isNum = false;
                break;
            }
        }

        // 数値で無かったら対象のレベルのまま
        if (isNum == false)
        {
            // Non-digit text is reverted but, unlike the empty case, execution still falls through
            // to the callback below.
            m_HighLevelInput.text = m_HighLv.ToString();
        }
        else
        {
            // Only ASCII digits reach here, so Parse cannot fail on format, but a long digit
            // string past int range is taken as int.MaxValue and then clamped below.
            int target;
            if (!int.TryParse(m_HighLevelInput.text, out target))
            {
                target = int.MaxValue;
            }

            // Clamps run in the order player level, lower limit, upper limit, so later ones win:
            // with player level 30, input 50 and LimitLowLevel 40, target goes 50 to 30 to 40,
            // ending above the player's level.
            if (m_myLevelCheck == true)
            {
                // プレイヤーのレベルより高かったら、入力レベルをプレイヤーレベルとする
                if (0 < m_MyLevel && m_MyLevel < target)
                {
                    target = m_MyLevel;
                }
            }

            // 入力できる下限を下回っていたら下限にする
            if (target < LimitLowLevel)
            {
                target = LimitLowLevel;
            }

            // 入力できる上限を上回っていたら上限にする
            if (LimitHighLevel < target)
            {
                target = LimitHighLevel;
            }

            // 下がりすぎて、最低値とかち合う場合は最低値も合わせる
            int lowest = int.Parse(m_LowLevelInput.label.text);
            // The comparison uses the low input's displayed label, not m_LowLv; with low 20 and
            // high entered as 10, the low bound is pulled down and both end at 10.
            if (target < lowest)
            {
                m_LowLevelInput.text = target.ToString();
                m_LowLv = target;
            }

            m_HighLv = target;
            m_HighLevelInput.text = m_HighLv.ToString();
        }

        // 入力後のコールバック
        if (m_updateFunc != null)
        {
            m_updateFunc();
        }
    }

    /// <summary>
    /// Lv最低値入力
    /// </summary>
    private void SubmitLowLevel()
    {
        // Same validation as SubmitHighLevel: empty text restores m_LowLv and returns without the
        // callback.
        char[] chars = m_LowLevelInput.text.ToCharArray();

        // 空なら対象のレベルに戻す
        if (chars.Length == 0)
        {
            m_LowLevelInput.text = m_LowLv.ToString();
            return;
        }

        bool isNum = true;

        // 数字以外入力したらエラー
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] < '0' || '9' < chars[i])
            {
                isNum = false;
                break;
            }
        }

        // 数値で無かったら対象のレベルのまま
        if (isNum == false)
        {
            // Here non-digit text is reverted and the method ends without the callback, since the
            // callback sits inside the numeric branch.
            m_LowLevelInput.text = m_LowLv.ToString();
        }
        else
        {
            int target;
            if (!int.TryParse(m_LowLevelInput.text, out target))
            {
                target = int.MaxValue;
            }

            // プレイヤーのレベルより高かったら、プレイヤーレベル
            if (0 < m_MyLevel && m_MyLevel < target)
            {
                // This cap does not consult m_myLevelCheck, so a positive player level always
                // bounds the low value.
                target = m_MyLevel;
            }

            // 入力したものの数値が下限以下だったら下限に戻す
            if (target < LimitLowLevel)
            {
                target = LimitLowLevel;
            }

            // 入力したものの数値が上限を超えていたら上限に戻す
            if (LimitHighLevel < target)
            {
                target = LimitHighLevel;
            }

            // 最高値を上回っていたら最高値を引き上げる
            int toplimit = int.Parse(m_HighLevelInput.label.text);
            // If the new low exceeds the displayed high, the high bound is raised to match: high
            // 30 and low entered as 45 leaves both at 45, given limits that allow 45.
            if (toplimit < target)
            {
                m_HighLevelInput.text = target.ToString();
                m_HighLv = target;
            }

            m_LowLv = target;
            m_LowLevelInput.text = target.ToString();

            // 入力後のコールバック
            if (m_updateFunc != null)
            {
                m_updateFunc();
            }
        }
    }

    /// <summary>
    /// フォーカス対象のリストを取得
    /// </summary>
    /// <returns>フォーカス対象のリスト</returns>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> retList = new List<GameObject>();

        // The loop body runs once, so the list holds the low input then the high input, in that
        // order.
        while (true)
        {
            retList.Add(m_LowLevelInput.gameObject);
            retList.Add(m_HighLevelInput.gameObject);
            break;
        }
        return retList;
    }

    /// <summary>
    /// 活性非告示化
    /// </summary>
    /// <param name="isEnable">有効状態かどうか</param>
    public void ChangeState(bool isEnable)
    {
        Color activeColor = Color.white;
        if (isEnable == false)
        {
            // The disabled state is shown in grey and also turns off both UIInput components so
            // they stop taking input.
            activeColor = Color.gray;
        }

        while (true)
        {
            m_LimitLabel.color = activeColor;
            m_LowLevelInput.label.color = activeColor;
            m_LowLevelInput.enabled = isEnable;
            m_HighLevelInput.label.color = activeColor;
            m_HighLevelInput.enabled = isEnable;
            break;
        }

    }

}
