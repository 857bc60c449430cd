/*
 * A dialog panel that takes text input and shows a title, three description lines and two buttons.
 * Callers fill it in through write-only properties and supply callbacks for the left button, the
 * right button and the device back key. Each callback receives the input field's current text when
 * it fires. Awake builds focus navigation over the input and both buttons. Clicks arrive through
 * OnChildClick and are routed by the clicked object's name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 入力ボックス画面
/// 
/// 編集完了時にExec、Cancel時にClearするため編集中状態で閉じる想定はない
/// アドバンス化　同時にフォーカス処理も追加
/// 
/// Changes list...
/// - 1.Inputにフォーカスが当たるようにしました
/// - 2.しかしInputに直接フォーカスを設定するとborderがついていないので、「施行する」ひとつ前のコンポーネントにも、シーン上からフォーカスを設定
/// </summary>
public class InputWindowExec : UiPanelControl
{
	[SerializeField]
    private UIInput input;
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel desc1Label;
	[SerializeField]
	private UILabel desc2Label;
	[SerializeField]
	private UILabel desc3Label;
	[SerializeField]
	private GameObject leftButton;
	[SerializeField]
	private UILabel leftButtonLabel;
	[SerializeField]
	private GameObject rightButton;
	[SerializeField]
	private UILabel rightButtonLabel;
    private UIFocusableComponent focus;

	/// <summary>
	/// Empty lambdas stand in as defaults, so a press does nothing until a caller assigns a
	/// handler. If a caller assigns null through a setter, the null checks in OnChildClick and
	/// OnBackKey skip the call.
	/// </summary>
	private System.Action<string> _leftButtonAction = (inputText) => {};
	private System.Action<string> _rightButtonAction = (inputText) => {};
	private System.Action<string> _backKeyAction = (inputText) => {};

    /// <summary>
    /// タイトル文言
    /// </summary>
	public string titleLabelText { 
		set { titleLabel.text = value; }
	}

    /// <summary>
    /// 説明テキスト1行目
    /// </summary>
	public string desc1LabelText { 
		set { desc1Label.text = value; }
	}

    /// <summary>
    /// 説明テキスト2行目
    /// </summary>
	public string desc2LabelText { 
		set { desc2Label.text = value; }
	}

    /// <summary>
    /// 説明テキスト3行目
    /// </summary>
	public string desc3LabelText { 
		set { desc3Label.text = value; }
	}

    /// <summary>
    /// 左のボタンのラベルテキスト
    /// </summary>
	public string leftButtonLabelText { 
		set { leftButtonLabel.text = value; }
	}

    /// <summary>
    /// 右のボタンのラベルテキスト
    /// </summary>
	public string rightButtonLabelText { 
		set { rightButtonLabel.text = value; }
	}

    /// <summary>
    /// 左ボタン押下時のアクション
    /// </summary>
	public System.Action<string> leftButtonAction { 
		set { _leftButtonAction = value; }
	}

    /// <summary>
    /// 右ボタン押下時のアクション
    /// </summary>
	public System.Action<string> rightButtonAction { 
		set { _rightButtonAction = value; }
	}

	/// <summary>
    /// 端末のバックキー押下時のアクション
    /// </summary>
	public System.Action<string> backKeyAction { 
		set { _backKeyAction = value; }
	}

    /// <summary>
    /// 生成を行います
    /// </summary>
	public static InputWindowExec Create()
	{
        // Instantiates the "InputPasswordWindow" prefab under "DialogOverlay". The caller must
        // then set the texts and actions, or the buttons stay inert.
        return CommonApiBase.CreateUi("DialogOverlay", "InputPasswordWindow").GetComponent<InputWindowExec>();
	}

    protected override void Awake()
    {
        base.Awake();

        // 作成時にフォーカスを設定
        SetFocus();
    }

    /// <summary>
    /// ButtonControl から呼ばれるコールバック
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        string objName = component.name; 
		// Routing relies on the button GameObjects being named exactly "LeftButton" and
		// "RightButton". Clicks from any other child are ignored.
		if(objName == "LeftButton")
		{
			if(this._leftButtonAction != null)
			{
                this._leftButtonAction(input.text);
			}
		}
		else if(objName == "RightButton")
		{
			if(this._rightButtonAction != null)
			{
                this._rightButtonAction(input.text);
			}
		}
    }

    /// <summary>
    /// Android 端末の Backキー押下時の挙動
    /// </summary>
    public override void OnBackKey()
    {
		if(this._backKeyAction != null)
		{
			// The back key only forwards the text to the callback. Closing or clearing the dialog
			// is left to whatever the callback does.
			this._backKeyAction(input.text);
		}
    }

    /// <summary>
    /// 全活性コンポーネントにフォーカスを当てるメソッド
    /// </summary>
    private void SetFocus()
    {
        // フォーカス可能要素を取得
        focus = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),                    // 全フォーカス可能要素
            UIFocusableComponent.OperationMode.NORMAL,    // 上下左右とも画面上の一番近い要素へ
            this.gameObject
        );

        // フォーカスを当てる要素間の連設
        focus.AddItemLinkElem(new UIFocusableItemLinkElem(
            rightButton, input.gameObject, null, leftButton, leftButton
        ));

        // 戻るキーを押された際の処理を定義
        focus.onCancelKeyAction = () => {
            // The cancel key does not close the window or run an action. It only moves the
            // selection onto the right button, so the user must still press it.
            focus.selectedObject = rightButton;
        }; 
    }

    /// <summary>
    /// このウインドウ上の、全フォーカス可能オブジェクトリストを取得
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        // These three objects, in this order, are passed to CreateAndSetFocus as every focusable
        // element of the window.
        list.Add(input.gameObject);
        list.Add(leftButton);
        list.Add(rightButton);

        return list;
    }
}
