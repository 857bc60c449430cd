/*
 * Shows one pickup event's details in a dialog built from a prefab and reports the player's choice
 * through a callback. Create hides the main UI, instantiates the window, stores the callback and
 * fills it from a PickupEventElement. Filling the window sets the labels, chooses which buttons
 * survive, and starts a coroutine that downloads the banner. Focus navigation is built once all
 * this is done. The join button leads to a yes/no dialog that either warps to an NPC or opens the
 * paid gacha shop; close, back and cancel paths report Cancel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// ピックアップイベント詳細の画面
/// </summary>
public class PickupEventWindow : UiPanelControl
{



	/// <summary>
	/// 受け渡しに使う外相
	/// </summary>
	public enum ResultActionType
	{
		Cancel, //キャンセル
		JumpToNPC, //NPC設置場所へ移動
		JumpToShop, //キャラガチャへ移動
	}

	//ピックアップイベント詳細の画面
	[SerializeField]
	private UIPanel    dragPanel;
	[SerializeField]
	private UILabel    titleLabel;
	[SerializeField]
	private GameObject eventTerm;
	[SerializeField]
	private UILabel    startDateLabel;
	[SerializeField]
	private UILabel    endDateLabel;
	[SerializeField]
	private UISprite   bannarImage;
	[SerializeField]
	private UILabel    descriptionLabel;
	[SerializeField]
	private UILabel    joinButtonLabel;
	[SerializeField]
	private UILabel    datailsButtonLabel;
	[SerializeField]
	private UILabel    closeButtonLabel;
	[SerializeField]
	private GameObject joinButton;
	[SerializeField]
	private GameObject detailsButton;
	[SerializeField]
	private GameObject closeButton;
	[SerializeField]
	private GameObject bannerButton;

	//NPCのイベント番号
	private int npcNo = 0;
	//ガチャ番号
	private int gachaId = 0;
	//bannerのURL
	private string detailsWebURL = null;
	//bannerURLを開いて譜面呼び出すWindow
	private WebViewShopWindow detailWindow = null;
	//バナー画像のアトラスを削除するか
	private bool isCloseAndDeleteAtlas = false;

	/// <summary>
	/// ウィンドウのプレハブ
	/// </summary>
	private const string UI_PATH = "Dialog/Pickup_Ivent/Pickup_Ivent_Window";
	/// <summary>
	/// ウィンドウのZ座標
	/// </summary>
	private const float UI_POS_Z = -30.0f;
	//詳細画面のPosZ.
	private const float detailWindowPosZ = -110.0f;
	//タームと開始日の距離
	private const float tarmPaddingToTop = 10.0f;

	//バナー画像のダウンロードのために必要なデータ
	private static readonly string BANNER_SPRITE_NAME = "event_bunner_image.png";
	private static readonly string BANNER_ATLAS_NAME = "event_bunner_atlas";
	//バナー画像取得時のリクエストヘッダー
	private static readonly string BANNER_REQUEST_HEADER_KEY = "REQUEST_HEADER_KEY";
	private static readonly string BANNER_REQUEST_HEADER_VALUE = "REQUEST_HEADER_VALUE";

	//画面来たときに有効化するフォーカス可能オブジェクトを管理しているフォーカスコンポーネント
	private UIFocusableComponent focusCom = null;

	/// <summary>
	/// ウィンドウ生成
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="resultAction">結果を受け取るアクション</param>
	/// <param name="element">ピックアップイベント情報</param>
	public static PickupEventWindow Create(Action<ResultActionType> resultAction, PickupEventElement element)
	{
		// The callback must be stored before SetEventInfo, because a null event invokes it at
		// once.
		UIManager.MainUIVisible = false;
		var resultObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, UI_PATH);
		var window = resultObj.GetComponent<PickupEventWindow>();
		UIExtension.SetLocalPosZ(resultObj.transform, UI_POS_Z);

		window.resultAction = resultAction;
		window.SetEventInfo(element);

		return window;
	}

	/// <summary>
	/// 結果を受け取るデリゲートの変数
	/// </summary>
	/// <value>The result action.</value>
	private Action<ResultActionType> resultAction { get; set; }

	/// <summary>
	/// ピックアップイベント情報を渡してそれぞれのパラメータを表示
	/// </summary>
	/// <param name="currentEvent">Current event.</param>
	public void SetEventInfo(PickupEventElement currentEvent)
	{
		//情報がnullの時はウィンドウを表示させない
		if(currentEvent == null)
		{
			// The window is closed and Cancel is reported right away, so the caller gets a result
			// even though nothing was shown.
			CloseWindow();
			resultAction(ResultActionType.Cancel);
			return;
		}

		//データのパラメータを画面に表示
		SetParamToWindow(currentEvent);

		//フォーカスオブジェクトの設定
		SetFocus();
	}

	/// <summary>
	/// 編集中のpickupEventのデータを表示
	/// </summary>
	/// <param name="currentEvent">Current event.</param>
	private void SetParamToWindow(PickupEventElement currentEvent)
	{
		//タイトルがないときは代わりの文言を表示
		if(string.IsNullOrEmpty(currentEvent.title))
		{
			titleLabel.text = StringTable.GetStringTable(StringTable.TableData.EventTitle_empty);
		}
		else
		{

			titleLabel.text = currentEvent.title;
		}

		//イベント期間のパラメータをセット
		startDateLabel.text = currentEvent.startDate.ToString();
		endDateLabel.text = currentEvent.endDate.ToString();

		//説明のパラメータをセット
		descriptionLabel.text = currentEvent.description;

		datailsButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EventDetailButtonLabel);
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonBackButtonLabel);

		//タイトルサイズの設定
		SetTitleSize(currentEvent.titleSize);

		//NPCのイベント番号をセットする
		npcNo = currentEvent.npcNo;
		//ガチャidをセットする
		gachaId = currentEvent.gachaId;

		//NPCのイベント番号があるかないかを調べる
		var isVaridNpc = (npcNo > 0);
		//ガチャidがあるかないかを調べる
		var isVaridGacha = (gachaId > 0);

		//表示するボタンの条件
		joinButton.SetActive(isVaridNpc || isVaridGacha);
		joinButtonLabel.gameObject.SetActive(isVaridNpc || isVaridGacha);
		if(isVaridNpc)
		{
			joinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EventJoinButtonLabel);
		}
		else if(isVaridGacha)
		{
			joinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EventJoinButtonLabel_card);
		}

		//ガチャ概要詳細のURLをセット
		detailsWebURL = currentEvent.detailsWebURL;

		//ボタンの条件
		if(string.IsNullOrEmpty(detailsWebURL))
		{
			// Without a details URL, the details button is destroyed and the banner loses its
			// collider, color and sound components, so the banner stays visible but cannot be
			// clicked.
			Destroy(detailsButton);
			detailsButton = null;
			Destroy(bannerButton.GetComponent<BoxCollider>());
			Destroy(bannerButton.GetComponent<UIButtonColor>());
			Destroy(bannerButton.GetComponent<UISoundButton>());
		}

		//バナー画像のURLが空ならバナー画像を開くボタンを削除
		if(string.IsNullOrEmpty(currentEvent.bannerImageURL))
		{
			// When the banner image URL is empty, the banner is removed entirely, whatever the
			// details URL is.
			Destroy(bannerButton);
			bannerButton = null;
		}
		else
		{
			//バナー画像をセットする
			StartCoroutine(SetBannerImage(currentEvent.bannerImageURL));
		}
	}

	/// <summary>
	/// タイトルのサイズを可変
	/// </summary>
	/// <param name="setSize">Set size.</param>
	private void SetTitleSize(string setSize)
	{

		float size = 0.0f;
		// An unparsable size leaves the title at its prefab scale and the panel unchanged.
		bool Critical = float.TryParse(setSize, out size);

		if(Critical == false)
		{
			return;
		}

		Vector3 scale = titleLabel.transform.localScale;
		// Example: a title y scale of 30 and a size of 24 give change = 6. The panel moves up by
		// 6, the clip center y drops by 3 and the clip height grows by 6. The clip's top edge
		// rises by 6 and its bottom edge stays put, so the list fills the room the smaller title
		// frees.
		var change = scale.y - size;
		titleLabel.transform.SetLocalScaleX(size);
		titleLabel.transform.SetLocalScaleY(size);

		dragPanel.transform.AddLocalPosY(change);

		Vector4 drag = dragPanel.clipRange;
		drag.y -= (change / 2);
		drag.w += change;
		dragPanel.clipRange = drag;
	}

	/// <summary>
	/// バナー画像のセット
	/// </summary>
	/// <param name="bannerImageURL">Banner image UR.</param>
	private IEnumerator SetBannerImage(string bannerImageURL)
	{
		//取得できたテクスチャの一時保存
		Texture2D img = null;
		//通信エラー文の一時保存
		string wwwError = null;

		//バナー画像のURLが空の時は処理をさせない
		if(string.IsNullOrEmpty(bannerImageURL))
		{
			//バナー画像が空ならバナー画像を開くボタンを削除
			Destroy(bannerButton);
			bannerButton = null;

			yield break;
		}
		else
		{
			// The banner is linked to this panel as its panelControll.
			bannerButton.AddComponent<UiComponentControl>().panelControll = this;
		}

		//画像取得のアクション
		Action<string, Texture2D> wwwAction = (error, texture) => {
			// The callback only captures the results; they are checked once the load has been
			// yielded.
			img = texture;
			wwwError = error;
		};


		//URLからバナー画像の取得
		yield return WWWUtil.LoadWWW(wwwAction, bannerImageURL, new byte[1], new Dictionary<string, string>() { { BANNER_REQUEST_HEADER_KEY, BANNER_REQUEST_HEADER_VALUE } }, 30.0f, 6);

		//画像が取得できなかったらバナー画像を開くボタンを削除して中断
		if(img == null || wwwError != null)
		{
			// The focus component was built with the banner in its list, so it is destroyed and
			// rebuilt without the banner.
			Destroy(bannerButton);
			bannerButton = null;
			//フォーカスオブジェクトを作り直す
			if(focusCom)
			{
				Destroy(focusCom);
				SetFocus();
			}

			yield break;
		}

		bannarImage.spriteName = BANNER_SPRITE_NAME;
		bannarImage.atlas = UGUI.UIUtil.CreateAtlas(img, BANNER_ATLAS_NAME, BANNER_SPRITE_NAME);
		isCloseAndDeleteAtlas = true;//作ったアトラスの解放をONに

		var bannerScale = bannarImage.transform.localScale;

		// Example: a banner y scale of 200 gives -210, so the event term and the description move
		// down by the banner height plus the 10 padding.
		var scaleChange = -(bannerScale.y + tarmPaddingToTop);

		eventTerm.transform.AddLocalPosY(scaleChange);

		descriptionLabel.transform.AddLocalPosY(scaleChange);
	}

	/// <summary>
	/// ウィンドウのコンポーネントをクリックしたとき
	/// </summary>
	/// <param name="component">Component.</param>
	public override void OnChildClick(GameObject component)
	{
		// Clicks are dispatched by child GameObject name, so renaming a child in the prefab breaks
		// its button. The banner name routes to the same handler as the details button.
		switch(component.name)
		{
			//参加するボタンを押したとき
			case "Button_Ivent_Join":
			{
				ClickJoinButton();

				break;
			}
			//詳細を見るボタンを押したとき
			case "Button_Ivent_Details":
			{
				ClickDetailsButton();

				break;
			}
			//閉じるボタンを押したとき
			case "Button_Ivent_Close":
			{
				ClickCloseButton();

				break;
			}
			case "UITeapot_Pickup_Ivent_bunner":
			{
				ClickDetailsButton();
				break;
			}
		}
	}

	/// <summary>
	/// 参加ボタンを押したときの処理分け
	/// </summary>
	private void ClickJoinButton()
	{
		//NPCのイベント番号があるとき
		if(npcNo > 0)
		{
			// A positive NPC number takes priority over a gacha id.
			OpenJoinWindow();
		}

		//ガチャのカードidがあるとき
		else if(gachaId > 0)
		{
			OpenShopWindow();
		}

	}

	/// <summary>
	/// 詳細を見るボタンを押したとき
	/// </summary>
	private void ClickDetailsButton()
	{
		// The returned window is kept so CloseWindow can see whether the web view is still open.
		detailWindow = WebViewShopWindow.LoginWebShop(detailsWebURL, detailWindowPosZ);
	}
	
	/// <summary>
	/// 閉じるボタンを押したとき
	/// </summary>
	private void ClickCloseButton()
	{
		//ウィンドウを閉じる
		CloseWindow();
		//リザルトを返す
		resultAction(ResultActionType.Cancel);
	}

	/// <summary>
	/// 参加するボタンでNPCイベントの時
	/// </summary>
	private void OpenJoinWindow()
	{
		// The window is hidden while the yes/no dialog is up and shown again on No or on a failed
		// warp.
		gameObject.SetActive(false);

		//YesNoのExec
		YesNoExec yesNoExec = YesNoExec.Create(
			(bool result) => {
				// Unity's overloaded equality makes this true once the window has been destroyed,
				// so the dialog result is ignored in that case.
				if(this == null)
				{
					return;
				}
				//Yesを押した時このウィンドウは閉じて入った情報をもとにNPCに移動
				if(result == true)
				{
					//移動出来たら
					if(WarpToEvent(npcNo, 0))
					{
						//ウィンドウをとじて
						CloseWindow();
						//NPC設置場所へ移動
						resultAction(ResultActionType.JumpToNPC);
					}
					else
					{
						gameObject.SetActive(true);
					}
				}
				else
				{
					gameObject.SetActive(true);
				}
			}
			, StringTable.GetStringTable(StringTable.TableData.EventJoinWindowTitle)
			, StringTable.GetStringTable(StringTable.TableData.EventJoinWindowContents)
		);
	}


	/// <summary>
	/// ナビ機能からクエストを受けれるかどうか返す
	/// </summary>
	/// <returns><c>true</c>, if to event was warped, <c>false</c> otherwise.</returns>
	/// <param name="npcNo">Npc no.</param>
	/// <param name="eventNo">Event no.</param>
	private bool WarpToEvent(int npcNo, int eventNo)
	{
		// The result is true only when the NPC exists and its field exists; only then is the map
		// change issued.
		var currentNPC = GlobalResources.GLOBAL_RESOURCES.npcData.find(npcNo);

		if (currentNPC == null)
		{
			return false;
		}

		//NPCのいるフィールドがあるか確認
		var targetField = GlobalResources.GLOBAL_RESOURCES.fieldData.find(currentNPC.fieldNo);
		if (targetField == null)
		{
			// Only a missing field is logged; a missing NPC returns false silently.
			CommonApi.SendClientLog(string.Format("イベント情報にkeyがありません。固定イベントNPCにNPC番号:{0}、固定イベント番号:{1}の設定しているか確認してください。", npcNo, eventNo));
			return false;
		}

		QuestUtil.QuestReportMapChange(currentNPC);

		return true;
	}

	/// <summary>
	/// 参加するボタンでガチャの時
	/// </summary>
	private void OpenShopWindow()
	{

		gameObject.SetActive(false);

		//YesNoのExec
		YesNoExec yesNoExec = YesNoExec.Create(
			(bool result) => {
				if(this == null)
				{
					return;
				}
				//Yesを押した時このウィンドウは閉じてガチャショップの購入画面を表示
				if(result == true)
				{
					//ウィンドウをとじて
					CloseWindow();
					//ピックアップイベントから移動先をガチャにするよう指示
					resultAction(ResultActionType.JumpToShop);

					//移動先のガチャを探す
					var pickUpGacha = SceneManager.noticeSaleExec.manager.allGachaInfoList.Find((gacha) => gacha.gacha_id == gachaId);

					PaidShop.PaidShopCategory pickupCategory;

					// The Pickup category is used when the gacha is not in the loaded list or is
					// flagged as a pickup; otherwise the shop derives the category from the gacha.
					if(pickUpGacha == null || pickUpGacha.pickup_flg)
					{
						pickupCategory = PaidShop.PaidShopCategory.Pickup;
					}
					else
					{
						pickupCategory = PaidShop.PaidShopWindow.GetGachaCategory(pickUpGacha);
					}
					//移動先へ移動
					PaidShop.PaidShopManager.Create(null, pickupCategory, gachaId);
				}
				else
				{
					gameObject.SetActive(true);
				}
			}
			, StringTable.GetStringTable(StringTable.TableData.EventJoinWindowTitle_Gacha)
			, StringTable.GetStringTable(StringTable.TableData.EventJoinWindowContents_Gacha)
		);
	}

	/// <summary>
	/// ウィンドウを閉じる処理
	/// </summary>
	private void CloseWindow()
	{
		//詳細画面のWebViewが開いている間は閉じない
		if(detailWindow)
		{
			// While the web view is open this returns without destroying anything. Callers still
			// invoke resultAction afterwards.
			if(detailWindow.IsOpenWebView)
			{
				return;
			}
		}

		if(isCloseAndDeleteAtlas)
		{
			// The atlas is released before the GameObject is destroyed, and the field is cleared
			// so it is not referenced again.
			if(bannarImage && bannarImage.atlas)
			{
				UGUI.UIUtil.DeleteAtlas(bannarImage.atlas);
				bannarImage.atlas = null;
			}
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// バックキーでの挙動処理
	/// </summary>
	public override void OnBackKey()
	{
		CloseWindow();
		//リザルトを返す
		resultAction(ResultActionType.Cancel);
	}

	/// <summary>
	/// フォーカスオブジェクトの初期化
	/// </summary>
	private void SetFocus()
	{
		List<GameObject> focusObjList = GetFocusObjList();

		//フォーカス対象オブジェクトの登録と初期設定.
		focusCom = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);

		// Every item is linked in a ring: with 3 items, index 0 gets next (0+3+1)%3 = 1 and prev
		// (0+3-1)%3 = 2. Adding Count keeps the prev index from going negative. Next is also used
		// for one direction slot and prev for the other.
		for(int index = 0; index < focusObjList.Count; index++)
		{
			GameObject nowObj = focusObjList[index];
			GameObject nextObj = focusObjList[(index + focusObjList.Count + 1) % focusObjList.Count];
			GameObject prevObj = focusObjList[(index + focusObjList.Count - 1) % focusObjList.Count];

			focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(nowObj, prevObj, nextObj, nextObj, prevObj));

		}

		// フォーカス可能.
		focusCom.gameObject.SetActive(true);
		UIFocusManager.RequestFocus(focusCom);
	}

	/// <summary>
	/// フォーカスオブジェクトのリストを返す
	/// </summary>
	/// <returns>The focus object list.</returns>
	private List<GameObject> GetFocusObjList()
	{
		// The order here sets the focus ring: details, banner, join, close. Buttons that have been
		// destroyed (Unity null) or are inactive are skipped.
		List<GameObject> focusObjectList = new List<GameObject> ();

		if(detailsButton && detailsButton.activeSelf)
		{
			focusObjectList.Add(detailsButton);
		}
		if(bannerButton && bannerButton.activeSelf)
		{
			focusObjectList.Add(bannerButton);
		}
		if(joinButton && joinButton.activeSelf)
		{
			focusObjectList.Add(joinButton);
		}
		if(closeButton && closeButton.activeSelf)
		{
			focusObjectList.Add(closeButton);
		}

		return focusObjectList;
	}
}
