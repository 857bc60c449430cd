/*
 * Shows the result of a gacha draw as a blurred overlay window with a description panel and, for
 * some item kinds, a 3D preview of furniture, a pet or an avatar. Create builds the panel and a
 * separate button canvas, wires both close paths, and clears the display. SetItemInfo must come
 * before OpenTask: it stores the item, looks up its pet, picks the preview type, and sets
 * isInfoUpdate. OpenTask then either rebuilds the description and preview or only reactivates the
 * previous viewer. CloseTask fades everything out, stops the viewers and invokes the callback
 * given to Create.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace GachaResult {
	public  class GachaResultWindow : UGUI.UIPanel {
		static private readonly string RESOURCES_PATH		= "GachaResult/GachaResultWindow";
		static private readonly string BUTTON_CANVAS_PATH	= "GachaResult/ButtonCanvas";

		//マイルームのサイズ
		static private readonly string CONST_MYROOMSIZE = "MyRoomSize";
		
		//プレビューしない場合のオフセット
		static private readonly Vector2 UI_NO_PREVIEW_OFFSET_MIN = new Vector2(320, 0);
		/// <summary>
		/// With no preview, the base rect and the button canvas are inset 320 units from each side,
		/// which narrows the window; the preview layout uses zero offsets.
		/// </summary>
		static private readonly Vector2 UI_NO_PREVIEW_OFFSET_MAX = new Vector2(-320, 0);

		//***********
		//GameObjectセット
		//***********

		//全体の基準オブジェクト
		[SerializeField]
		private GameObject uiBaseObj = null;

		//閉じるときのバックグラウンド
		[SerializeField]
		private Button closingBackGround;

		//ガチャ結果の詳細
		[SerializeField]
		private GachaDetailMode detail;

		//プレビューモード
		[SerializeField]
		private GachaPreviewMode preview;

		//プレビューのタイプ
		public enum PREVIEW_TYPE {
			NO_PREVIEW = 0,
			FURNITURE,
			PET,
			AVATAR
		}

		//***********
		//パラメータ
		//***********
		//プレビューのタイプ
		private PREVIEW_TYPE previewType = PREVIEW_TYPE.NO_PREVIEW;
		//閉じるときに呼ばれるコールバック
		private Action callBack;
		//ボタンキャンバス
		private GachaResultButtonCanvas buttonCanvas;
		//ブラー
		private BlurView blur;
		//AvatarPreviewの情報
		PaidShop.AvatarPreviewPack avatarPreviewPack;

		//*********
		//ガチャ結果
		//*********
		//ガチャの結果アイテム
		private ItemElement selectItemElement = null;
		//ガチャの結果ペット
		private PetsElement selectPetElement = null;
		//追加ステータス
		private InventoryListResponsePacket.AdditionalStatus_New[] additionalStatus;
		//受け取りフラグ
		private bool isReceivedAddStatus;
		//マイルームのサイズ
		private int myRoomSize;
		//情報の更新が必要かどうか
		private bool isInfoUpdate = false;
		
		//***********
		//静的メソッド
		//***********
		public static GachaResultWindow Create( Action res ) {
			//WindowSetting
			CanvasManager canvas = CanvasManager.instance;
			GachaResultWindow result = UIUtil.CreatePanelUI<GachaResultWindow>( RESOURCES_PATH , CanvasManager.Layer.BLUR_MOST_FRONT );

			if( result ) {
				//その他の設定
				result.callBack			= res;

				//ボタンCanvas
				GachaResultButtonCanvas buttonCanvas = UIUtil.CreateUI( BUTTON_CANVAS_PATH ).GetComponent<GachaResultButtonCanvas>();
				// If the button canvas prefab has no GachaResultButtonCanvas, GeneratedProcess is
				// skipped, so no close handlers are wired and the display is never cleared.
				if( buttonCanvas ) {
					result.buttonCanvas		= buttonCanvas;
					result.GeneratedProcess();
				}
			}
			return result;
		}

		/// <summary>
		/// Must run after buttonCanvas is assigned, because it sets the canvas close handler and
		/// Clean resizes the canvas through ChangeWindowStyle.
		/// </summary>
		private void GeneratedProcess() {
			//back
			buttonCanvas.CloseButtonFunc		= OnCloseButton;
			closingBackGround.onClick.AddListener( OnCloseButton );

			//PreviewModeInitialSetting
			PreviewModeInitialSetting();

			//表示をクリアする
			Clean();
		}

		private void PreviewModeInitialSetting() {
			//preview
			preview.AvatarViewer.Independent();
			preview.PetViewer.Independent();
			preview.FurnitureViewer.Independent();

			//MyRomm
			ConstElement e = GlobalResources.GLOBAL_RESOURCES.constData.Find( CONST_MYROOMSIZE );
			// Reads the first value of the MyRoomSize constant and falls back to 2 if it does not
			// parse, so "3" gives 3 and "abc" gives 2; if the constant is absent, myRoomSize keeps
			// its default of 0. The furniture preview uses this value.
			if( e != null ) {
				int num = 2;
				if( !int.TryParse( e.value[0], out num ) ) {
					num = 2;
				}
				myRoomSize = num;
			}
		}

		private void CreateDefaultAvatar( int sex_no ) {
			preview.AvatarViewer.BaseAvatar = AvatarUtil.CreateDefaultAvatar( sex_no );
		}

		//表示をクリアする
		public void Clean() {
			//reset variables
			previewType   = PREVIEW_TYPE.NO_PREVIEW;

			//ガチャ表示
			detail.DispItemBarBase.ItemNone();
			// Clean resets only the display and previewType; the stored item, pet and isInfoUpdate
			// flag are left untouched.
			detail.ItemDescPanel.DescText = string.Empty;

			//window size setting
			ChangeWindowStyle( false );

			//プレビュー
			preview.StopAllViewer();

		}

		//***********
		//コルーチン
		//***********
		public IEnumerator OpenTask() {
			//ブラー作成
			if( !blur ) {
				// The blur is created once and moved to sibling index 0 so it renders behind the
				// window content; it is recaptured on every open.
				blur = BlurView.Create( transform );
				blur.transform.SetSiblingIndex( 0 );
			}
			blur.Capture();

			//フェードイン
			CommonUtilBase.StartCoroutine( UIUtil.Wakeup( gameObject , 0.25f ) );

			// The fade-in runs on its own and is not awaited. With new info, the screens are
			// rebuilt. Otherwise the window was opened again with the same item, so only the
			// button canvas and the viewer for the last previewType are restarted.
			if( isInfoUpdate ) {
				//ガチャ画面の情報表示
				if( selectItemElement != null ) {
					UpdateScreens();
				}
				else {
					Clean();
				}

				isInfoUpdate = false;
			}
			else {
				yield return JointObjActivateTask( true );
			}
		}

		public IEnumerator CloseTask() {
			bool isSleep = false;
			CommonUtilBase.DeleteConnectDialog();
			// The window fade-out runs in parallel with the button canvas fade; the callback fires
			// only after both have finished.
			StartCoroutine( UIUtil.Sleep( () => isSleep = true , gameObject , 0.25f ) );

			yield return JointObjActivateTask( false );
			yield return new WaitUntil( () => isSleep );

			callBack();
		}

		//表示情報を更新する
		public void UpdateScreens() {
			//表示する
			if( buttonCanvas ) {
				buttonCanvas.gameObject.SetActive( true );
				//フェードイン
				StartCoroutine( UIUtil.Wakeup( buttonCanvas.UIBaseObj.gameObject , 0.25f ) );
			}

			ChangeWindowStyle( !( previewType == PREVIEW_TYPE.NO_PREVIEW ) );

			//アバタープレビューの選択されたセットにより、ViewerBaseが変化する為、呼ぶ順番注意
			AvatarPreviewSetting();
			// The description runs as its own coroutine because pet text may wait on the server,
			// so the preview starts without waiting for it.
			StartCoroutine( UpdateDetailScreen( selectItemElement, selectPetElement, additionalStatus, isReceivedAddStatus ));
			UpdatePreviewScreen( previewType , selectItemElement , selectPetElement );
		}

		//アバタープレビュー渡された情報を元にパラメータを調整する
		private void AvatarPreviewSetting() {
			// Only when not logged in does the avatar base come from the preview pack: the player
			// info at playerIndex if a list was given, otherwise a default avatar for sexNo. When
			// logged in, the current base avatar is kept.
			if( !NetManager.inst.isLogin ) {
				if( avatarPreviewPack.playerInfo != null ) {
					preview.AvatarViewer.BaseAvatar = new AvatarDisplay( avatarPreviewPack.playerInfo[avatarPreviewPack.playerIndex] );
				}
				else {
					preview.AvatarViewer.BaseAvatar = AvatarUtil.CreateDefaultAvatar( avatarPreviewPack.sexNo );
				}
			}
		}

		private IEnumerator JointObjActivateTask( bool active ) {
			// Opening awaits the button canvas fade before booting the viewer for the current
			// previewType, and NO_PREVIEW boots nothing. Closing stops the viewers first, then
			// fades the canvas and deactivates it at the end; the inner check covers the canvas
			// being destroyed during the fade.
			if( active ) {
				if( buttonCanvas ) {
					buttonCanvas.gameObject.SetActive( true );
					yield return UIUtil.Wakeup( buttonCanvas.UIBaseObj , 0.25f );
				}

				PREVIEW_TYPE type = previewType;

				//起動し３Ｄモデルがセットされるまで待機
				switch( type ) {
					case PREVIEW_TYPE.FURNITURE:
						preview.BootFurnitureViewer();
						break;
					case PREVIEW_TYPE.PET:
						preview.BootPetViewer();
						break;
					case PREVIEW_TYPE.AVATAR:
						preview.BootAvatarViewer();
						break;
				}
			}
			else {
				preview.StopAllViewer();

				if( buttonCanvas ) {
					yield return UIUtil.Sleep( () => {
						if( buttonCanvas ) {
							buttonCanvas.gameObject.SetActive( false );
						}
					} , buttonCanvas.UIBaseObj , 0.25f );
				}
			}
		}

		//破棄
		private void OnDestroy() {
			// The button canvas is created as a separate UI object rather than a child of this
			// panel, so it is destroyed here explicitly.
			if( buttonCanvas ) {
				Destroy( buttonCanvas.gameObject );
			}

			preview.DestoryAllViewer();
		}


		//***********
		//メソッド
		//***********
		////戻るボタンを押した場合の処理
		public override bool OnBackKey() {
			CommonUtilBase.StartCoroutine( CloseTask() );
			return true;
		}

		////バックグラウンドのボタンを押した場合の処理
		public void OnCloseButton() {
			CommonUtilBase.StartCoroutine( CloseTask() );
		}

		//ウィンドウのサイズを変更する
		private void ChangeWindowStyle( bool isPreview ) {
			// The preview layout spans the full width and shows the reset button; the narrow
			// layout hides it. buttonCanvas must be set before this is called.
			RectTransform baseRect = uiBaseObj.transform as RectTransform;

			//base
			if( isPreview ) {
				baseRect.offsetMin = new Vector2( 0f , 0f );	// UI左下座標
				baseRect.offsetMax = new Vector2( 0f , 0f );	// UI右上座標

				buttonCanvas.UIBaseObjTrans.offsetMin = new Vector2( 0f , 0f );		// UI左下座標
				buttonCanvas.UIBaseObjTrans.offsetMax = new Vector2( 0f , 0f );		// UI右上座標
				buttonCanvas.resetButtonActive = true;
			}
			else {
				baseRect.offsetMin = UI_NO_PREVIEW_OFFSET_MIN;	// UI左下座標
				baseRect.offsetMax = UI_NO_PREVIEW_OFFSET_MAX;	// UI右上座標

				buttonCanvas.UIBaseObjTrans.offsetMin = UI_NO_PREVIEW_OFFSET_MIN;		// UI左下座標
				buttonCanvas.UIBaseObjTrans.offsetMax = UI_NO_PREVIEW_OFFSET_MAX;		// UI右上座標
				buttonCanvas.resetButtonActive = false;
			}
		}
		
		//初期設定を行う
		public bool SetItemInfo( ItemElement element , PaidShop.AvatarPreviewPack previewPack ) {
			// A null element returns false and leaves all state unchanged.
			if( element == null ) {
				return false;
			}
			else {
				isInfoUpdate		= true;
				selectItemElement	= element;

				// The pet record is looked up by generalValue1 only for pet items, and it can
				// still be null if no record matches.
				selectPetElement = selectItemElement.isPet ? GlobalResources.GLOBAL_RESOURCES.petsData.find( selectItemElement.generalValue1 ) : null;

				avatarPreviewPack	= previewPack;

				//プレビューのタイプを選ぶ
				previewType = GetPreviewType( selectItemElement , selectPetElement );

				return true;
			}
		}

		//プレビュタイプを出す
		private PREVIEW_TYPE GetPreviewType( ItemElement itemElement , PetsElement petElement ) {
			//プレビューなしの決めつけ
			if( petElement == null && itemElement.itemKind == 1 && !itemElement.isEmotion ) {
				// A kind-1 item shows no preview unless it is an emotion or its pet record was
				// found.
				return PREVIEW_TYPE.NO_PREVIEW;
			}
			if( itemElement.itemKind == 4 && !itemElement.isFurniture ) {
				return PREVIEW_TYPE.NO_PREVIEW;
			}
			if( itemElement.itemKind == 5 ) {
				return PREVIEW_TYPE.NO_PREVIEW;
			}
			if( itemElement.itemKind == 0 ) {
				return PREVIEW_TYPE.NO_PREVIEW;
			}
			if( itemElement.itemKind == 3 ) {
				if( itemElement.itemsubKind == 4 ) {
					return PREVIEW_TYPE.NO_PREVIEW;
				}
				if( itemElement.itemsubKind == 42 ) {
					return PREVIEW_TYPE.NO_PREVIEW;
				}
			}
			// Only items that pass every exclusion above reach this point. Furniture takes
			// priority over pet, and anything else becomes AVATAR. For example, itemKind 3 with
			// subkind 10 that is neither furniture nor pet gives AVATAR, while subkind 42 gives
			// NO_PREVIEW.
			if( itemElement.isFurniture ) {
				return PREVIEW_TYPE.FURNITURE;
			}
			if( itemElement.isPet ) {
				return PREVIEW_TYPE.PET;
			}

			return PREVIEW_TYPE.AVATAR;
		}

		//画面情報の更新
		private IEnumerator UpdateDetailScreen( ItemElement _itemElement, PetsElement _petElement, InventoryListResponsePacket.AdditionalStatus_New[] _addStatus, bool _isReceivedAddStatus ) {

			string descText = string.Empty;

			detail.DispItemBarBase.SetItemInfo( selectItemElement, null, true );
			detail.DispItemBarBase.ElementIconPath = _itemElement.GetFixElementIconPath();

			// For pets, the icon comes from the pet record when it exists, and the description is
			// awaited from GetPetAddStatusText.
			if( _itemElement.isPet ) {
				if( _petElement != null ) {
					AtlasResources.inst.SetItemSpriteAtlas( detail.DispItemBarBase.IconSprite, _petElement.icon_path );
					detail.DispItemBarBase.IconWaku.atlas = detail.DispItemBarBase.IconSprite.atlas;
				}

				//ペットの説明を作成
				yield return GetPetAddStatusText( res => descText = res, _itemElement );
			}
			else {
				// Voice, emotion and furniture items use their stored description text; other
				// items have theirs generated from the item data.
				if( _itemElement.isVoice || _itemElement.isEmotion || _itemElement.isFurniture ) {
					descText = _itemElement.jpDescription;
				}
				else {
					descText = ItemDescription.CreateDescription( _itemElement );
				}

				//追加ステータスのテキストを付ける
				if( !TorrelixSetting.Instance.GetDataOnPlatform().IgnoreGachaAddStatus && _itemElement.isRandomStatusItem ) {
					//受け取っているので、追加ステータス名を付ける
					if( _isReceivedAddStatus ) {
						// Once the status has been received, the status names are appended only
						// when the array is non-empty. This whole block is skipped for
						// non-random-status items or when the platform setting ignores added
						// status.
						if( _addStatus != null && _addStatus.Length > 0 ) {
							descText = descText + ItemDescription.SetRandomStatusDesc( _addStatus );
						}
					}
					else {
						// If the status has not been received yet, a notice string from the string
						// table is appended instead.
						descText = descText + StringTable.GetStringTable( StringTable.TableData.RANDOM_STATUS_REFLECTED );
					}
				}
			}

			//表示内容を設定する
			detail.ItemDescPanel.DescText			= UIUtil.GetModifiedMessage( descText );
		}

		//ペットのステータスのテキストを返す
		private IEnumerator GetPetAddStatusText( Action<string> result, ItemElement itemElement ) {
			string resText = string.Empty;

			// When logged in, the text for a level-1 pet is fetched through PetStatusWindow.
			// Otherwise it is built locally from the pet record, and an empty result leaves
			// resText empty. In both cases the callback runs once at the end.
			if( NetManager.inst.isLogin ) {
				PetData data = new PetData();
				data.pet_no		= itemElement.generalValue1;
				data.st_lv		= 1;

				//サーバーから取得する
				yield return PetStatusWindow.GetStatusText( text => resText = text, data );
			}
			else {
				string res = AcShopLineupWindow.GetPetStatusEffect( GlobalResources.GLOBAL_RESOURCES.petsData.find( itemElement.generalValue1 ) );

				if( !string.IsNullOrEmpty( res ) ) {
					resText = res;
				}
			}

			//リターン
			result( resText );
		}

		//画面情報の更新
		private void UpdatePreviewScreen( PREVIEW_TYPE _previewType , ItemElement itemElement , PetsElement petElement ) {
			//プレビューのタイプにより処理を分ける
			switch( _previewType ) {
				// NO_PREVIEW, or any other value, stops all viewers instead of starting one.
				case PREVIEW_TYPE.FURNITURE:
					StartCoroutine( FurniturePreviewStart( itemElement ) );
					break;
				case PREVIEW_TYPE.PET:
					StartCoroutine( PetPreviewStart( petElement ) );
					break;
				case PREVIEW_TYPE.AVATAR:
					StartCoroutine( AvatarPreviewStart( itemElement ) );
					break;
				default:
					preview.StopAllViewer();
					break;
			}
		}

		//プレビュー処理
		//家具モード
		//***********
		private IEnumerator FurniturePreviewStart( ItemElement element ) {
			// The furniture preview starts synchronously using myRoomSize, so the connect dialog
			// is removed straight away and there is nothing to yield on.
			CommonUtilBase.CreateConnectDialog();
			preview.FurnitureViewer.PreviewStart( new UGUI.MyRoomFurnitureStatusPreveiwInfo( element.itemNo , myRoomSize ).preview_starter );
			CommonUtilBase.DeleteConnectDialog();

			ViewerCommonSetting( preview.FurnitureViewer );

			preview.BootFurnitureViewer();
			yield break;
		}
		
		//***********
		//ペットモード
		//***********
		private IEnumerator PetPreviewStart( PetsElement element ) {
			CommonUtilBase.CreateConnectDialog();
			// The pet viewer is awaited with the connect dialog shown, then it takes over the drag
			// and reset handlers before being booted.
			yield return preview.PetViewer.PreviewStartTask( element );
			CommonUtilBase.DeleteConnectDialog();

			ViewerCommonSetting( preview.PetViewer );

			preview.BootPetViewer();
		}

		//***********
		//アバターモード
		//***********
		private IEnumerator AvatarPreviewStart( ItemElement element ) {

			//エモーションの場合プレビューする
			if( element.isEmotion ) {
				// If the item has no emotion record, empoNo stays 0 and no preview start call is
				// made here.
				int empoNo = 0;
				EmotionElement emotionElement = GlobalResources.GLOBAL_RESOURCES.emotionData.findItem( element.itemNo );
				if( emotionElement != null ) {
					empoNo = emotionElement.emotion_no;
				}

				if( empoNo != 0 ) {
					preview.AvatarViewer.PreviewStart();
					preview.AvatarViewer.StartEmotion( empoNo, 1f );
				}
			}
			else {
				preview.AvatarViewer.PreviewStart( element );
			}

			//アバタープレビューのモデルがロードされるまで待つ
			CommonUtilBase.CreateConnectDialog();
			// Every avatar path waits for ModelLoadEnd before the handlers are handed over and the
			// viewer is booted.
			yield return new WaitUntil( () => preview.AvatarViewer.ModelLoadEnd );
			CommonUtilBase.DeleteConnectDialog();

			ViewerCommonSetting( preview.AvatarViewer );

			preview.BootAvatarViewer();
		}

		//各ビューアに共通する初期設定を行う
		private void ViewerCommonSetting( BaseViewer viewer ) {
			// Points the shared render drag handler and the reset button at whichever viewer was
			// just started.
			preview.RenderBase.DragFunc = viewer.DragFunc;
			buttonCanvas.ResetButtonFunc = viewer.ResetButtonFunc;
		}
	}
}
