/*
 * Parses pickup event records from a binary stream into eventList, which the eventLists property
 * also exposes. The byte-array create wraps the bytes in a ByteArrayInputStream and hands it to
 * the stream create, which clears the list, reads a header version and an element count, then
 * reads one PickupEventElement per index. Dates are kept as the strings read from the data.
 */
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// ピックアップイベントデータ
/// </summary>
public class PickupEventData
{
	public List<PickupEventElement> eventList = new List<PickupEventElement>();

	public List<PickupEventElement> eventLists {
		get {
			return eventList;
		}
	}
	
	public bool create(byte[] bytes, int size) {
		ByteArrayInputStream bis = new ByteArrayInputStream(bytes, size);
		if( bis == null ) return false;
		
		bool result = this.create(bis);
		bis = null;
		
		return result;
	}
	
	public bool create(InputStream ist) {
		// Clearing first means a second load replaces the earlier events instead of adding to
		// them.
		Clear ();
		
		var bis = new FileDataInputStream(ist);
		
		short version;
		bis.readHeader(out version);
		
		int i = 0;
		int count = bis.readInt();
		for(i = 0; i < count; ++i) {
			// Positions the reader at record i before its fields are read in the fixed order
			// below.
			bis.seekElementAt(i);
			
			var ele = new PickupEventElement();
			
			ele.eventNo = bis.readInt();
			ele.locale = bis.readUtf8Len1();
			ele.title = bis.readUtf8Len1();
			ele.titleSize = bis.readUtf8Len1();
			ele.startDate = bis.readUtf8Len1();
			ele.endDate = bis.readUtf8Len1();
			ele.description = bis.readUtf8Len2();
			ele.npcNo = bis.readInt();
			ele.detailsWebURL = bis.readUtf8Len1();
			ele.bannerImageURL = bis.readUtf8Len1();
			ele.dispStartDate = bis.readUtf8Len1();
			ele.dispEndDate = bis.readUtf8Len1();
			ele.dispMinLv = bis.readShort();
			ele.dispMaxLv = bis.readShort();
			// ver 3 追加
			if (version >= 3) {
				ele.gachaId = bis.readInt();
			}
			eventList.Add(ele);
		}
		
		return true;
	}
	
	public void Clear () {
		eventList.Clear ();
	}
}

/// <summary>
/// PickupEventデータ
/// </summary>
[DebuggerDisplay( "Id = {eventNo}, Name = {title}" )]
public class PickupEventElement {
	public int eventNo;                // イベント番号
	public string locale;              // 言語
	public string title;               // タイトル
	public string titleSize;           // タイトルのサイズ
	public string startDate;           // 開始期間
	public string endDate;             // 終了期間
	public string dispStartDate;       // ディスプレイ上の開始期間
	public string dispEndDate;         // ディスプレイ上の終了期間
	public string description;         // 概要
	public int    npcNo;               // 設置NPC
	public string detailsWebURL;       // 詳細画面URL
	public string bannerImageURL;      // バナー画像URL
	public short  dispMinLv;           // 表示可能MIN Level
	public short  dispMaxLv;           // 表示可能MAX Level
	public int    gachaId;             // ガチャID
};
