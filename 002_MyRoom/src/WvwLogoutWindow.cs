/*
 * A dialog panel with Yes, No and one generic button. Create instantiates the prefab under the UI
 * root, fills its labels, stores the callback and can make the dialog modal. Awake registers the
 * three buttons for vertical focus navigation. OnChildClick matches the clicked child by name,
 * invokes the callback with the matching eAction and destroys the dialog. CreateTask yields until
 * the dialog is destroyed. EndWvWTask shows a notice, waits, then starts the return to the
 * original server.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WvWLogoutWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_YesButtonLabel;
	[SerializeField]
	private UILabel m_NoButtonLabel;
	[SerializeField]
	private UILabel m_Msg;
	[SerializeField]
	private UILabel m_MsgAdd;
	[SerializeField]
	private UILabel m_Button01Label;
	[SerializeField]
	private BoxCollider m_Col;	// バックカバー用

	public enum eAction
    {
        None,    //!< 何も無い
        Yes,     //!< はい
        No,      //!< いいえ
		Button1,	//!< 汎用ボタン
    }

    private Action<eAction> m_ButtonAction;
    private const float EXIT_WAIT_TIME = 5.5f;

    public static IEnumerator CreateTask(Action<eAction> buttonAction , string titleText, string msg , string yesBtnText , string noBtnText, string msgAddText, string btn01Text, bool isModal)
    {
        GameObject gobj = Create(buttonAction, titleText, msg , yesBtnText , noBtnText, msgAddText, btn01Text, isModal).gameObject;
        // A destroyed Unity object compares as false, so this loop yields once per frame until
        // OnChildClick destroys the dialog.
        while (gobj)
            yield return null;
    }

	public static WvWLogoutWindow Create( Action<eAction> buttonAction , string titleText, string msg, string yesBtnText , string noBtnText, string msgAddText, string btn01Text, bool isModal)
    {
        var wItem = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, ABResourceManager.hub.wvw_exit_dialog_component).GetComponent<WvWLogoutWindow>();
        wItem.m_ButtonAction = buttonAction;
        wItem.m_TitleLabel.text = titleText;
        wItem.m_Msg.text = msg;
		wItem.m_MsgAdd.text = msgAddText;
        wItem.m_NoButtonLabel.text = noBtnText;
        wItem.m_YesButtonLabel.text = yesBtnText;
		wItem.m_Button01Label.text = btn01Text;

        if( isModal )
        {
            // モーダル
            wItem.SetModal();
        }

        return wItem;
    }

    protected override void Awake()
    {
        base.Awake();

        var focusArray = new List<GameObject>();
        focusArray.Add(m_YesButtonLabel.transform.parent.gameObject);
        focusArray.Add(m_NoButtonLabel.transform.parent.gameObject);
		focusArray.Add(m_Button01Label.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(focusArray.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);


    }

    void Start()
    {
		// The generic button gets a UiComponentControl at runtime whose panelControll is this
		// panel.
		m_Button01Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    }

    public override void OnChildClick(GameObject component)
    {
        // The names must match the prefab's button objects exactly. A click on any other child
        // leaves isComplete false, so the callback is not called and the dialog stays open.
        var name = component.name;
		bool isComplete = false;							// 処理が完了したかどうかのフラグ

        if (name == "ExitYesButton" )
        {
            m_ButtonAction( eAction.Yes );
			isComplete = true;
        }
		else if( name == "ExitNoButton" )
        {
            m_ButtonAction(eAction.No);
			isComplete = true;
        }
		else if( name == "Button01" )
		{
			m_ButtonAction(eAction.Button1);
			isComplete	= true;
		}
			

        // 処理が完了した場合
		if( isComplete )
        {
            // 自分を削除
            GameObject.DestroyImmediate( gameObject );
        }
    }
    
	// モーダル設定
    public void SetModal()
    {
		// コライダーのサイズを設定
        m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1.0f);
		
		// The collider above spans 1.5 times the UI root's width and height. The panel's z is set
		// to -600 scaled by lossyScale.z; for example, a lossy z scale of 0.002 gives -1.2.
		Vector3 pos  = gameObject.transform.position;
	    pos.z = -600f * gameObject.transform.lossyScale.z;
			gameObject.transform.position = pos;
	}

	// ワールドバトル終了用コルーチン
	public static IEnumerator EndWvWTask()
	{
		UGUI.InformTextWindow.ShowText( string.Format( StringTable.GetStringTable(StringTable.TableData.TEXT_WvWEndServerChange ) ) , true );
		yield return new WaitForSeconds( EXIT_WAIT_TIME );							// 暗転するまでのウエイトを入れる

		NetManager.inst.isDamageAnnul = true;										// 強制激闘の際はサーバー通信を行わない
		PlayerController.inst.DoIdling();
		// WVWから抜けて元のサーバーへ戻る(処理開始)
		NetManager.inst.ChangeWvsWToOriginalServerStart();

		// ワールドバトルUIを削除する
		UIManager.inst.AllUIDelete();
		// These flags are set right after the server change is started, not after it finishes.
		UIManager.MainUIVisible	= false;
		SceneManager.invalidGamePlay	= true;
	}

}
