/*
 * Rate-limits fixed chat remarks: a successful Remark sends the text and then blocks further
 * remarks for five seconds. Update must be called regularly to lift the block. onRemarkChanged
 * fires only when remarkEnable actually changes.
 */
using UnityEngine;
using UnityEngine.Events;

public class FixedChatManager
{
    public class EnableChangeEvent : UnityEvent<bool>
    {
    }

    private const float remarkInterval = 5f;

    /// <summary>
    /// Time.time after which Update re-enables remarks. For example, a remark at 12.0 sets 17.0,
    /// and the first Update with Time.time above 17.0 re-enables them.
    /// </summary>
    private float remarkEnableTime;

    private bool _remarkEnable = true;

    private FixedChatManager.EnableChangeEvent _onRemarkChanged = new FixedChatManager.EnableChangeEvent();

    public bool remarkEnable
    {
        get
        {
            return this._remarkEnable;
        }
        set
        {
            if (this._remarkEnable != value)
            {
                this._remarkEnable = value;
                this.onRemarkChanged.Invoke(value);
            }
        }
    }

    public virtual FixedChatManager.EnableChangeEvent onRemarkChanged
    {
        get
        {
            return this._onRemarkChanged;
        }
    }

    public void Update()
    {
        if (this.remarkEnable)
        {
            return;
        }
        this.remarkEnable = (this.remarkEnableTime < Time.time);
    }

    public void Remark(string text)
    {
        this.Remark(text, null);
    }

    public void Remark(string text, int? targetCharaId = null)
    {
        if (!this.remarkEnable)
        {
            return;
        }
        ChatType remarkType = GameSystem.inst.chatDatas.remarkType;
        // The default value and the channels listed here are not used for untargeted remarks; they
        // fall back to SAY.
        if (remarkType == default(ChatType) || remarkType == ChatType.WHIS || remarkType == ChatType.GAME_MASTER || remarkType == ChatType.LINE || remarkType == ChatType.TWITTER || remarkType == ChatType.WVWTEAMAll)
        {
            remarkType = ChatType.SAY;
        }
        if (targetCharaId.HasValue)
        {
            // A target id always sends a whisper and ignores the selected channel.
            CommonApi.ChatSay(targetCharaId.Value, ChatType.WHIS, text);
        }
        else
        {
            CommonApi.ChatSay(remarkType, text);
        }
        this.ResetRemarkEnabledStartTime();
    }

    public void ResetRemarkEnabledStartTime()
    {
        this.remarkEnableTime = Time.time + 5f;
        this.remarkEnable = false;
    }
}
