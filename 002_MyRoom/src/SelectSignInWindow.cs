/*
 * A window that lets the player pick one of three sign-in methods and reports the choice through a
 * callback. ShowWindow is a coroutine: it creates the window, subscribes the caller's callback,
 * hides the sections whose flags are false, then yields until the window object is destroyed. Each
 * choice button raises the event with its InheritingType and destroys the window. The close button
 * only destroys it, so the callback is never called and the coroutine just finishes. Awake fills
 * every label from the string table, including labels in sections that ShowWindow later hides.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UGUI;

public class SelectSignInWindow : UiPanelControl
{
    /// <summary>タイトルのラベル</summary>
    [SerializeField]
    private Text _titleLabel;

    //-----アカウントのGameObject-----//

    /// <summary>アカウントのGameObject</summary>
    [SerializeField]
    private GameObject _accountGameObject;

    /// <summary>アカウントの案内文のラベル</summary>
    [SerializeField]
    private Text _accountMessageLabel;

    /// <summary>アカウントのボタンのラベル</summary>
    [SerializeField]
    private Text _accountButtonLabel;

    //-----GoogleSignInのGameObject-----//

    /// <summary>GoogleSignInのGameObject</summary>
    [SerializeField]
    private GameObject _signInGameObject;

    /// <summary>GoogleSignInの案内文のラベル</summary>
    [SerializeField]
    private Text _signInMessageLabel;

    /// <summary>GoogleSignInのボタンのラベル</summary>
    [SerializeField]
    private Text _signInButtonLabel;

    //-----SMS認証のGameObject-----//

    /// <summary>SMS認証のGameObject</summary>
    [SerializeField]
    private GameObject _smsGameObject;

    /// <summary>SMS認証の案内文のラベル</summary>
    [SerializeField]
    private Text _smsMessageLabel;

    /// <summary>SMS認証のボタンのラベル</summary>
    [SerializeField]
    private Text _smsButtonLabel;

    //-----その他-----//

    /// <summary>注意書きのラベル</summary>
    [SerializeField]
    private Text _cautionLabel;

    /// <summary>
    /// The code here reaches its serialized fields only through these virtual getters, so a
    /// subclass can supply other references by overriding them.
    /// </summary>
    protected virtual Text titleLabel { get { return _titleLabel; } }
    protected virtual GameObject accountGameObject { get { return _accountGameObject; } }
    protected virtual Text accountMessageLabel { get { return _accountMessageLabel; } }
    protected virtual Text accountButtonLabel { get { return _accountButtonLabel; } }
    protected virtual GameObject signInGameObject { get { return _signInGameObject; } }
    protected virtual Text signInMessageLabel { get { return _signInMessageLabel; } }
    protected virtual Text signInButtonLabel { get { return _signInButtonLabel; } }
    protected virtual GameObject smsGameObject { get { return _smsGameObject; } }
    protected virtual Text smsMessageLabel { get { return _smsMessageLabel; } }
    protected virtual Text smsButtonLabel { get { return _smsButtonLabel; } }
    protected virtual Text cautionLabel { get { return _cautionLabel; } }

    /// <summary>
    /// アカウント引き継ぎ選択の画面を表示
    /// </summary>
    private static SelectSignInWindow Create()
    {
        // Because Create is private, callers get an instance only through ShowWindow, which wires
        // the callback.
        return UIUtil.CreateUI<SelectSignInWindow>("Account/SelectSignIn", CanvasManager.Layer.Depth2);
    }

    /// <summary>
    /// The only subscriber is the callback added in ShowWindow; if that callback is null the event
    /// stays null, and the handlers check for this.
    /// </summary>
    protected virtual event Action<InheritingType> onSelectInheritingType;

    /// <summary>
    /// 初期化
    /// </summary>
    public static System.Collections.IEnumerator ShowWindow(Action<InheritingType> dest, bool isAccount, bool isGoogleSignIn, bool isSms)
    {
        var window = Create();
        window.onSelectInheritingType += dest;

        // 使用する機能のみ表示
        if(!isAccount)
        {
            // If all three flags are false, only the title, caution text and close button remain
            // visible.
            window.accountGameObject.SetActive(false);
        }
        if(!isGoogleSignIn)
        {
            window.signInGameObject.SetActive(false);
        }
        if(!isSms)
        {
            window.smsGameObject.SetActive(false);
        }

        // The lambda uses UnityEngine.Object's bool conversion, which is true until the window is
        // destroyed, so a caller yielding this coroutine resumes after a choice or a close, with
        // any callback already invoked.
        yield return new WaitWhile(() => window);
    }

    /// <summary>
    /// アカウントボタンが押されたとき
    /// </summary>
    public virtual void OnAccountButton()
    {
        // Raising the event before Destroy means the callback runs while the window still exists;
        // Unity destroys the object later, at the end of the frame.
        if(onSelectInheritingType != null)
        {
            onSelectInheritingType(InheritingType.GarnorexAccount);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// GoogleSignInボタンが押されたとき
    /// </summary>
    public virtual void OnSignInButton()
    {
        if(onSelectInheritingType != null)
        {
            onSelectInheritingType(InheritingType.GoogleSignIn);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// SMSボタンが押されたとき
    /// </summary>
    public virtual void OnSmsButton()
    {
        if(onSelectInheritingType != null)
        {
            onSelectInheritingType(InheritingType.SmsAuth);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 閉じるボタンが押されたとき
    /// </summary>
    public virtual void OnCloseButton()
    {
        // Closing sends no value at all; the Unknown member is never raised by this class.
        Destroy(this.gameObject);
    }

    protected override void Awake()
    {
        // The base setup runs first, then the labels get their texts.
        base.Awake();
        
        titleLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI5);
        accountMessageLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI6);
        accountButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI7);
        signInMessageLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI8);
        signInButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI9);
        // The SMS section uses LoginUI11 and LoginUI12 while the caution uses LoginUI10, so the
        // table keys do not follow the order on screen.
        smsMessageLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI11);
        smsButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI12);
        cautionLabel.text = UIUtil.GetModifiedMessage(StringTable.LoginUI10);
    }

    /// <summary>引き継ぎの種類</summary>
    public enum InheritingType
    {
        /// <summary>
        /// Unknown is the enum's default value (0); the handlers here send only the other three
        /// members.
        /// </summary>
        Unknown = 0,
        GarnorexAccount,
        GoogleSignIn,
        SmsAuth,
    }
}
