/*
 * Turns a Selectable into a button that tells a short click from a long press. OnPointerDown
 * records the wall-clock time, then Update compares the elapsed time with LongPressIntervalSeconds
 * and sets the long-press flag. The click and submit handlers read that flag and reset it. All
 * state is shared through pressStartTime, isPressStart and isLongPress.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LongPressButton : Selectable, IPointerClickHandler, ISubmitHandler
{
    private DateTime pressStartTime;
    private bool isPressStart = false;

    private bool _isLongPress = false;
    private bool isLongPress
    {
        get { return _isLongPress; }
        // Fires onLongPressEnable only on a false-to-true change, so Update setting the flag to
        // true every frame while the button is held raises it once.
        set
        {
            var changed = _isLongPress != value;
            _isLongPress = value;
            if (changed && _isLongPress)
                onLongPressEnable.Invoke();
        }
    }

    // 長押し判定時間.
    private float longPressIntervalSeconds = 0.5f;

    public float LongPressIntervalSeconds
    {
        get { return longPressIntervalSeconds; }
        set { longPressIntervalSeconds = value; }
    }

    // クリックで発火するイベント
    private UnityEvent _onClick = new UnityEvent();
    public UnityEvent onClick
    {
        get { return _onClick; }
        set { _onClick = value; }
    }

    // 長押し可能になった瞬間に発火するイベント
    private UnityEvent _onLongPressEnable = new UnityEvent();
    public UnityEvent onLongPressEnable
    {
        get { return _onLongPressEnable; }
        set { _onLongPressEnable = value; }
    }

    // ボタンが押し続けられている間発火するイベント
    private UnityEvent _onLongPressed = new UnityEvent();
    public UnityEvent onLongPressed
    {
        get { return _onLongPressed; }
        set { _onLongPressed = value; }
    }

    void Update()
    {
        if (isPressStart)
        {
            // DateTime.Now is wall-clock time, so the threshold ignores Time.timeScale. With 0.5
            // s, for example, the first frame 0.5 s or more after the press sets the flag.
            var intervalSeconds = DateTime.Now - pressStartTime;
            if (intervalSeconds.TotalSeconds >= longPressIntervalSeconds)
            {
                isLongPress = true;
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onClick.Invoke();

        // onClick always fires first. onLongPressed follows only when the press lasted past the
        // interval, because OnPointerUp clears isPressStart but leaves isLongPress set.
        if (isLongPress)
        {
            onLongPressed.Invoke();
            isLongPress = false;
        }

        isPressStart = false;
    }

    public void OnSubmit(BaseEventData eventData)
    {
        onClick.Invoke();
        DoStateTransition(SelectionState.Pressed, false);
        isPressStart = false;
        isLongPress = false;
    }

    // ポインターが押された時別途処理を加えるならoverrideして親メソッドも呼び出す.
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        isLongPress = false;
        pressStartTime = DateTime.Now;
        isPressStart = true;
    }

    // ポインターが押し上げられた時別途処理を加えるならoverrideして親メソッドも呼び出す.
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        isPressStart = false;
    }
}
