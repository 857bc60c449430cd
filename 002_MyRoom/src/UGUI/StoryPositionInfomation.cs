/*
 * Keeps the main UI preferences and persists them in PlayerPrefs, storing enums as their int value
 * and bools as 1 or 0. The constructor applies defaults and then loads. Each PlayerPrefs read
 * falls back to the value currently held, so any key never saved keeps its default. Save writes
 * the same keys with the same encoding. MenuIcon is a button that shows a sprite, a localized
 * label and a notify mark for one icon kind.
 */
using UnityEngine;


#pragma warning disable 1591
namespace UGUI {
	public class MainUISetting {
		/// <summary>
		/// The two entries line up with the two PadScaleType values by int order: Normal (0) with
		/// 1.0 and Small (1) with 0.8.
		/// </summary>
		public readonly float[] padScaleTable = new float[] {
			1.0f,
			0.8f
		};

		private UpdateEvent _onUpdate = new UpdateEvent();

		/// <summary>
		/// Default must run before Load, because Load uses the current values as fallbacks for
		/// missing keys.
		/// </summary>
		public MainUISetting() {
			Default();
			Load();
		}

		public MainUISetting.PadScaleType padScaleType {
			get;
			set;
		}

		public MainUISetting.MiniMapScale minimapScale {
			get;
			set;
		}

		public MainUISetting.MiniMapAlpha minimapAlpha {
			get;
			set;
		}

		public bool minimapDisable {
			get;
			set;
		}

		public MainUISetting.ChatLogAlphaType chatLogAlphaType {
			get;
			set;
		}

		public bool isLogClickEnable {
			get;
			set;
		}

		public bool isChatCheck {
			get;
			set;
		}

		public bool questProgressPanelEnable {
			get;
			set;
		}

		public bool missionPanelEnable {
			get;
			set;
		}

		public void Load() {
			padScaleType = (PadScaleType)PlayerPrefs.GetInt("PadScale", (int)padScaleType);
			minimapScale = (MiniMapScale)PlayerPrefs.GetInt("MiniMapScale", (int)minimapScale);
			minimapAlpha = (MiniMapAlpha)PlayerPrefs.GetInt("MiniMapAlpha", (int)minimapAlpha);
			// Only a stored 1 reads as true; any other stored int, such as 2, reads as false.
			minimapDisable = PlayerPrefs.GetInt("MiniMapDisable", minimapDisable ? 1 : 0) == 1;
			chatLogAlphaType = (ChatLogAlphaType)PlayerPrefs.GetInt("ChatLogAlphaType", (int)chatLogAlphaType);
			isLogClickEnable = PlayerPrefs.GetInt("ChatLogClickEnableType", isLogClickEnable ? 1 : 0) == 1;
			isChatCheck = PlayerPrefs.GetInt("ChatCheck", isChatCheck ? 1 : 0) == 1;
			questProgressPanelEnable = PlayerPrefs.GetInt("QuestProgressPanelEnableType", questProgressPanelEnable ? 1 : 0) == 1;
			missionPanelEnable = PlayerPrefs.GetInt("MissionPanelEnableType", missionPanelEnable ? 1 : 0) == 1;
		}

		/// <summary>
		/// Keys must match those in Load exactly, or a saved value will not be read back; the log
		/// click flag is stored under "ChatLogClickEnableType".
		/// </summary>
		public void Save() {
			PlayerPrefs.SetInt("PadScale", (int)padScaleType);
			PlayerPrefs.SetInt("MiniMapScale", (int)minimapScale);
			PlayerPrefs.SetInt("MiniMapAlpha", (int)minimapAlpha);
			PlayerPrefs.SetInt("MiniMapDisable", minimapDisable ? 1 : 0);
			PlayerPrefs.SetInt("ChatLogAlphaType", (int)chatLogAlphaType);
			PlayerPrefs.SetInt("ChatLogClickEnableType", isLogClickEnable ? 1 : 0);
			PlayerPrefs.SetInt("ChatCheck", isChatCheck ? 1 : 0);
			PlayerPrefs.SetInt("QuestProgressPanelEnableType", questProgressPanelEnable ? 1 : 0);
			PlayerPrefs.SetInt("MissionPanelEnableType", missionPanelEnable ? 1 : 0);
		}

		/// <summary>
		/// デフォルト設定値設定
		/// </summary>
		public void Default() {
			// Most of these enums put None at 0, but the defaults pick real members; PadScaleType
			// has no None, so Normal is 0.
			padScaleType = PadScaleType.Normal;
			minimapScale = MiniMapScale.Normal;
			minimapAlpha = MiniMapAlpha.Low;
			minimapDisable = false;
			chatLogAlphaType = ChatLogAlphaType.Alpha60;
			isLogClickEnable = false;
			isChatCheck = false;
			questProgressPanelEnable = true;
			missionPanelEnable = true;
		}

		/// <summary>
		/// The same instance created at field initialization is always returned, so listeners added
		/// once stay attached.
		/// </summary>
		public virtual UpdateEvent onUpdate {
			get {
				return _onUpdate;
			}
		}

		/// <summary>
		/// A concrete subclass of the generic UnityEvent, so it can be created and serialized by
		/// Unity.
		/// </summary>
		public class UpdateEvent : UnityEngine.Events.UnityEvent<MainUISetting> {
		}

		public enum ChatLogSizeType
		{
			None,
			/// <summary>
			/// 小
			/// </summary>
			Small,
			/// <summary>
			/// 中
			/// </summary>
			Medium,
			/// <summary>
			/// 大
			/// </summary>
			Large,
		}

		/// <summary>
		/// Values run None=0, Alpha20=1 up to Alpha100=5; the default Alpha60 is stored as 3.
		/// </summary>
		public enum ChatLogAlphaType
		{
			None,
			/// <summary>
			/// 20
			/// </summary>
			Alpha20,
			/// <summary>
			/// 40
			/// </summary>
			Alpha40,
			/// <summary>
			/// 60
			/// </summary>
			Alpha60,
			/// <summary>
			/// 80
			/// </summary>
			Alpha80,
			/// <summary>
			/// 100
			/// </summary>
			Alpha100,
		}

		public enum MiniMapScale
		{
			None,
			/// <summary>
			/// NORMAL
			/// </summary>
			Normal,
			Large,
		}

		public enum MiniMapAlpha
		{
			None,
			/// <summary>
			/// 低
			/// </summary>
			Low,
			/// <summary>
			/// 高
			/// </summary>
			High,
		}

		public enum PadScaleType
		{
			/// <summary>
			/// 標準
			/// </summary>
			Normal,
			/// <summary>
			/// 小型
			/// </summary>
			Small,
		}
	}

	/// <summary>
	/// A menu button whose sprite, label and notify mark are filled from an icon kind and panel
	/// setting by SetData.
	/// </summary>
	public class MenuIcon : ButtonControlBase<MenuIcon> {
		
		[SerializeField]
		private AtlasImage _image;

		[SerializeField]
		private UnityEngine.UI.Text _label;

		[SerializeField]
		private UnityEngine.UI.Image _notify;

		private AtlasImage image {
			get {
				return _image;
			}
		}

		private UnityEngine.UI.Text label {
			get {
				return _label;
			}
		}

		private UnityEngine.UI.Image notify {
			get {
				return _notify;
			}
		}

		public MenuIconDatas.IconKind type {
			get;
			private set;
		}

		public int createId {
			get;
			private set;
		}

		/// <summary>
		/// Records the kind, loads the sprite named by the setting, and builds the label from
		/// GetIconName passed through UIUtil.GetModifiedMessage. Also sets the notify mark and
		/// stores createId.
		/// </summary>
		public void SetData( MenuIconDatas.IconKind kind, MenuIconPanel.IconSetting setting, int createId ) {
			type = kind;
			SetImage( setting );
			label.text = UIUtil.GetModifiedMessage( GetIconName( kind ) );
			// The mark shows only for InformMarkType.Normal; every other inform mark type hides
			// it.
			notifyMarkEnable = setting.informMarkType == MenuIconPanel.InformMarkType.Normal;
			this.createId = createId;
		}

		public void SetImage( MenuIconPanel.IconSetting setting ) {
			AtlasResources.inst.SetMainSpriteAtlas( image, setting.textureName );
		}

		/// <summary>
		/// Toggles the Image component's enabled flag, so the mark stops rendering while its
		/// GameObject stays active.
		/// </summary>
		public bool notifyMarkEnable {
			get {
				return notify.enabled;
			}
			set {
				notify.enabled = value;
			}
		}

		/// <summary>
		/// Maps a kind to its string table text; GuildRoomEdit and MyRoomEdit, EmotionShortCutOn
		/// and Off, and QuestAccept and QuestReport each share one entry.
		/// </summary>
		public static string GetIconName( MenuIconDatas.IconKind iconKind ) {
			switch( iconKind ) {
				case  MenuIconDatas.IconKind.Mail:              return	StringTable.GetStringTable( (StringTable.TableData)5813 );
				case  MenuIconDatas.IconKind.GuildRoomEdit:     return	StringTable.GetStringTable( (StringTable.TableData)5823 );
				case  MenuIconDatas.IconKind.MyRoomEdit:       	return	StringTable.GetStringTable( (StringTable.TableData)5823 );
				case  MenuIconDatas.IconKind.LoginBonus:       	return	StringTable.GetStringTable( (StringTable.TableData)5828 );
				case  MenuIconDatas.IconKind.Apply:            	return	StringTable.GetStringTable( (StringTable.TableData)5814 );
				case  MenuIconDatas.IconKind.Achieve:          	return	StringTable.GetStringTable( (StringTable.TableData)5815 );
				case  MenuIconDatas.IconKind.FreeGacha:        	return	StringTable.GetStringTable( (StringTable.TableData)5816 );
				case  MenuIconDatas.IconKind.Sale:             	return	StringTable.GetStringTable( (StringTable.TableData)5817 );
				case  MenuIconDatas.IconKind.WvWReturn:        	return	StringTable.GetStringTable( (StringTable.TableData)5818 );
				case  MenuIconDatas.IconKind.WvWCircumstances: 	return	StringTable.GetStringTable( (StringTable.TableData)5819 );
				case  MenuIconDatas.IconKind.WvWFixedChat:     	return	StringTable.GetStringTable( (StringTable.TableData)5820 );
				case  MenuIconDatas.IconKind.LevelUp:          	return	StringTable.GetStringTable( (StringTable.TableData)5821 );
				case  MenuIconDatas.IconKind.Quest:            	return	StringTable.GetStringTable( (StringTable.TableData)5822 );
				case  MenuIconDatas.IconKind.EmotionShortCutOn:	return	StringTable.GetStringTable( (StringTable.TableData)5824 );
				case  MenuIconDatas.IconKind.EmotionShortCutOff:return	StringTable.GetStringTable( (StringTable.TableData)5824 );
				case  MenuIconDatas.IconKind.HomeReturn:       	return	StringTable.GetStringTable( (StringTable.TableData)5825 );
				case  MenuIconDatas.IconKind.QuestAccept:      	return	StringTable.GetStringTable( (StringTable.TableData)5826 );
				case  MenuIconDatas.IconKind.QuestReport:     	return	StringTable.GetStringTable( (StringTable.TableData)5826 );
				case  MenuIconDatas.IconKind.PortraitChat:     	return	StringTable.GetStringTable( (StringTable.TableData)5827 );
				// These two kinds and any kind not listed get an empty label.
				case  MenuIconDatas.IconKind.TutorialVideo:    	return	string.Empty;
				case  MenuIconDatas.IconKind.Description:       return  string.Empty;
			}
			return  string.Empty;
		}
	}
}
