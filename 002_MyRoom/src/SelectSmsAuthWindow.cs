/*
 * A window for the SMS step that offers phone verification or new registration and reports the
 * choice through a callback. It follows the same pattern as the sign-in chooser: ShowWindow
 * creates the window, subscribes the callback and yields until the window is destroyed. Each of
 * the two choice buttons raises the event with its SmsAuthType before destroying the window. The
 * FAQ and close buttons destroy it without raising the event. There are no visibility flags, so
 * nothing is hidden at creation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UGUI;

public class SelectSmsAuthWindow : UiPanelControl
{
    /// <summary>タイトルのラベル</summary>
    [SerializeField]
    private Text _titleLabel;

    /// <summary>メッセージのラベル</summary>
    [SerializeField]
    private Text _messageLabel;

    /// <summary>よくあるご質問ボタンのラベル</summary>
    [SerializeField]
    private Text _faqButtonLabel;

    /// <summary>電話認証のGameObject</summary>
    [SerializeField]
    private GameObject _callingGameObject;

    /// <summary>電話認証ボタンのラベル</summary>
    [SerializeField]
    private Text _callingButtonLabel;

    /// <summary>新規会員登録のGameObject</summary>
    [SerializeField]
    private GameObject _registerGameObject;

    /// <summary>新規会員登録ボタンのラベル</summary>
    [SerializeField]
    private Text _registerButtonLabel;

    protected virtual Text titleLabel { get { return _titleLabel; } }
    protected virtual Text messageLabel { get { return _messageLabel; } }
    protected virtual Text faqButtonLabel { get { return _faqButtonLabel; } }
    protected virtual GameObject callingGameObject { get { return _callingGameObject; } }
    protected virtual Text callingButtonLabel { get { return _callingButtonLabel; } }
    protected virtual GameObject registerGameObject { get { return _registerGameObject; } }
    protected virtual Text registerButtonLabel { get { return _registerButtonLabel; } }

    /// <summary>
    /// アカウント引き継ぎ選択の画面を表示
    /// </summary>
    private static SelectSmsAuthWindow Create()
    {
        // Loads the "Account/SelectSmsAuth" UI at the Depth2 canvas layer; being private, it is
        // reached only through ShowWindow.
        return UIUtil.CreateUI<SelectSmsAuthWindow>("Account/SelectSmsAuth", CanvasManager.Layer.Depth2);
    }

    /// <summary>
    /// Shares its name with the sign-in window's event but carries SmsAuthType values.
    /// </summary>
    protected virtual event Action<SmsAuthType> onSelectInheritingType;

    /// <summary>
    /// 初期化
    /// </summary>
    public static System.Collections.IEnumerator ShowWindow(Action<SmsAuthType> dest)
    {
        var window = Create();
        window.onSelectInheritingType += dest;

        // Resumes the caller once the window is destroyed by any of its four buttons.
        yield return new WaitWhile(() => window);
    }

    /// <summary>
    /// 電話認証ボタンが押されたとき
    /// </summary>
    public virtual void OnCallingButton()
    {
        if(onSelectInheritingType != null)
        {
            onSelectInheritingType(SmsAuthType.Calling);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 新規会員登録ボタンが押されたとき
    /// </summary>
    public virtual void OnRegisterButton()
    {
        if(onSelectInheritingType != null)
        {
            onSelectInheritingType(SmsAuthType.Register);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// よくあるご質問ボタンが押されたとき
    /// </summary>
    public virtual void OnFAQButton()
    {
        // Opens the FAQ page through Torrelix.Context.AlvotoAuthService, then closes the window
        // without raising the event, so the caller's callback is not called.
        Torrelix.Context.AlvotoAuthService.OpenFaqWebPage();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 閉じるボタンが押されたとき
    /// </summary>
    public virtual void OnCloseButton()
    {
        Destroy(this.gameObject);
    }

    protected override void Awake()
    {
        base.Awake();
        
        titleLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI13);
        messageLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI14);
        faqButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI15);
        callingButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI16);
        registerButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI17);
    }

    /// <summary>引き継ぎの種類</summary>
    public enum SmsAuthType
    {
        /// <summary>
        /// Unknown is the default value (0) and is never raised by the handlers here.
        /// </summary>
        Unknown = 0,
        Calling,
        Register,
    }
}
