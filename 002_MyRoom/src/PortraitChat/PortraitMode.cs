/*
 * Switches the game into a portrait-orientation chat mode and back, and decides whether the menu
 * icon for that mode is shown. Awake starts StartPortrait, which on first use asks for
 * confirmation, hides the main UI, rotates the screen and rescales both UI roots through
 * StartWindow, then creates the portrait chat window and polls until it is gone. Destroying that
 * window, through EndPortrait or through Update when login is lost, lets the coroutine run
 * EndWindow to restore landscape orientation and the saved UI height, then destroy this object.
 * The static CheckCreatePortraitIcon methods add or remove the icon from a remote flag and
 * comma-separated field-number lists in constant data.
 */
namespace PortraitChat
{
	using UnityEngine;
	using System.Collections;


	// 縦モード制御共通クラス
	public class PortraitMode : MonoBehaviour
	{
		public PortraitMode()
		{
		}
		// 縦モードチャットウィンドウアクセサ
		private PortraitChatWindow chatWindow
		{
			// The window lives on UIManager rather than in a field, so destroying it from anywhere
			// ends the wait loop in StartPortrait.
			get { return UIManager.inst.portraitUI; }
			set { UIManager.inst.portraitUI = value; }
		}

		protected readonly static string FirstTimePrefsKey = "portrait_mode_first_entrance";
		protected readonly static string PermitFieldNoKey = "permit_po_fno";
		protected readonly static string IgnoreLobbyFieldNoKey = "ignore_lobby_fno";
		/// <summary>
		/// Static so it outlives each instance; -1 means no landscape height has been recorded yet.
		/// </summary>
		private static int landscapeUIRootHeight;

		static PortraitMode()
		{
			landscapeUIRootHeight = -1;
		}

		protected virtual void Awake()
		{
			// シーン切り替わっても消えない様に設定
			DontDestroyOnLoad(this.gameObject);

			// The coroutine runs on this object, so destroying the object also stops it.
			StartCoroutine(StartPortrait());
		}

		/// <summary>
		/// 毎フレーム呼ばれる処理
		/// </summary>
		protected virtual void Update()
		{
			// 縦モードメッセージウィンドウが存在していない
			if (!chatWindow)
			{
				return;
			}

			// ネットワークに接続していないならウィンドウを破棄
			if (!NetManager.inst || !NetManager.inst.isLogin)
			{
				// Destroying the window is enough: StartPortrait sees it gone next frame and
				// restores landscape.
				GameObject.Destroy(chatWindow.gameObject);

				return;
			}
		}

		protected virtual void OnDestroy()
		{
			// Clears the reference only if it still points at this instance, so a newer instance
			// stays registered.
			if (GameSystem.inst.portraitMode == this)
			{
				GameSystem.inst.portraitMode = null;
			}
		}

		protected IEnumerator StartWindow()
		{
			float waitDeltaTime = 0.5f;

			// 回転させる前の高さを保存
			if (landscapeUIRootHeight < 0)
			{
				// Recorded only once, so entering portrait again never captures an already scaled
				// height.
				landscapeUIRootHeight = GameSystemBase.UIRoot.manualHeight;
			}

			yield return null;
			Screen.orientation = ScreenOrientation.Portrait;
			// Half a second for the rotation to settle before resolution and canvas size are read.
			yield return new WaitForSeconds(waitDeltaTime);

			if (Application.platform != RuntimePlatform.IPhonePlayer)
			{
				var settingScreenSize = PlayerPrefs.GetInt(OptionGraphicSettingWindow.GRA_SCREEN_SIZE_PREFS_KEY, (int)ScreenResolution.GetDefaultScreenSizeType());
				ScreenResolution.SetResolution((ScreenResolution.ScreenSizeType)settingScreenSize);
				yield return null;
			}

			// パネルサイズ更新
			UGUI.CanvasManager.instance.UpdateCanvasSize();

			// Keeps the landscape reference height, scaled by the portrait aspect: with 720 saved
			// and a 1080x1920 portrait screen, 720*1920/1080 gives 1280.
			GameSystemBase.UIRoot.manualHeight = Mathf.CeilToInt(PortraitMode.landscapeUIRootHeight * ScreenResolution.PortraitDeviceScreenHeight / (float)ScreenResolution.PortraitDeviceScreenWidth);
			GameSystemBase.staticUIRoot.manualHeight = Mathf.CeilToInt(PortraitMode.landscapeUIRootHeight * ScreenResolution.PortraitDeviceScreenHeight / (float)ScreenResolution.PortraitDeviceScreenWidth);
			yield return null;
		}

		protected IEnumerator EndWindow()
		{
			float waitDeltaTime = 0.5f;
			var screenRotationSetting = new ScreenRotationSetting();
			var autoRotationSetting = screenRotationSetting.GetAutoRotation();

			// LandscapeRight is chosen only when auto-rotation is on and the device is already
			// held that way.
			ScreenOrientation screenOrientation = ScreenOrientation.LandscapeLeft;
			if (autoRotationSetting && Input.deviceOrientation == DeviceOrientation.LandscapeRight)
			{
				screenOrientation = ScreenOrientation.LandscapeRight;
			}
			Screen.orientation = screenOrientation;
			yield return new WaitForSeconds(waitDeltaTime);

			if (Application.platform != RuntimePlatform.IPhonePlayer)
			{
				var settingScreenSize = PlayerPrefs.GetInt(OptionGraphicSettingWindow.GRA_SCREEN_SIZE_PREFS_KEY, (int)ScreenResolution.GetDefaultScreenSizeType());
				ScreenResolution.SetResolution((ScreenResolution.ScreenSizeType)settingScreenSize);
				yield return null;
			}

			if (autoRotationSetting)
			{
				yield return null;
				// Auto-rotation is released one frame after the fixed landscape orientation and
				// resolution are applied.
				Screen.orientation = ScreenOrientation.AutoRotation;
			}

			// パネルサイズ更新
			UGUI.CanvasManager.instance.UpdateCanvasSize();

			// 回転させる前の高さ基準に戻す
			GameSystemBase.UIRoot.manualHeight = PortraitMode.landscapeUIRootHeight;
			GameSystemBase.staticUIRoot.manualHeight = PortraitMode.landscapeUIRootHeight;
			yield return null;
		}

		protected virtual IEnumerator StartPortrait()
		{
			// The remark window is fully closed before any dialog or rotation starts.
			yield return GameSystem.inst.remark_window.CloseAndWait();

			// 縦モード初回起動
			if (PlayerPrefs.GetInt(FirstTimePrefsKey, 0) == 0)
			{
				// 縦モードに変わったことを示すダイアログを表示
				bool isOkay = false;
				var okDialog = UGUI.OkDialog.Create((res) => { isOkay = res; }, StringTable.GetStringTable(StringTable.TableData.PortraitModeDialogTitle), StringTable.GetStringTable(StringTable.TableData.PortraitModeDialogMessage), UGUI.DialogBase.BackgroundType.ShowUnderPanelWithoutFrame);
				// The callback stores the answer; the dialog object tests false once it has been
				// destroyed on close.
				while (okDialog)
				{
					yield return null;
				}

				if (!isOkay)
				{
					// Declining leaves the first-time flag unset, so the dialog appears again on
					// the next entry.
					Destroy(this.gameObject);
					yield break;
				}

				// 縦モードの初回起動を記録
				PlayerPrefs.SetInt(FirstTimePrefsKey, 1);
			}

			// メインUI非表示
			UIManager.MainUIVisible = false;
			// 回転エフェクト
			yield return StartWindow();

			// 縦モード有効
			UIManager.portraitEnable = true;
			// メインUI表示
			UIManager.MainUIVisible = true;

			// 縦モード用チャットウィンドウ生成
			chatWindow = UGUI.UIUtil.CreatePanelUI<PortraitChatWindow>("core/PortraitUI/PortraitChat/s_portrait_chat_window", UGUI.CanvasManager.Layer.DialogMin);

			// チャットウィンドウが閉じられるまで待機
			while (chatWindow)
			{
				// Polls once per frame until EndPortrait or Update destroys the window.
				yield return null;
			}

			// 縦モード無効
			UIManager.portraitEnable = false;
			yield return EndWindow();

			// メインUI表示
			UIManager.MainUIVisible = true;
			// OnDestroy then clears GameSystem's reference to this instance.
			Destroy(this.gameObject);
		}

		/// <summary>
		/// 縦モードの終了処理
		/// </summary>
		public virtual void EndPortrait()
		{
			// Does nothing when no window exists, so repeated calls are harmless.
			if (!chatWindow)
			{
				return;
			}
			Destroy(chatWindow.gameObject);
		}

		/// <summary>
		/// アイコンを生成(指定フィールドをチェック)
		/// </summary>
		public static void CheckCreatePortraitIcon()
		{
			// Returns without touching the icon when offline, logged out, or the field number is
			// unknown.
			if (!NetManager.inst)
				return;

			if (!NetManager.inst.isLogin)
				return;

			var fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
			if (fieldElement == null)
				return;

			CheckCreatePortraitIcon(fieldElement);
		}

		/// <summary>
		/// アイコンを生成
		/// </summary>
		/// <param name="element"></param>
		public static void CheckCreatePortraitIcon(FieldElement element)
		{
			// Stays false when the remote flag is off, so the icon is deleted.
			bool iconPermit = false;

			// リモート側アイコン表示許可
			if (CommonApi.LoadPortraitChatIconEnable())
			{
				// Lobby fields use a deny list and every other field an allow list.
				if (element.field_type == FieldType.Lobby)
				{
					// 表示しない場所指定
					iconPermit = CheckIgnoreLobbyFieldNo(element.field_no);
				}
				else
				{
					// 表示する場所指定
					iconPermit = CheckPermitFieldNo(element.field_no);
				}
			}

			if (iconPermit)
			{
				MenuIconExec.AddIcon(MenuIconDatas.IconKind.PortraitChat);
			}
			else
			{
				MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.PortraitChat);
			}
		}

		#region アイコン表示判定
		/// <summary>
		/// 指定フィールドで非表示にする
		/// </summary>
		/// <param name="fieldNo"></param>
		/// <returns></returns>
		protected static bool CheckIgnoreLobbyFieldNo(int fieldNo)
		{
			int fNo = 0;

			// Without this constant no lobby field is denied, so every lobby permits the icon.
			var constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(IgnoreLobbyFieldNoKey);
			if (constElement != null)
			{
				// Empty entries are dropped and unparsable ones skipped: "3,,x,7" yields 3 and 7,
				// so field 7 returns false.
				var splitFieldNoArray = constElement.value[0].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
				for (var i = 0; i < splitFieldNoArray.Length; ++i)
				{
					if (int.TryParse(splitFieldNoArray[i], out fNo))
					{
						// フィールド一致
						if (fNo == fieldNo)
						{
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// 指定フィールドのみ表示する
		/// </summary>
		/// <param name="fieldNo"></param>
		/// <returns></returns>
		protected static bool CheckPermitFieldNo(int fieldNo)
		{
			int fNo = 0;

			// Without this constant no non-lobby field is permitted.
			var constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(PermitFieldNoKey);
			if (constElement != null)
			{
				var splitFieldNoArray = constElement.value[0].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
				for (var i = 0; i < splitFieldNoArray.Length; ++i)
				{
					if (int.TryParse(splitFieldNoArray[i], out fNo))
					{
						// フィールド一致
						if (fNo == fieldNo)
						{
							// For example "12,15" permits fields 12 and 15 only.
							return true;
						}
					}
				}
			}

			return false;
		}
		#endregion
	}
}
