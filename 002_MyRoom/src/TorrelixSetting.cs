/*
 * Holds the settings downloaded at start-up. Values that differ by device sit in three Data
 * blocks, one each for Android, IOS and Standalone, and the rest sit directly on the class.
 * GetDataOnPlatform picks the block for the running platform. The read-only properties below the
 * method forward to that block on every read, so callers can use them without choosing a platform.
 * The static Instance holds the loaded settings, and its bool conversion tells whether it has been
 * set.
 */
using UnityEngine;

/// <summary>
/// 起動時にダウンロードする設定(XML). メンテナンス・緊急のお知らせ、各種 URL、機能の有効無効.
/// 端末ごとに異なる値は Android / IOS / Standalone に分けて持ち、GetDataOnPlatform で実行中の端末の分を返す.
/// </summary>
public partial class TorrelixSetting
{
	/// <summary>端末ごとの設定.</summary>
	public class Data
	{
		public string MentenansUrl;
		public string MarketUrl;
		public string LineUrlScheme;
		public string LinePackageName;
		public string EmergencyUrl;
		public string ApkUrl;
		public string VersionupUrl;
		public string PromotionUrl;
		public string NewClientVersion;
		public string Infomation;
		/// <summary>
		/// The fields of Data are per-device values. Each is read through GetDataOnPlatform, either
		/// directly or through the forwarding properties below.
		/// </summary>
		public bool IgnoreStartupWebApiAll;
		public bool IgnoreFirstOpenBrowser;

		public bool IgnoreACShop;
		/// <summary>AC ショップの各カテゴリのヘルプのページ.</summary>
		public string ACShopHelpUrlPickup;
		public string ACShopHelpUrlShop;
		public string ACShopHelpUrlOther;
		public string ACShopHelpUrlItem;
		public string ACShopHelpUrlEquip;
		public string ACShopHelpUrlBeginner;
		public string ACShopHelpUrlAvatar;
		/// <summary>AC ショップの画像設定ファイルの名前の頭. 空なら既定の名前.</summary>
		public string ACShopImgSettingFileName = string.Empty;
		public bool IgnoreWebApiOnTimeout;
		public bool NotUseHttpsOnWebviewLogin;
		public bool EnableGachaTicket;
		public bool IgnoreGachaAddStatus;
		public bool ForceSelectInternationalServer;
		public bool IgnorePremiumTrade;
		public bool UseDialogPGSAutoLoginOnTitle;
		public bool IgnorePGSAutoLoginOnTitle;
		public bool IsNewVerWvWCircumstancesWindow;
		public bool IgnoreUserAffiliate;
		public bool IgnoreSerialCode;
		public bool IgnoreMonthlyCourse;
		public bool IgnoreInternalResources;
		public bool IgnoreFriendCode;
		public bool IgnoreAppsFlyer;
		public bool ForceGetProccessMapping;
		public bool ACShopIgnoreMyRoomOpenCheck;
		public int NeoAuthLoginOverloadErrorCode;
		/// <summary>空きメモリ(MB)がこれより少なければ画質設定を促す.</summary>
		public long FreeMemorySpaceThreshold;
		public int ACShopGuideDaysInventory;
		public int ACShopItemIdDungeonPoint;
		public int ACShopItemIdBagWeight;
		public int ACShopItemIdBagFrame;
		public int ACShopItemIdQuest;
		public int ACShopItemIdQuest2;
		public int ACShopItemIdPetBoxFrame;
		public int ACShopItemIdDefenseStamina;
		public int ACShopGachaIdAuction;
		public int ACShopGachaIdEquipUpgrade;
		public int ACShopGachaIdEquipEvolution;
		public int ACShopGachaIdEquipElement;
		public int ACShopGachaIdEquipLvUnlimit;
		public LinkIconData[] OtherLinkIconList;
		public ImageUrlData[] GameLogoSceneBackImageList;
	}

	/// <summary>読み込んだ設定. 未読み込みなら null.</summary>
	public static TorrelixSetting Instance { get; set; }

	/// <summary>
	/// Each block starts as a Data of default values (null strings, false, 0), so a platform the
	/// settings left empty still gives a Data and not null.
	/// </summary>
	public Data Android = new Data();
	public Data IOS = new Data();
	public Data Standalone = new Data();

	/// <summary>
	/// These fields are shared by every platform and are read directly, not through
	/// GetDataOnPlatform.
	/// </summary>
	public bool MyCacheSystem;
	public bool isEncryption;
	public bool CRCCheck;
	public bool MentenansExist;
	public string MentenansText;
	public bool EmergencyExist;
	public string EmergencyText;
	public bool NeedForceOptionSetting;
	public bool IgnoreStartupCourseInfoWebApi;
	public bool IgnoreSmartBeat;
	public bool IgnoreNeoAuthLogin;
	public string MarketUrl;
	public string ContactusUrl;
	public string GachaRevisionTextUrl;
	public string GachaImageRevisionTextUrl;
	/// <summary>起動時に消す PlayerPrefs のキー.</summary>
	public string[] PlayerPrefsDelKey;

	/// <summary>実行中の端末の設定.</summary>
	public Data GetDataOnPlatform()
	{
		// Only Android and iPhone builds have their own blocks; any other platform, such as the
		// editor or a desktop build, reads Standalone.
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				return Android;
			case RuntimePlatform.IPhonePlayer:
				return IOS;
			default:
				return Standalone;
		}
	}

	/// <summary>
	/// Each property calls GetDataOnPlatform on every read, so it reflects the block of the running
	/// platform. Each must be read on a loaded instance.
	/// </summary>
	public bool IgnoreACShop { get { return GetDataOnPlatform().IgnoreACShop; } }
	public int ACShopItemIdDungeonPoint { get { return GetDataOnPlatform().ACShopItemIdDungeonPoint; } }
	public LinkIconData[] OtherLinkIconList { get { return GetDataOnPlatform().OtherLinkIconList; } }
	/// <summary>
	/// The OnPlatform suffix marks values taken from the device block. MarketUrl differs from the
	/// others: its OnPlatform form falls back to the shared field when the block's value is null or
	/// empty.
	/// </summary>
	public string MentenansUrlOnPlatform { get { return GetDataOnPlatform().MentenansUrl; } }
	/// <summary>端末の値が無ければ共通の MarketUrl.</summary>
	public string MarketUrlOnPlatform { get { return string.IsNullOrEmpty(GetDataOnPlatform().MarketUrl) ? MarketUrl : GetDataOnPlatform().MarketUrl; } }
	public string LineUrlSchemeOnPlatform { get { return GetDataOnPlatform().LineUrlScheme; } }
	public string LinePackageNameOnPlatform { get { return GetDataOnPlatform().LinePackageName; } }
	public string EmergencyUrlOnPlatform { get { return GetDataOnPlatform().EmergencyUrl; } }
	public string ApkUrlOnPlatform { get { return GetDataOnPlatform().ApkUrl; } }
	public string VersionupUrlOnPlatform { get { return GetDataOnPlatform().VersionupUrl; } }
	public string PromotionUrlOnPlatform { get { return GetDataOnPlatform().PromotionUrl; } }
	public string NewClientVersionOnPlatform { get { return GetDataOnPlatform().NewClientVersion; } }
	public string InfomationOnPlatform { get { return GetDataOnPlatform().Infomation; } }
	public bool IgnoreStartupWebApiAllOnPlatform { get { return GetDataOnPlatform().IgnoreStartupWebApiAll; } }
	public bool IgnoreFirstOpenBrowserOnPlatform { get { return GetDataOnPlatform().IgnoreFirstOpenBrowser; } }

	/// <summary>読み込んであるかどうか.</summary>
	public static implicit operator bool(TorrelixSetting setting)
	{
		// This lets callers write if (TorrelixSetting.Instance), which is false before any
		// settings have been loaded.
		return setting != null;
	}
}
