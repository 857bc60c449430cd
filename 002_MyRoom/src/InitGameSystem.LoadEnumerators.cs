public partial class InitGameSystem : UnityEngine.MonoBehaviour
{
	private sealed partial class LoadMultilingualEnumerator : System.Collections.Generic.IEnumerator<object>, System.IDisposable, System.Collections.IEnumerator
	{
		/// <summary>
		/// Download address, built from the resource server data URL plus the language archive
		/// name. It is rebuilt whenever the language type is switched or a retry starts.
		/// </summary>
		internal string url;

		/// <summary>
		/// Holds the downloaded archive bytes and backs zipFile. It is created right before zipFile
		/// and disposed after it.
		/// </summary>
		internal System.IO.MemoryStream memoryStream;

		/// <summary>
		/// Archive handed to GlobalResourceLoader.LoadLanguagePack. It stays open until Dispose
		/// runs from state 4.
		/// </summary>
		internal ICSharpCode.SharpZipLib.Zip.ZipFile zipFile;

		/// <summary>
		/// The InitGameSystem that receives progress updates and shows the error dialog.
		/// </summary>
		internal InitGameSystem owner;

		/// <summary>
		/// Object last yielded to the caller: a download, the dialog, or the language pack load.
		/// The caller resumes MoveNext once it finishes.
		/// </summary>
		internal object current;

		internal bool disposing;

		/// <summary>
		/// 0 starts a download, 1 waits for the first download, 2 waits for the fallback download,
		/// 3 waits for the error dialog and 4 waits for the pack load. -1 means finished or
		/// disposed.
		/// </summary>
		internal int state;

		private MultilingualRequest request;

		[System.Diagnostics.DebuggerHiddenAttribute]
		public LoadMultilingualEnumerator()
		{
		}

		object System.Collections.Generic.IEnumerator<object>.Current
		{
			[System.Diagnostics.DebuggerHiddenAttribute]
			get
			{
				return this.current;
			}
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHiddenAttribute]
			get
			{
				return this.current;
			}
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Dispose()
		{
			// Casting to uint turns -1 into a large value that matches no case, so a second
			// Dispose, or one after completion, does nothing.
			uint previousState = (uint)this.state;
			this.disposing = true;
			this.state = -1;
			switch (previousState)
			{
			// Only state 4 has live memoryStream and zipFile objects, since both are created just
			// before moving to 4. The finally still closes the stream if closing the archive
			// throws.
			case 4u:
				try
				{
					this.DisposeZipFile();
				}
				finally
				{
					this.DisposeMemoryStream();
				}
				break;
			}
		}

		/// <summary>
		/// Downloads this language's archive from the resource server and loads the language pack
		/// from it. A missing archive (404) falls back to the default language's archive; any other
		/// failure shows the official-site dialog and downloads again.
		/// </summary>
		public bool MoveNext()
		{
			// Every await returns true after setting current; only state 4 and unknown states
			// return false.
			switch (this.state)
			{
			case 0:
				// A new request object per attempt drops the error and bytes left by a failed
				// attempt.
				this.request = new MultilingualRequest();
				this.request.owner = this;
				this.url = ConcatText(GetResourceServerDataUrl(ServerInfo.currentServerInfo), GetLanguageZipName());
				// The Cache-Control: no-cache header asks HTTP caches to revalidate with the
				// server instead of serving a stored copy.
				this.current = WWWUtil.LoadWWW(new System.Action<string, byte[]>(this.request.OnLoaded), this.url, new byte[1], new System.Collections.Generic.Dictionary<string, string> { { "Cache-Control", "no-cache" } }, 30f, 6);
				this.state = 1;
				return true;
			case 1:
				// Only a 404 triggers the language switch. Any other error falls through to the
				// check in case 2, which then inspects the first download's result.
				if (HasHttpError404(this.request.wwwError))
				{
					GlobalResourceLoader.SetLanguageType(LanguageType.Turkish);
					// The archive name is read again after SetLanguageType, and the fallback
					// result overwrites the same request fields.
					this.url = ConcatText(GetResourceServerDataUrl(ServerInfo.currentServerInfo), GetLanguageZipName());
					this.current = WWWUtil.LoadWWW(new System.Action<string, byte[]>(this.request.OnFallbackLoaded), this.url, new byte[1], new System.Collections.Generic.Dictionary<string, string> { { "Cache-Control", "no-cache" } }, 30f, 6);
					this.state = 2;
					return true;
				}
				goto case 2;
			case 2:
				// A download counts as failed when an error string is set or no bytes arrived. A
				// second 404 on the fallback also lands here.
				if (this.request.wwwError != null || this.request.wwwBytes == null)
				{
					// The error code passed is 32, since loadMultilingual follows
					// loadTorrelixSetting = 30 and loadXlsDatRevisionInfo = 31.
					this.current = this.owner.ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadMultilingual).ToString(), this.request.wwwError, true);
					this.state = 3;
					return true;
				}
				this.memoryStream = CreateMemoryStream(this.request.wwwBytes);
				this.zipFile = CreateZipFile(this.memoryStream);
				this.current = GlobalResourceLoader.LoadLanguagePack(this.zipFile, null, this.owner, new System.Action<float>(this.request.OnProgress));
				this.state = 4;
				return true;
			case 3:
				// After the dialog closes, the whole download starts over from state 0 with a
				// fresh request and URL.
				goto case 0;
			case 4:
				// Dispose releases the archive and stream and sets state to -1, so later calls
				// return false.
				this.Dispose();
				return false;
			}
			return false;
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Reset()
		{
			// The enumerator cannot be rewound; a new instance is needed to run the load again.
			throw CreateNotSupportedException();
		}

		private void DisposeZipFile()
		{
			if (this.zipFile != null)
			{
				DisposeObject(this.zipFile);
			}
		}

		private void DisposeMemoryStream()
		{
			if (this.memoryStream != null)
			{
				DisposeObject(this.memoryStream);
			}
		}

		internal static string GetLanguageZipName()
		{
			return StringTable.GetLanguageZipName();
		}

		internal static string GetResourceServerDataUrl(ServerInfo serverInfo)
		{
			return serverInfo.ResourceServerDataUrl;
		}

		internal static string ConcatText(string first, string second)
		{
			return first + second;
		}

		internal static bool HasHttpError404(string error)
		{
			return CommonUtilBase.WwwHasHttpError404(error);
		}

		internal static System.IO.MemoryStream CreateMemoryStream(byte[] bytes)
		{
			return new System.IO.MemoryStream(bytes);
		}

		internal static ICSharpCode.SharpZipLib.Zip.ZipFile CreateZipFile(System.IO.Stream stream)
		{
			return new ICSharpCode.SharpZipLib.Zip.ZipFile(stream);
		}

		internal static System.NotSupportedException CreateNotSupportedException()
		{
			return new System.NotSupportedException();
		}

		internal static void DisposeObject(System.IDisposable disposable)
		{
			disposable.Dispose();
		}

		private sealed class MultilingualRequest
		{
			/// <summary>
			/// Both download callbacks overwrite this pair, so case 2 always sees the most recent
			/// download's result.
			/// </summary>
			internal string wwwError;
			internal byte[] wwwBytes;
			internal LoadMultilingualEnumerator owner;

			public MultilingualRequest()
			{
			}

			internal void OnLoaded(string error, byte[] bytes)
			{
				this.wwwError = error;
				this.wwwBytes = bytes;
			}

			internal void OnFallbackLoaded(string error, byte[] bytes)
			{
				this.wwwError = error;
				this.wwwBytes = bytes;
			}

			internal void OnProgress(float prog)
			{
				// Scales the 0–1 progress into this task's share of the overall counter. For
				// example, prog 0.5 with multilingual_task_num 4 gives 2 before updateProgress
				// redraws.
				this.owner.owner.multilingual_task_count = prog * this.owner.owner.multilingual_task_num;
				this.owner.owner.updateProgress();
			}
		}
	}

	private sealed partial class LoadDatZipEnumerator : System.Collections.Generic.IEnumerator<object>, System.IDisposable, System.Collections.IEnumerator
	{
		internal int index;

		internal System.IO.MemoryStream memoryStream;

		internal ICSharpCode.SharpZipLib.Zip.ZipFile zipFile;

		internal InitGameSystem owner;

		internal object current;

		internal bool disposing;

		/// <summary>
		/// 0 starts a download, 1 waits for the download, 2 waits for the error dialog and 3 waits
		/// for LoadSystemData. -1 means finished or disposed.
		/// </summary>
		internal int state;

		private DatZipRequest request;

		[System.Diagnostics.DebuggerHiddenAttribute]
		public LoadDatZipEnumerator()
		{
		}

		object System.Collections.Generic.IEnumerator<object>.Current
		{
			[System.Diagnostics.DebuggerHiddenAttribute]
			get
			{
				return this.current;
			}
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHiddenAttribute]
			get
			{
				return this.current;
			}
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Dispose()
		{
			uint previousState = (uint)this.state;
			this.disposing = true;
			this.state = -1;
			switch (previousState)
			{
			// State 3 is the only state in which the stream and archive exist. The finally closes
			// the stream even if closing the archive throws.
			case 3u:
				try
				{
					this.DisposeZipFile();
				}
				finally
				{
					this.DisposeMemoryStream();
				}
				break;
			}
		}

		/// <summary>
		/// Downloads the system data archive from the resource server and fills GlobalResources
		/// from it; a failed download shows the official-site dialog and downloads again.
		/// </summary>
		public bool MoveNext()
		{
			switch (this.state)
			{
			case 0:
				this.request = new DatZipRequest();
				this.request.owner = this;
				// The archive name is fixed, unlike the language archive. The same no-cache header
				// and request settings are used as in the language download.
				this.current = WWWUtil.LoadWWW(new System.Action<string, byte[]>(this.request.OnLoaded), ConcatText(GetResourceServerDataUrl(ServerInfo.currentServerInfo), "SystemDat.zip"), new byte[1], new System.Collections.Generic.Dictionary<string, string> { { "Cache-Control", "no-cache" } }, 30f, 6);
				this.state = 1;
				return true;
			case 1:
				if (this.request.wwwError != null || this.request.wwwBytes == null)
				{
					// The error code passed is 33, because loadDatZip follows loadMultilingual =
					// 32.
					this.current = this.owner.ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadDatZip).ToString(), this.request.wwwError, true);
					this.state = 2;
					return true;
				}
				this.memoryStream = CreateMemoryStream(this.request.wwwBytes);
				this.zipFile = CreateZipFile(this.memoryStream);
				this.current = GlobalResourceLoader.LoadSystemData(null, this.zipFile, new System.Action<float>(this.request.OnProgress));
				this.state = 3;
				return true;
			case 2:
				// A retry builds a new request, discarding the failed download's error and bytes.
				goto case 0;
			case 3:
				// Frees the archive and stream now that LoadSystemData has finished, and moves to
				// -1 so further calls return false.
				this.Dispose();
				return false;
			}
			return false;
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Reset()
		{
			throw CreateNotSupportedException();
		}

		private void DisposeZipFile()
		{
			if (this.zipFile != null)
			{
				DisposeObject(this.zipFile);
			}
		}

		private void DisposeMemoryStream()
		{
			if (this.memoryStream != null)
			{
				DisposeObject(this.memoryStream);
			}
		}

		internal static string GetResourceServerDataUrl(ServerInfo serverInfo)
		{
			return serverInfo.ResourceServerDataUrl;
		}

		internal static string ConcatText(string first, string second)
		{
			return first + second;
		}

		internal static System.IO.MemoryStream CreateMemoryStream(byte[] bytes)
		{
			return new System.IO.MemoryStream(bytes);
		}

		internal static ICSharpCode.SharpZipLib.Zip.ZipFile CreateZipFile(System.IO.Stream stream)
		{
			return new ICSharpCode.SharpZipLib.Zip.ZipFile(stream);
		}

		internal static System.NotSupportedException CreateNotSupportedException()
		{
			return new System.NotSupportedException();
		}

		internal static void DisposeObject(System.IDisposable disposable)
		{
			disposable.Dispose();
		}

		private sealed class DatZipRequest
		{
			internal string wwwError;
			internal byte[] wwwBytes;
			internal LoadDatZipEnumerator owner;

			public DatZipRequest()
			{
			}

			internal void OnLoaded(string error, byte[] bytes)
			{
				this.wwwError = error;
				this.wwwBytes = bytes;
			}

			internal void OnProgress(float prog)
			{
				// For example, prog 0.25 with sys_dat_task_num 8 sets sys_dat_task_count to 2
				// before updateProgress.
				this.owner.owner.sys_dat_task_count = prog * this.owner.owner.sys_dat_task_num;
				this.owner.owner.updateProgress();
			}
		}
	}

	/// <summary>
	/// Members without an explicit value count up from the one before. gameMaintenance is 23
	/// through androidTvUserReg 26, and loadXlsDatRevisionInfo 31 through loadTitleAnim 37.
	/// </summary>
	public enum InitErrorCode
	{
		registerUUID = 20,
		reviewInformation = 21,
		registerReviewUser = 22,
		gameMaintenance,
		openBrowser,
		displayTitle,
		androidTvUserReg,
		loadTorrelixSetting = 30,
		loadXlsDatRevisionInfo,
		loadMultilingual,
		loadDatZip,
		loadSysmotionStandby,
		loadSystemEffect,
		loadSpriteAtlas,
		loadTitleAnim,
		initAssetBundleManager = 40,
		loadRevisionInfo,
		loadCommonAssetBundle,
		loadRevisionInfoFromZip,
		readRevisionInfoFromText,
		loadSysmotion = 50,
		torrelixSettingDefErr = 60
	}
}

public class ItemUtil
{
	/// <summary>
	/// OK allows the item to be used. The other values name which stat is already full.
	/// </summary>
	private enum UseRecoveryItemState
	{
		OK,
		HPMAX,
		SPMAX,
		HP_SPMAX
	}

	public ItemUtil()
	{
	}

	public static byte GetWeaponCategory(int itemNo)
	{
		// Starts from the first category in the table, so an unknown item number yields that
		// category rather than 0.
		byte result = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.elements[0].weaponCategoryNo;
		ItemElement itemElement = FindItem(GlobalResources.GLOBAL_RESOURCES.itemData, itemNo);
		if (itemElement != null)
		{
			result = (byte)itemElement.itemsubKind;
		}
		return result;
	}

	public static byte GetLeftWeaponCategory(int itemNo)
	{
		// Unlike GetWeaponCategory, an unknown item gives 0 here.
		ItemElement itemElement = FindItem(GlobalResources.GLOBAL_RESOURCES.itemData, itemNo);
		if (itemElement == null)
		{
			return 0;
		}
		return (byte)itemElement.itemsubKind;
	}

	public static bool IsTwoHandWeapon(byte weaponCate)
	{
		// Only these nine category numbers count as two-handed; any other value, including 0, is
		// treated as one-handed.
		switch (weaponCate)
		{
		case 3:
		case 7:
		case 8:
		case 10:
		case 11:
		case 12:
		case 13:
		case 16:
		case 17:
			return true;
		}
		return false;
	}

	public static byte GetDualType(int _equipWeaponR, int _equipWeaponL)
	{
		// Stays 0 unless both items exist, are weapons, and allow dual equipping.
		byte result = 0;
		ItemElement itemR = FindItem(GlobalResources.GLOBAL_RESOURCES.itemData, _equipWeaponR);
		ItemElement itemL = FindItem(GlobalResources.GLOBAL_RESOURCES.itemData, _equipWeaponL);
		// The dual type codes differ from the category numbers; for example, two axes (category 5)
		// give 3.
		if (itemR != null && IsWeaponCategory(itemR) && itemR.dualEquip && itemL != null && IsWeaponCategory(itemL) && itemL.dualEquip)
		{
			if (IsShortSword(itemR) && IsShortSword(itemL))
			{
				result = 1;
			}
			else if (IsSword(itemR) && IsSword(itemL))
			{
				result = 2;
			}
			else if (IsAxe(itemR) && IsAxe(itemL))
			{
				result = 3;
			}
			else if (IsBlunt(itemR) && IsBlunt(itemL))
			{
				result = 4;
			}
			else if (IsGun(itemR) && IsGun(itemL))
			{
				result = 5;
			}
			else if (IsKnuckle(itemR) && IsKnuckle(itemL))
			{
				result = 7;
			}
			else if (IsMagicTool(itemR) && IsMagicTool(itemL))
			{
				result = 8;
			}
			else if (IsSpear(itemR) && IsSpear(itemL))
			{
				result = 9;
			}
			else if (IsOneHandCane(itemR) && IsOneHandCane(itemL))
			{
				result = 10;
			}
			else
			{
				// Two dual-capable weapons of different categories, or of a matching category not
				// listed above, give 6. For example, sub kinds 1 and 5 land here.
				result = 6;
			}
		}
		return result;
	}

	public static bool UseCheckRecoveryItem(ItemElement itemEle, bool isHPMax, bool isSPMax)
	{
		// The flags are copied into locals, so the caller's values never change.
		return ItemUtil.UseCheckRecoveryItem(itemEle, ref isHPMax, ref isSPMax) == ItemUtil.UseRecoveryItemState.OK;
	}

	public static bool UseCheckRecoveryItemWithPopUp(ItemElement itemEle, bool isHPMax, bool isSPMax)
	{
		ItemUtil.UseRecoveryItemState useRecoveryItemState = ItemUtil.UseCheckRecoveryItem(itemEle, ref isHPMax, ref isSPMax);
		if (useRecoveryItemState == ItemUtil.UseRecoveryItemState.OK)
		{
			return true;
		}
		// The SYSTEM_COMMON text is used as a format whose {0} receives the name of the full stat.
		string text = string.Empty;
		string format = GetString(StringTable.TableData.SYSTEM_COMMON);
		if (useRecoveryItemState == ItemUtil.UseRecoveryItemState.HPMAX)
		{
			text = FormatText(format, GetString(StringTable.TableData.STATUS_HP));
		}
		else if (useRecoveryItemState == ItemUtil.UseRecoveryItemState.SPMAX)
		{
			text = FormatText(format, GetString(StringTable.TableData.STATUS_SP));
		}
		else if (useRecoveryItemState == ItemUtil.UseRecoveryItemState.HP_SPMAX)
		{
			// Both stat names are joined with a separator string between them before formatting.
			string statusName = ConcatText(GetString(StringTable.TableData.STATUS_HP), Module.gxo<string>(4063604394u), GetString(StringTable.TableData.STATUS_SP));
			text = FormatText(format, statusName);
		}
		UGUI.InformTextWindow.ShowText(text, true);
		// Returns false after the message is shown, so the caller must not consume the item.
		return false;
	}

	private static ItemUtil.UseRecoveryItemState UseCheckRecoveryItem(ItemElement itemEle, ref bool isHPMax, ref bool isSPMax)
	{
		// A missing item, or one that is not a usable recovery item, never blocks use.
		if (itemEle == null)
		{
			return ItemUtil.UseRecoveryItemState.OK;
		}
		if (!IsUseItem(itemEle) || !IsRecoveryItem(itemEle))
		{
			return ItemUtil.UseRecoveryItemState.OK;
		}
		bool recoversHP = itemEle.adjustHP > 0;
		bool recoversSP = itemEle.adjustSP > 0;
		// A stat only blocks use when the item restores it and it is already full.
		bool canRecoverHP = !(recoversHP && isHPMax);
		bool canRecoverSP = !(recoversSP && isSPMax);
		// Example: an item restoring both, with HP and SP both full, gives HP_SPMAX.
		if (recoversHP && recoversSP && !canRecoverHP && !canRecoverSP)
		{
			return ItemUtil.UseRecoveryItemState.HP_SPMAX;
		}
		// Example: an item restoring HP only, with HP full, gives HPMAX. If it also restores SP
		// while SP has room, use is allowed (OK).
		if (!canRecoverHP)
		{
			if (!recoversSP || isSPMax)
			{
				return ItemUtil.UseRecoveryItemState.HPMAX;
			}
			return ItemUtil.UseRecoveryItemState.OK;
		}
		// Reached only when HP is not blocked. An SP-only item with SP full gives SPMAX.
		if (!canRecoverSP)
		{
			if (!recoversHP || isHPMax)
			{
				return ItemUtil.UseRecoveryItemState.SPMAX;
			}
			return ItemUtil.UseRecoveryItemState.OK;
		}
		return ItemUtil.UseRecoveryItemState.OK;
	}

	internal static ItemElement FindItem(ItemData a, int b)
	{
		// Callers treat a null result as "no such item number".
		return a.find(b);
	}

	internal static bool IsWeaponCategory(ItemElementBase a)
	{
		return a.isWeapon;
	}

	// The weapon checks below read the item's sub kind, which is its weapon category number.
	internal static bool IsShortSword(ItemElementBase a)
	{
		return a.itemsubKind == 1;
	}

	internal static bool IsSword(ItemElementBase a)
	{
		return a.itemsubKind == 2;
	}

	internal static bool IsAxe(ItemElementBase a)
	{
		return a.itemsubKind == 5;
	}

	internal static bool IsBlunt(ItemElementBase a)
	{
		return a.itemsubKind == 4;
	}

	internal static bool IsGun(ItemElementBase a)
	{
		return a.itemsubKind == 6;
	}

	internal static bool IsKnuckle(ItemElementBase a)
	{
		return a.itemsubKind == 18;
	}

	internal static bool IsMagicTool(ItemElementBase a)
	{
		return a.itemsubKind == 17;
	}

	internal static bool IsSpear(ItemElementBase a)
	{
		return a.itemsubKind == 14;
	}

	internal static bool IsOneHandCane(ItemElementBase a)
	{
		return a.itemsubKind == 19;
	}

	internal static string GetString(StringTable.TableData a)
	{
		return StringTable.GetStringTable(a);
	}

	internal static string FormatText(string a, object b)
	{
		return string.Format(a, b);
	}

	internal static string ConcatText(string a, string b, string c)
	{
		return a + b + c;
	}

	internal static bool IsUseItem(ItemElementBase a)
	{
		return a.isUseItem;
	}

	/// <summary>A recovery item restores HP or SP.</summary>
	internal static bool IsRecoveryItem(ItemElementBase a)
	{
		// A base element that is not an ItemElement has no HP or SP values, so it is never a
		// recovery item.
		ItemElement item = a as ItemElement;
		return item != null && (item.adjustHP > 0 || item.adjustSP > 0);
	}
}

/// <summary>
/// Links an item number to the base item number of its evolution group.
/// </summary>
public struct ItemEvolutionGroupDef
{
	public int item_no;

	public int base_item_no;

	public ItemEvolutionGroupDef(int item_no, int base_item_no)
	{
		this.item_no = item_no;
		this.base_item_no = base_item_no;
	}
}
