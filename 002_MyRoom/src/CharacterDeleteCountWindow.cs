/*
 * Runs a countdown window that closes itself either when the timer runs out or when the player
 * cancels. The count starts at m_CountMax and is reset on Awake and on every OnEnable. Update
 * subtracts frame time from it and shows what is left on a progress bar and on a whole-number
 * label. m_isCountZERO becomes true only when the timer runs out; closing by the cancel button or
 * the back key leaves it false.
 */
using UnityEngine;

public class CharacterDeleteCountWindow : UiPanelControl
{
    /// <summary>
    /// タイトルのラベル
    /// </summary>
	[SerializeField]
	private UILabel m_TitleLabel;

    /// <summary>
    /// キャンセルボタンのラベル
    /// </summary>
	[SerializeField]
	private UILabel m_CancelButtonLabel;

    /// <summary>
    /// 表示する数値の上限
    /// </summary>
    [SerializeField]
    private float m_CountMax;

    /// <summary>
    /// プログレスバー
    /// </summary>
    [SerializeField]
    private GameObject m_ProgressBar;

    /// <summary>
    /// 数値
    /// </summary>
    [SerializeField]
    private GameObject m_CountLabel;

    /// <summary>
    /// 現在経過時間
    /// </summary>
    private float m_Count = 0;

    /// <summary>
    /// Public result of the countdown: Update sets it true only when the timer ends, and OnEnable
    /// clears it each time the window opens.
    /// </summary>
    [HideInInspector]
    public bool m_isCountZERO = false;

	protected override void Awake()
	{
		base.Awake();

		var buttons = new System.Collections.Generic.List<GameObject>();

		// The cancel button is taken to be the parent of its label. It is the only focusable
		// element, so it gets the focus.
		buttons.Add(m_CancelButtonLabel.transform.parent.gameObject);

		//Populate scan gameobject for back to focus.
		UIFocusableComponent.CreateAndSetFocus(buttons.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);

        // カウントを初期化
        this.m_isCountZERO = false;
        this.m_Count       = this.m_CountMax;
    }

    // 表示のたびにカウントを最初から
    private void OnEnable()
    {
        this.m_isCountZERO = false;
        // Awake also does this reset. OnEnable repeats it so that a window hidden and shown again
        // starts from the full count rather than from the time left before.
        this.m_Count       = this.m_CountMax;
    }

    /// <summary>
    /// ボタンを離した時に呼ばれます
    /// </summary>
    public override void OnChildClick( GameObject component)
    {
        var name = component.name;

        // Only a child named "LeftPanel" closes the window, and other clicks are ignored. This
        // path does not touch m_isCountZERO.
        if (name == "LeftPanel")
      {
            this.gameObject.SetActive(false);                      // 自ウィンドウの無効化
        }
    }

	public override void OnBackKey()
	{
		this.gameObject.SetActive(false);
	}

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // タイマー消化
        this.m_Count -= Time.deltaTime;

        // タイマー終了したら
        if (this.m_Count <= 0.0f)
        {
            m_isCountZERO = true;
            // The rest of this Update still runs after the deactivation, so the bar and label are
            // written once more with the final value. For example, with m_CountMax 10 and m_Count
            // 3.7 the bar reads 0.37 and the label reads "3".
            this.gameObject.SetActive(false);                      // 自ウィンドウの無効化
        }

        // プログレスバーの長さを変える
        m_ProgressBar.GetComponent<UISlider>().sliderValue = m_Count / m_CountMax;

        // 数値の表示
        int     count = Mathf.FloorToInt(m_Count);
        string value = count.ToString();

        // 数値のラベルに渡す
        m_CountLabel.GetComponent<UILabel>().text = value;
    }

    /// <summary>
    /// 開発用のタイマー終了ボタンを表示します
    /// </summary>
    private void OnGUI()
    {
        if( GameSystemBase.DevelopFlag )
        {
            // タイマーダイレクト終了
            if ( GUI.Button( new Rect( Screen.width / 2, Screen.height / 2, 100, 50 ), "タイマー終了" ) )
            {
                // The next Update sees zero, sets m_isCountZERO and closes the window, just as a
                // real timeout does.
                m_Count = 0.0f; // カウントを最小範囲に
            }
        }
    }

    /// <summary>
    /// テキストを設定する
    /// </summary>
    public void SetText( string inTitleLabel, string inCancelButtonLabel)
	{
		// Both labels must be assigned. The cancel label must also have a parent, because Awake
		// uses that parent as the button.
		m_TitleLabel.text = inTitleLabel;
		m_CancelButtonLabel.text = inCancelButtonLabel;
	}
}
