/*
 * Shows a popup that reports a produced item, with its title, message, name with count, icon,
 * element icon and rank stars, plus two buttons that report a choice back through a callback.
 * Create instantiates the prefab and stores the callback. Awake sets up the button texts, focus
 * order and item icon. The caller then fills the content with LabelSet, calls WindowReposition so
 * the layout grows to fit a tall message, and may hide one button. A button press or the back key
 * invokes the callback with a WindowResult and then destroys the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreateSuccessWindow : UiPanelControl
{
    // タイトル不等号テキストの座標変更処理用の変数定義
	const float TEXT_LIMIT_SIZE_Y = 75f;

	[SerializeField]
	UILabel TitleLabel;					//タイトルテキスト

	[SerializeField]
	UILabel MessageLabel;				//メッセージテキスト

	[SerializeField]
	UILabel ItemNameLabel;				//アイテム名テキスト

	[SerializeField]
	UILabel OneMoreButtonLabel;			//Oneボタンの表示テキスト

	[SerializeField]
	UILabel CategoryButtonLabel;		//Allボタンの表示テキスト

	[SerializeField]
	UISprite ItemTexture; 				//アイテムの画像

	[SerializeField]
	UISprite FrameTexture;				//枠の画像

	[SerializeField]
	UISlicedSprite Background;			//背景画像

	[SerializeField]
	Transform ItemBar;					//アイテムバー

	[SerializeField]
	Transform OneMoreButtonTr;			//Oneボタン

	[SerializeField]
	Transform CategoryButtonTr;			//Allボタン

	[SerializeField]
	Transform TitleBar;					//タイトルバー

	[SerializeField]
	UISprite m_ElementIcon;//属性アイコン

	[SerializeField]
	UIGrid m_RankRoot;//星の子

	[SerializeField]
	UILabel m_SlashLabel;//スラッシュのラベル

    [SerializeField]
    Transform itemIconRoot;

    // 設定参照用クラス.
	private ItemBarCommonParts CommonParts;			//アイテムバーのパーツ関連の参照設定した内容を入れておくクラス

	/// 呼び出し先のウィンドウからの返答を受け取るdelegate.
	private Action<GameConstants.WindowResult> result;
    /// <summary>
    /// Item icon created under itemIconRoot in Awake and filled with the product in LabelSet.
    /// </summary>
    ItemIcon itemIcon;

	/// Oneボタンの表示テキストをセット.
	public string OneMoreButtonLabeltext { set { OneMoreButtonLabel.text = value; } }

	/// ウインドウを生成.
	public static CreateSuccessWindow Create(Action<GameConstants.WindowResult> res)
	{
		// 渡り先のプレハブを指定
		var CreateSuccessWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UI/RecyclingAndEvolution/CreateSuccessWindow").GetComponent<CreateSuccessWindow>();

		// Set after CreateUi returns, so the callback is not yet available during Awake.
		CreateSuccessWindow.result = res;
		return CreateSuccessWindow;
	}	

	/// 初期化.
	protected override void Awake()
	{
		base.Awake();
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		//属性アイコンを非表示
		m_ElementIcon.enabled = false;

		SetFocus();

		// ボタンのテキスト設定
		OneMoreButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2279);
		CategoryButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2280);

        itemIcon = ItemIcon.Create(itemIconRoot);
    }

	/// テキスト、画像を登録
	public void LabelSet(string title, string message, ItemElement productItem, int productNum)
	{
		// ウィンドウの文言を設定
		TitleLabel.text = title;
		// The message is a format string whose first placeholder receives the item name followed
		// by a line break.
		MessageLabel.text = string.Format(message, productItem.jpName + "\n");

		//ウィンドウの名称ラベルを設定
		ItemNameLabel.text = productItem.jpName + "×" + productNum;
        itemIcon.SetItemInfo(productItem);

		ItemElementFixEquipElement fixElement = productItem.GetElementFixEquipElement();
		//属性
		if(fixElement == null)
		{
			m_ElementIcon.enabled = false;
		}
		else
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = fixElement.GetElementIconPath();
		}
        
        // 星で設定
        CommonParts.SetInfo(productItem, false);
	}

	/// ウィンドウのリポジション
	public void WindowReposition()
	{
		// Height is relativeSize times the label's scale, so LabelSet must run first for the new
		// text to be measured.
		float MessageSizeY = MessageLabel.relativeSize.y * MessageLabel.transform.localScale.y;

		if(MessageSizeY <= TEXT_LIMIT_SIZE_Y)
		{
			return;
		}
        

		// Example: a measured height of 95 gives MoveDistance 20, so the background grows by 20.
		// It is then halved to 10, which moves the upper parts up by 10 and the lower parts down
		// by 10, keeping the content centred.
		float MoveDistance = MessageSizeY - TEXT_LIMIT_SIZE_Y;
		Vector3 Scale = Background.transform.localScale;
		Vector3 SetPosition;

		Background.transform.localScale = new Vector3(Scale.x, Scale.y + MoveDistance, Scale.z);

		MoveDistance *= 0.5f;


		SetPosition = TitleBar.localPosition;
		TitleBar.localPosition = new Vector3(SetPosition.x, SetPosition.y + MoveDistance, SetPosition.z);

		// The title label is placed at the title bar's shifted position, not at its own.
		TitleLabel.transform.localPosition = new Vector3(SetPosition.x, SetPosition.y + MoveDistance, SetPosition.z);


		SetPosition = MessageLabel.transform.localPosition;
		MessageLabel.transform.localPosition = new Vector3(SetPosition.x, SetPosition.y + MoveDistance, SetPosition.z);


		SetPosition = ItemBar.localPosition;
		ItemBar.localPosition = new Vector3(SetPosition.x, SetPosition.y - MoveDistance, SetPosition.z);

		
		SetPosition = CategoryButtonTr.localPosition;
		CategoryButtonTr.localPosition = new Vector3(SetPosition.x, SetPosition.y - MoveDistance, SetPosition.z);


		SetPosition = OneMoreButtonTr.localPosition;
		OneMoreButtonTr.localPosition = new Vector3(SetPosition.x, SetPosition.y - MoveDistance, SetPosition.z);
	}

	/// Oneボタンを表示にする
	public void CategoryButtonOff()
	{
		CategoryButtonTr.gameObject.SetActive(false);

		Vector3 SetPosition = OneMoreButtonTr.localPosition;

		// With one button hidden, the remaining button moves to x = 0 to sit in the centre.
		OneMoreButtonTr.localPosition = new Vector3(0f, SetPosition.y, SetPosition.z);
	}

	/// メインにもどるボタンを表示にする
	public void OneMoreButtonOff()
	{
		OneMoreButtonTr.gameObject.SetActive(false);

		Vector3 SetPosition = CategoryButtonTr.localPosition;

		CategoryButtonTr.localPosition = new Vector3(0f, SetPosition.y, SetPosition.z);
	}

	/// ボタンが押された時に行う処理.
	public override void OnChildClick(GameObject component)
	{
		var componentName = component.name;
		// Names other than these two constants are ignored, and the window stays open.
		if(componentName == GameConstants.WINDOW_BUTTON_ONE)
		{
			// The callback runs before DestroyImmediate, while the window still exists.
			result(GameConstants.WindowResult.OneMorePull);
			DestroyImmediate(gameObject);
		}
		else if(componentName == GameConstants.WINDOW_CATE)
		{
			result(GameConstants.WindowResult.MainReturn);
			DestroyImmediate(gameObject);
		}
	}

	///端末のBackキーが押された時の処理
	public override void OnBackKey()
	{
		// The back key gives the same result as the category button.
		result(GameConstants.WindowResult.MainReturn);
		DestroyImmediate(gameObject);
	}

	/// フォーカスを設定する
	private void SetFocus()
	{
		//押すボタンの選択
		List<GameObject> focusList = new List<GameObject>();

		focusList.Add(OneMoreButtonLabel.transform.parent.gameObject);
		focusList.Add(CategoryButtonLabel.transform.parent.gameObject);

		// The focusable objects are the parents of the two button labels, cycled vertically with
		// OneMore first.
		UIFocusableComponent.CreateAndSetFocus(focusList.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}
}
