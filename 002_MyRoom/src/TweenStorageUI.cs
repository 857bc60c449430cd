/*
 * Toggles a storage panel open and shut with one tweener. The storage button plays the tween in
 * the direction held in m_is_forward and then flips that flag. The finish callback syncs the
 * button's on state, raises OnFinishedTweenEvent, and shows or hides the tween's object according
 * to m_display_type. Awake runs the finish handler once so the starting state is applied without
 * animating.
 */
using UnityEngine;

public class TweenStorageUI : UiPanelControl
{
    public enum DisplayType
    {
        ShowAllways,
        ForwardIsHide,
        ForwardIsShow
    }

    public bool is_forward { get { return m_is_forward; } }

    public delegate void OnFinishedEvent();

    public event OnFinishedEvent OnFinishedTweenEvent;

    public bool tween_enable
    {
        get { return m_tween.enabled; }
        protected set { m_tween.enabled = value; }
    }

    public CustomButton storage_button { get { return m_storage_button; } }

    [SerializeField]
    private CustomButton m_storage_button = null;

    [SerializeField]
    private UITweener m_tween = null;

    [SerializeField]
    private bool m_default_is_forward = false;

    [SerializeField]
    private TweenStorageUI.DisplayType m_display_type = TweenStorageUI.DisplayType.ShowAllways;

    /// <summary>
    /// Direction the next toggle will play, where true is the defined direction; it already holds
    /// the flipped value while a tween is running.
    /// </summary>
    private bool m_is_forward = true;

    protected override void Awake()
    {
        base.Awake();

        m_storage_button.SetPanelControl(this);
        m_storage_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickStorageButton;

        m_is_forward = m_default_is_forward;
        m_tween.onFinished = this.OnFinishedTween;
        OnFinishedTween(m_tween);
    }

    public override void OnChildClick(GameObject component)
    {
        var collider = component.GetComponent<Collider>();
        if(collider != null)
        {
            if(collider.enabled)
            {
                var u = component.GetComponent<ButtonCommandComponent>();
                if(u != null)
                {
                    u.Execute();
                }
            }
        }
    }

    //ストレージボタンを押された時に呼び出されます
    public void ClickStorageButton()
    {
        m_tween.gameObject.SetActive(true);
        m_tween.Play(m_is_forward);
        m_tween.Reset(false);
        m_is_forward = !m_is_forward;
        
    }

    //定義アニメーションが終了した時
    protected void OnFinishedTween(UITweener t)
    {
        m_storage_button.is_on = m_is_forward;

        bool is_view = true;
        if(OnFinishedTweenEvent != null)
        {
            OnFinishedTweenEvent();
        }
        var storage_type = m_display_type;
        // For example, with ForwardIsHide a forward play leaves m_is_forward false, so is_view is
        // true; after the reverse play the flag is true and the object is hidden.
        if (storage_type == TweenStorageUI.DisplayType.ForwardIsHide)
        {
            is_view = !m_is_forward;
        }
        else if (storage_type == TweenStorageUI.DisplayType.ForwardIsShow)
        {
            is_view = m_is_forward;
        }
        m_tween.gameObject.SetActive(is_view);
    }

    //強制的に始めのtweenにします(今の再生トグルは無視されます)
    public void ForceChange(bool is_forward)
    {
        m_tween.enabled = false;
        // Jumps straight to factor 0 when the next play is forward and to factor 1 when it is
        // reverse, with no animation.
        m_tween.Sample((is_forward == true) ? 0.0f : 1.0f, true);
        m_is_forward = is_forward;

        OnFinishedTween(m_tween);
    }
    /// <summary>
    /// アニメーションを開始します
    /// </summary>
    /// <param name="is_forward_animation">True...定義通りのアニメーション / False...定義の逆のアニメーション</param>
    /// <returns>アニメーションを開始できない時はFalseが返ります</returns>
    public bool StartAnimation(bool is_forward_animation)
    {
        // Refuses to play in a direction the toggle isn't expecting, so two calls with the same
        // direction in a row can't replay it.
        if(m_is_forward != is_forward_animation)
        {
            return false;
        }
        m_tween.Play(is_forward_animation);
        m_is_forward = !is_forward_animation;

        return true;
    }

}
