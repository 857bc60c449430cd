/*
 * Displays one row of the name change history: a date label and a name label.
 */
using UnityEngine;

/// <summary>
/// 名前変更履歴バー用クラス
/// </summary>
public class NameChangeHistoryBar : MonoBehaviour
{
    // ラベル
    [SerializeField]
    private UILabel _dateTextLabel;
    [SerializeField]
    private UILabel _nameTextLabel;

    protected virtual UILabel dateTextLabel { get { return _dateTextLabel; } }

    /// <summary>日時</summary>
    public virtual string dateText { get { return dateTextLabel.text; } set { dateTextLabel.text = value; } }

    /// <summary>
    /// This property is write-only: DateUtil turns the seconds into date text, which is written to
    /// the date label, and the seconds themselves are not kept.
    /// </summary>
    public virtual long dateSeconds { set => dateText = Torrelix.DateUtil.DateTextFromSeconds(value); }

    protected virtual UILabel nameTextLabel { get { return _nameTextLabel; } }

    /// <summary>名前テキスト</summary>
    public virtual string nameText { get { return nameTextLabel.text; } set { nameTextLabel.text = value; } }
}
