/*
 * Loads the game's binary data tables at startup and stores the parsed results in GlobalResources.
 * The tables come from a zip archive when one is given, otherwise from an AssetBundle.
 * LoadSystemData is a coroutine that fetches each table through BundleResourceLoadBin and hands
 * the bytes to a Create* parser. It then publishes the result through a GlobalResources setter,
 * reports a growing fraction through its callback and yields a frame between groups. Each parser
 * wraps the bytes in a FileDataInputStream, reads a header and a record count, then reads each
 * record's fields in a fixed order. Separately, LoadSysmotionStart runs LoadSysmotionTask on the
 * AssetBundleManager instance to turn loaded bundle bytes into an AnimationClip for a callback.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.IO;
using static SysmotionElement;

public partial class GlobalResourceLoader
{
    public static string pathDownloadFailure;
    private static LoadAnimationClip sysmotionLoader;
    private static int		m_progress = 0;

	/// <summary>
	/// Returns m_progress unchanged; LoadSystemData reports its progress through its own callback,
	/// not through this field.
	/// </summary>
	public static int getProgress() {
		return m_progress;
	}

	/// <summary>
	/// Gameアセット（streamingAssets(zip)もしくは、バンドルの指定ファイルのバイナリを返す
	/// </summary>
	static byte[] BundleResourceLoadBin( ICSharpCode.SharpZipLib.Zip.ZipFile zip,  AssetBundle bundle,  string path)  {
		ICSharpCode.SharpZipLib.Zip.ZipEntry entry = null;
		// The zip takes precedence: when a zip is given, the bundle is never consulted, even if
		// the zip lacks the entry.
		if( zip != null ) {
			// Only the last path segment is used, and the entry name adds "bin" directly with no
			// dot; for example 'C' + "Chara_Color" gives the entry "CChara_Colorbin".
			string fileName	= System.IO.Path.GetFileName( path );
			entry		= zip.GetEntry(fileName + ("bin"));
			if (entry == null) {
				return null;
			}
			// The buffer is sized from the entry's declared uncompressed size, and ReadFully fills
			// it completely from the inflating stream.
			byte[] bytes	= new byte[entry.Size];
	        Stream stream	= zip.GetInputStream(entry);
	        try {
	            StreamUtils.ReadFully(stream, bytes);
	            return bytes;
	        } finally {
	            if (stream != null) {
	                stream.Dispose();
	            }
	        }	
		 } else {
			 if (bundle != null) {
				 // The bundle lookup uses the file name without the "bin" suffix, and the asset
				 // must be a TextAsset; otherwise the cast yields null before .bytes is read.
				 return (bundle.LoadAsset(System.IO.Path.GetFileName (path)) as TextAsset).bytes;
			 }
		 }
		// Reached only when both sources are null; callers then pass null to a parser, and each
		// parser reads the array's Length.
		return null;
	}
	
	public static IEnumerator LoadSystemData(AssetBundle datBundle, ICSharpCode.SharpZipLib.Zip.ZipFile zip, System.Action<float> dst) {
		
		// Runs before any GlobalResources setter in this coroutine.
		GlobalResources globalRes = GlobalResources.MakeGlobalResources();
		System.DateTime	time0	= System.DateTime.Now;

		string path 			= string.Empty;
		byte[] bytes			= null;
			
		byte[] data 			= null;

		// Every table path is built as one char plus a string, and the result goes through the zip
		// or bundle lookup above unchanged apart from taking the file name.
		path 					= 'M' + "MotionMoveData_Cross.cds";
		data 					= BundleResourceLoadBin(zip, datBundle, path);		
		MotionMoveData mmd 		= MotionMoveData.CreateDataTable(data, "GlobalResourceLoader");
		
		GlobalResources.SetMotionMoveData(mmd);
		// Each dst call passes a fraction between 0 and 1, and the values only grow, from 0.1 here
		// to 1.0 at the end; the yield after it gives one frame before the next group.
		dst(0.100f);
		yield return null;
		
		path 			= 'S' + "ServerMappingInfo";
		bytes			= BundleResourceLoadBin(zip, datBundle, path);
		// The bytes must be present here; a missing table makes the parser fail on the null array
		// before anything is stored.
		ServerMappingInfoList serverMaap = CreateServerMappingList(bytes);
		
		GlobalResources.SetServerMappingInfoList(serverMaap);
		dst(0.150f);
		yield return null;

		path			= 'C' + "Chara_Color";
		bytes			= BundleResourceLoadBin(zip, datBundle, path);
		System.Collections.Generic.List<CharactorColorInfo> color_list 	= CreateColorList(bytes, path);
		
		GlobalResources.SetColorList(color_list);
		dst(0.200f);
		yield return null;

		// The part names of the parts lists resolve through the avatar symbol table.
		LoadAvatarSymbolData(BundleResourceLoadBin(zip, datBundle, 'A' + "AvatarSymbolData"));

		path			= 'C' + "Chara_PartsMale";
		bytes			= BundleResourceLoadBin(zip, datBundle, path);
		// Male and female parts lists are parsed separately but published together, so the setter
		// receives both in one call.
		System.Collections.Generic.List<CharactorPartsInfo> male = CreatePartsList(bytes, path);
		
		path			= 'C' + "Chara_PartsFemale";
		bytes			= BundleResourceLoadBin(zip, datBundle, path);
		System.Collections.Generic.List<CharactorPartsInfo> female = CreatePartsList(bytes, path);
		GlobalResources.SetCharactorPartsList(male, female);	
		dst(0.300f);
		yield return null;

		System.Collections.Generic.List<CharactorPartsInfo> itemMale, itemFemale;

		yield return null;
		path			= 'C' + "Chara_PartsMale_Item";
		bytes			= BundleResourceLoadBin(zip, datBundle, path);
		itemMale 		= CreatePartsList(bytes, path);
		
		path			= 'C' + "Chara_PartsFemale_Item";
		bytes			= BundleResourceLoadBin(zip, datBundle, path);
		itemFemale 		= CreatePartsList(bytes, path);
		GlobalResources.SetCharactorItemList(itemMale, itemFemale);		
		dst(0.400f);
		yield return null;


{
		// Each motion table is parsed and passed to SetMotionPackList on its own, one call per
		// file, in this fixed order.
		path			= 'M' + "MotionData";
		bytes			= BundleResourceLoadBin(zip, datBundle, path);	
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));
	
		
		path			= 'M' + "Naruhaya_Motion";
		bytes			= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));
		
		path				= 'M' + "Naruhaya_Ride";
		bytes				= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));
		
		dst(0.500f);
		yield return null;
		
		path					= 'M' + "Special_Motion";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);	
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));
		
		path					= 'M' + "Naked_Motion";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));
		dst(0.639f);
		yield return null;

		
		path					= 'M' + "Multi_Motion";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));
		
		path					= 'M' + "Multi_Motion_Male";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));

		path					= 'M' + "Multi_Motion_Female";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));
		dst(0.776f);
		yield return null;			
		
		path					= 'M' + "Gag_Motion";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));

		path					= 'M' + "Follow_Motion_Couple";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));

        path					= 'M' + "Follow_Motion_Live";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));
		
		
		path					= 'M' + "MotionPack-00-Vian";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));

		path					= 'M' + "MotionPack-03-Amaterace";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		// From this pack on, the second argument to CreateMotionList is false, unlike the earlier
		// tables and the last pack.
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-04-Soflylilyce";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-05-Doling";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-06-Garland";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-07-Ganeshya";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-08-Fortuna";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-09-Crystalwish";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-10-Ardbeg";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-11-Royalenbleum";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-12-Cygnus";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-13-Chocobo";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-14-Shiva";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-15-Arenvald";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-16-Glascava";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-17-Beatbringer4";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-18-Beatbringer3";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-19-Hopebringer3";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-20-Dreambringer3";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-21-Aloheyalohey";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-22-Silverglitter";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-23-Eatnkiss";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-24-Bokkupalette";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-25-Burstarock";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-26-Brightlens";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-27-Egorappers";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-28-ZuzaSelflabel";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-29-Blackswirl";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-30-MexiKotolys";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-31-AyaMorino";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-32-Skadi";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-33-Undersmoker";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-34-PoiPoiDancer";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-35-RinKawase";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-36-Imomusume";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-37-Planetailrings";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-38-Stellaglare";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-39-Pikopikopi";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-40-Fukukoyama";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-41-Delwind";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, false, path));

		path					= 'M' + "MotionPack-42-Mondfunkelnd";
		bytes					= BundleResourceLoadBin(zip, datBundle, path);
		// The last pack again passes true as the second argument.
		GlobalResources.SetMotionPackList(CreateMotionList(bytes, true, path));


	}
	// Progress jumps to 0.8 after all motion packs, then to 0.95 after the job motion id files.
	dst(0.80f);
	yield return null;

		// Fifteen file names, read in this order; each one gets the 'M' prefix like the other
		// tables.
		string[] MOTIONS_JOBIDS = new string[15]{
				"MotionIds_common",
				"MotionIds_gladiator",
				"MotionIds_pugilist",
				"MotionIds_marauder",
				"MotionIds_lancer",
				"MotionIds_archer",
				"MotionIds_conjurer",
				"MotionIds_thaumaturge",
				"MotionIds_paladin",
				"MotionIds_monk",
				"MotionIds_warrior",
				"MotionIds_dragoon",
				"MotionIds_bard",
				"MotionIds_whitemage",
				"MotionIds_blackmage"
		};

		// Stops at the first missing file: if entry 3 is absent, entries 4 to 14 are never read,
		// even if present.
		for (int i = 0; i < MOTIONS_JOBIDS.Length; i++) {
			path			= 'M' + MOTIONS_JOBIDS[i];
			bytes			= BundleResourceLoadBin(zip, datBundle, path);
			//data有無で処理分岐
			if (bytes != null) {
				// The same entry is read a second time, and that copy is what CreateJobIds parses;
				// each present file adds one id array through SetMotionIds.
				byte[] mtnIds	= BundleResourceLoadBin(zip, datBundle, path);
				GlobalResources.SetMotionIds(CreateJobIds(mtnIds));
			} else {
				break;
			}
		}
		dst(0.95f);
		yield return null;	

		// The tables read at the start are read and parsed again into the same locals, so the
		// values published below come from this second pass.
		path 					= 'M' + "MotionMoveData_Cross.cds";
		data 					= BundleResourceLoadBin(zip, datBundle, path);		
		mmd 					= MotionMoveData.CreateDataTable(data, "GlobalResourceLoader");
		
		path			        = 'S' + "ServerMappingInfo";
		bytes			        = BundleResourceLoadBin(zip, datBundle, path);
		serverMaap	            = CreateServerMappingList(bytes);
		
		path			        = 'C' + "Chara_Color";
		bytes			        = BundleResourceLoadBin(zip, datBundle, path);
		color_list 		        = CreateColorList(bytes, path);

		path			        = 'C' + "Chara_PartsMale";
		bytes			        = BundleResourceLoadBin(zip, datBundle, path);
		male 			        = CreatePartsList(bytes, path);

		path			        = 'C' + "Chara_PartsFemale";
		bytes			        = BundleResourceLoadBin(zip, datBundle, path);
		female 			        = CreatePartsList(bytes, path);

		// One frame between the base parts lists and the item lists, as in the first pass.
		yield return null;
		
		path			        = 'C' + "Chara_PartsMale_Item";
		bytes			        = BundleResourceLoadBin(zip, datBundle, path);
		itemMale 		        = CreatePartsList(bytes, path);
		
		path			        = 'C' + "Chara_PartsFemale_Item";
		bytes			        = BundleResourceLoadBin(zip, datBundle, path);
		itemFemale 		        = CreatePartsList(bytes, path);
		
		path			        = 'C' + "Chara_CreateList";
		bytes			        = BundleResourceLoadBin(zip, datBundle, path);
		// This list is only read in this second pass, and its setter is called for the first time
		// below.
		System.Collections.Generic.List<int> CharaCreateEquipList = CreateCharaCreaeEquipList(bytes);
		
		// 全部読めた時点でGlobalResourcesにいれる
		GlobalResources.SetMotionMoveData(mmd);

		GlobalResources.SetServerMappingInfoList(serverMaap);

		GlobalResources.SetColorList(color_list);

		GlobalResources.SetCharactorPartsList(male, female);		
		GlobalResources.SetCharactorItemList(itemMale, itemFemale);		
        
		GlobalResources.SetCharaCreateEquipList(CharaCreateEquipList);

		// Runs after all GlobalResources setters above, and only then does progress reach 1.0.
		LoadMasterTables(zip, datBundle);
		// A frame with the tables loaded, as after each step above.
		yield return null;
        
	dst(1.000f);
    }





    /// <summary>
    /// Returns the Coroutine so a caller can yield on it until the clip has been delivered.
    /// </summary>
    public static Coroutine LoadSysmotionStart(System.Action<AnimationClip> dst, string file_path) {
        return AssetBundleManager.inst.StartCoroutine(LoadSysmotionTask(dst, file_path));
    }
	public static IEnumerator LoadSysmotionTask(System.Action<AnimationClip> dst, string file_path) {

		string path			= file_path;
        // On a recorded download failure, or when no bytes are loaded for the path, the task ends
        // without calling dst, so callers must not wait on the callback alone.
        if (true == IsDlFailure(path))
        {
            yield break;
        }

		byte[] bytes		= AssetBundleManager.LoadedBundleByteLoad(path);
		if (bytes == null) {
			yield break;
		}
		// One frame passes before the clip is built and another before it is delivered.
		yield return null;
		AnimationClip clip = null;
		LoadAnimationClip loadclip = new LoadAnimationClip();
		try {
			// Any exception from loading is logged as a warning and clip stays null, so dst can
			// receive null.
			loadclip.LoadMuscleClip(bytes);
			clip = loadclip.GetClip();	// 取れなければNULL
		} catch {
			Debug.LogWarning(path + " LoadMuscleClip error");
		} finally {
			// Close runs in finally whether loading succeeded, returned no clip or threw.
			loadclip.Close();
		}
		yield return null;

		dst(clip);
	
	}

	static ServerMappingInfoList CreateServerMappingList(byte[] bin) {
		ServerMappingInfoList list		= new ServerMappingInfoList();
		// bin must be non-null since its Length is read; the header's version value is read but no
		// field below depends on it.
		ByteArrayInputStream bais		= new ByteArrayInputStream(bin, bin.Length);
		FileDataInputStream dis			= new FileDataInputStream(bais);
		short version					= 0;
		dis.readHeader(out version);
		int count						= dis.readInt();
		for (int i = 0; i < count; i++) {
			// Each record is read after seeking to its index, so the reads of one record do not
			// depend on where the previous one stopped.
			dis.seekElementAt(i);
			ServerMappingInfo info		= new ServerMappingInfo();
			info.serverGroupNo			= dis.readInt();
			info.connect_url			= dis.readUtf8Len1();
			info.connection_port		= dis.readInt();
			int titleFlagA				= dis.readInt();
			int titleFlagB				= dis.readInt();
			// Marked as a title server only when both flags are 0; flags 0 and 1, for example,
			// give false.
			info.is_title_server		= titleFlagA == 0 && titleFlagB == 0;
			list.Add(info);
		}
		return list;
	}

	static System.Collections.Generic.List<int> CreateCharaCreaeEquipList(byte[] bytes) {
		System.Collections.Generic.List<int> list	= new System.Collections.Generic.List<int>();
		ByteArrayInputStream bais					= new ByteArrayInputStream(bytes, bytes.Length);
		FileDataInputStream dis						= new FileDataInputStream(bais);
		// Unlike the other parsers, this one does not seek per record: count ints are read one
		// after another right after the count.
		dis.readHeader();
		int count									= dis.readInt();
		for (int i = 0; i < count; i++) {
			int equipId								= dis.readInt();
			list.Add(equipId);
		}
		return list;
	}

	static System.Collections.Generic.List<CharactorColorInfo> CreateColorList(byte[] bytes, string fileName) {
		System.Collections.Generic.List<CharactorColorInfo> list	= new System.Collections.Generic.List<CharactorColorInfo>();
		ByteArrayInputStream bais		= new ByteArrayInputStream(bytes, bytes.Length);
		FileDataInputStream dis			= new FileDataInputStream(bais);
		dis.readHeader();
		int count						= dis.readInt();
		for (int i = 0; i < count; i++) {
			dis.seekElementAt(i);
			CharactorColorInfo info		= new CharactorColorInfo();
			// The id is one byte, and the second string read replaces the first as the name.
			info.id						= dis.readByte();
			info.name					= dis.readUtf8Len1();
			info.name					= dis.readUtf8Len1();
			// Each channel byte becomes a fraction of 255; for example 128 gives about 0.502, and
			// alpha is always fixed at 1.
			info.color.r				= dis.readByte() / 255f;
			info.color.g				= dis.readByte() / 255f;
			info.color.b				= dis.readByte() / 255f;
			info.color.a				= 1f;
			// These two strings are read and discarded.
			dis.readUtf8Len1();
			dis.readUtf8Len1();
			if (StringTable.languageType != LanguageType.Japanese) {
				string localName;
				// For a language other than Japanese, the key is the file name followed by the id
				// in decimal, for example "CChara_Color" + 5 gives "CChara_Color5"; without a
				// match the name read from the table stays.
				if (StringTable.XlsDataDictionary.TryGetValue(fileName + info.id + "", out localName)) {
					info.name			= localName;
				}
			}
			list.Add(info);
		}
		return list;
	}

	static System.Collections.Generic.List<CharactorPartsInfo> CreatePartsList(byte[] bytes, string fileName) {
		System.Collections.Generic.List<CharactorPartsInfo> list	= new System.Collections.Generic.List<CharactorPartsInfo>();
		ByteArrayInputStream bais		= new ByteArrayInputStream(bytes, bytes.Length);
		FileDataInputStream dis			= new FileDataInputStream(bais);
		short version					= 0;
		dis.readHeader(out version);
		int count						= dis.readInt();
		for (int i = 0; i < count; i++) {
			dis.seekElementAt(i);
			CharactorPartsInfo info		= new CharactorPartsInfo();
			// The id is two bytes, read as a short and cast to ushort, only when fileName is empty
			// and the header version is 1 or above; otherwise it is one byte.
			if (fileName == "" && version >= 1) {
				info.id					= (ushort)dis.readShort();
			} else {
				info.id					= dis.readByte();
			}
			info.name					= dis.readUtf8Len1();
			info.name					= dis.readUtf8Len1();
			info.sex					= dis.readByte();
			// The part's resource id is looked up by the name string stored in the record, through
			// AvatarDisplay.PartIdFromName.
			info.resourceId				= AvatarDisplay.PartIdFromName(dis.readUtf8Len1());
			if (StringTable.languageType != LanguageType.Japanese) {
				string localName;
				// Same localisation rule as the colour list: file name plus id as the key, and the
				// table's name is kept when no entry matches.
				if (StringTable.XlsDataDictionary.TryGetValue(fileName + info.id + "", out localName)) {
					info.name			= localName;
				}
			}
			list.Add(info);
		}
		return list;
	}

	/// <summary>
	/// Job motion id files use the same layout as other id tables, so this only delegates to
	/// CreateIdsFromByte.
	/// </summary>
	static int[] CreateJobIds(byte[] bytes) {
		return CreateIdsFromByte(bytes);
	}

	static int[] CreateIdsFromByte(byte[] bytes) {
		ByteArrayInputStream bais		= new ByteArrayInputStream(bytes, bytes.Length);
		FileDataInputStream dis			= new FileDataInputStream(bais);
		dis.readHeader();
		int count						= dis.readInt();
		// The array is sized from the stored count, and each slot holds the single byte read from
		// its record, widened to int.
		int[] ids						= new int[count];
		for (int i = 0; i < count; i++) {
			dis.seekElementAt(i);
			ids[i]						= dis.readByte();
		}
		return ids;
	}
}
