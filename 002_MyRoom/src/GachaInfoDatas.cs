/*
 * Stores gacha detail records split into eleven category lists plus a single free entry, and
 * answers lookups, filtered views, in-place replacements and removals over them. SetData refills
 * every list and then calls UpdateByPurchaseEndDate, which drops entries whose purchase end date
 * is at or before the shop start time read from AcShopManager. GetInfo, GetInfoByIconID,
 * ReplaceInfo and RemoveInfo scan the lists in the same fixed order and act only on the first
 * match, so an ID present in two lists resolves to the earlier one. Campaign, ticket and furniture
 * views hide furniture-category entries until is_opened_myroom is true.
 */
using System.Collections.Generic;
using System.Linq;

//ガチャ情報
public class GachaInfoDatas
{
	public string SaveDataVersion;
	/// <summary>
	/// Set only by SetData, from its rev argument.
	/// </summary>
	public string Revision;

	/// <summary>
	/// Each list is created once and then cleared and refilled in place, so any code holding a
	/// reference to one of these lists sees the new contents after SetData.
	/// </summary>
	public List<GachaDetailInfo> AvatarDetails = new List<GachaDetailInfo>();
	public List<GachaDetailInfo> EquipDetails = new List<GachaDetailInfo>();
	public List<GachaDetailInfo> ItemDetails = new List<GachaDetailInfo>();
	public List<GachaDetailInfo> PetDetails = new List<GachaDetailInfo>();
	public List<GachaDetailInfo> CampaignDetails = new List<GachaDetailInfo>();
	public List<GachaDetailInfo> TicketDetails = new List<GachaDetailInfo>();
	public List<GachaDetailInfo> BeginnerDetails = new List<GachaDetailInfo>();
	public List<GachaDetailInfo> EventDetails = new List<GachaDetailInfo>();
	public List<GachaDetailInfo> VoiceDetails = new List<GachaDetailInfo>();
	public List<GachaDetailInfo> EmotionDetails = new List<GachaDetailInfo>();
	public List<GachaDetailInfo> FurnitureDetails = new List<GachaDetailInfo>();
	/// <summary>
	/// May be null; both lookup methods check for null before reading it, and it is not pruned by
	/// purchase end date.
	/// </summary>
	public GachaDetailInfo FreeDetailInfo;
	
	/// <summary>
	/// While false, GetCampaignDetails, GetTicketDetails and GetFurnitureDetails leave out entries
	/// whose IsFurnitureCategory returns true.
	/// </summary>
	public bool is_opened_myroom;
	
	//--------------------------------------------------------------
	public void SetData(string rev, GachaDetailInfo[] ava, GachaDetailInfo[] equ, GachaDetailInfo[] item, GachaDetailInfo[] pet, GachaDetailInfo[] cam, GachaDetailInfo[] ticket, GachaDetailInfo[] beg, GachaDetailInfo[] evt, GachaDetailInfo[] voice, GachaDetailInfo[] emotion, GachaDetailInfo[] furniture, GachaDetailInfo free, bool is_opened_myroom)
	{
		// Lists are refilled in parameter order; List.AddRange throws on a null array, so a null
		// argument stops the call with earlier lists already replaced and later ones, the free
		// entry and the flag unchanged.
		Revision = rev;

		//アバター
		AvatarDetails.Clear();
		AvatarDetails.AddRange(ava);

		//装備
		EquipDetails.Clear();
		EquipDetails.AddRange(equ);

		//アイテム
		ItemDetails.Clear();
		ItemDetails.AddRange(item);

		//ペット
		PetDetails.Clear();
		PetDetails.AddRange(pet);

		//キャンペーン
		CampaignDetails.Clear();
		CampaignDetails.AddRange(cam);

		//チケット
		TicketDetails.Clear();
		TicketDetails.AddRange(ticket);

		//ビギナー
		BeginnerDetails.Clear();
		BeginnerDetails.AddRange(beg);

		//イベント
		EventDetails.Clear();
		EventDetails.AddRange(evt);

		//ボイス
		VoiceDetails.Clear();
		VoiceDetails.AddRange(voice);

		//エモーション
		EmotionDetails.Clear();
		EmotionDetails.AddRange(emotion);

		//設置家具限定プレゼント
		FurnitureDetails.Clear();
		FurnitureDetails.AddRange(furniture);

		//無料情報
		FreeDetailInfo = free;

		this.is_opened_myroom = is_opened_myroom;

		// Runs after all lists are refilled so expired entries never remain visible after a data
		// load; the free entry is set directly and is outside this pruning.
		UpdateByPurchaseEndDate();
	}

	//--------------------------------------------------------------
	public GachaDetailInfo[] GetCampaignDetails()
	{
		// Both branches return a new array, so callers may change the result without affecting
		// CampaignDetails.
		if( !is_opened_myroom ) {
			return CampaignDetails.FindAll(
				(GachaDetailInfo detail)=>{		// 設置家具、チケット類を非表示
					// With the flag false, a list of three entries of which one is furniture
					// category yields a two-element array; with the flag true all three are
					// returned.
					return !detail.IsFurnitureCategory();
				}
			).ToArray();
		}

		return CampaignDetails.ToArray();
	}
	public GachaDetailInfo[] GetTicketDetails()
	{
		// Same filtering rule as GetCampaignDetails, applied to TicketDetails.
		if( !is_opened_myroom ) {
			return TicketDetails.FindAll(
				(GachaDetailInfo detail)=>{		// 設置家具、チケット類を非表示
					return !detail.IsFurnitureCategory();
				}
			).ToArray();
		}

		return TicketDetails.ToArray();
	}
	public GachaDetailInfo[] GetFurnitureDetails()
	{
		// Same filtering rule, applied to FurnitureDetails; while the flag is false any
		// furniture-category entry in this list is hidden.
		if( !is_opened_myroom ) {
			return FurnitureDetails.FindAll(
				(GachaDetailInfo detail)=>{		// 設置家具、チケット類を非表示
					return !detail.IsFurnitureCategory();
				}
			).ToArray();
		}

		return FurnitureDetails.ToArray();
	}

	//--------------------------------------------------------------
	//検索(指定したIDが見つからなかった場合はnullを返す)
	public GachaDetailInfo GetInfo(int id)
	{
		//アバター情報
		foreach(GachaDetailInfo a in AvatarDetails)
		{
			// Lists are checked in the order avatar, equip, item, pet, campaign, ticket, beginner,
			// event, voice, emotion, furniture, then the free entry; if ID 5 is in both
			// AvatarDetails and CampaignDetails, the avatar entry is returned.
			if(a.gacha_id == id)
			{
				return a;
			}
		}
		
		//装備情報
		foreach(GachaDetailInfo a in EquipDetails)
		{
			if(a.gacha_id == id)
			{
				return a;
			}
		}

		//アイテム情報
		foreach(GachaDetailInfo a in ItemDetails)
		{
			if(a.gacha_id == id)
			{
				return a;
			}
		}

		//ペット情報
		foreach(GachaDetailInfo a in PetDetails)
		{
			if(a.gacha_id == id)
			{
				return a;
			}
		}

		//キャンペーン情報
		foreach(GachaDetailInfo a in CampaignDetails)
		{
			if(a.gacha_id == id)
			{
				return a;
			}
		}

		//チケット情報
		foreach(GachaDetailInfo a in TicketDetails)
		{
			if(a.gacha_id == id)
			{
				return a;
			}
		}

		//ビギナー情報
		foreach(GachaDetailInfo a in BeginnerDetails)
		{
			if(a.gacha_id == id)
			{
				return a;
			}
		}

		//イベント情報
		foreach(GachaDetailInfo a in EventDetails)
		{
			if(a.gacha_id == id)
			{
				return a;
			}
		}

		//ボイス情報
		foreach(GachaDetailInfo a in VoiceDetails)
		{
			if(a.gacha_id == id)
			{
				return a;
			}
		}

		//エモーション情報
		foreach(GachaDetailInfo a in EmotionDetails)
		{
			if(a.gacha_id == id)
			{
				return a;
			}
		}
		
		//設置家具限定プレゼント情報
		foreach(GachaDetailInfo a in FurnitureDetails)
		{
			if(a.gacha_id == id)
			{
				return a;
			}
		}

		//無料情報
		if(FreeDetailInfo != null && FreeDetailInfo.gacha_id == id) return FreeDetailInfo;

		// Reached when no list and not the free entry carries the ID.
		return null;
	}
	//--------------------------------------------------------------
	//検索(ホーム画面のアイコンに指定されている情報を返す)
	public GachaDetailInfo GetInfoByIconID(int icon_id)
	{
		//アバター情報
		foreach(GachaDetailInfo a in AvatarDetails)
		{
			// Matches on gacha_icon_id2 rather than gacha_id, in the same list order as GetInfo
			// except that TicketDetails is not scanned, so an icon ID carried only by a ticket
			// entry yields null.
			if(a.gacha_icon_id2 == icon_id)
			{
				return a;
			}
		}
		
		//装備情報
		foreach(GachaDetailInfo a in EquipDetails)
		{
			if(a.gacha_icon_id2 == icon_id)
			{
				return a;
			}
		}

		//アイテム情報
		foreach(GachaDetailInfo a in ItemDetails)
		{
			if(a.gacha_icon_id2 == icon_id)
			{
				return a;
			}
		}

		//ペット情報
		foreach(GachaDetailInfo a in PetDetails)
		{
			if(a.gacha_icon_id2 == icon_id)
			{
				return a;
			}
		}

		//キャンペーン情報
		foreach(GachaDetailInfo a in CampaignDetails)
		{
			if(a.gacha_icon_id2 == icon_id)
			{
				return a;
			}
		}

		//ビギナー情報
		foreach(GachaDetailInfo a in BeginnerDetails)
		{
			if(a.gacha_icon_id2 == icon_id)
			{
				return a;
			}
		}

		//イベント情報
		foreach(GachaDetailInfo a in EventDetails)
		{
			if(a.gacha_icon_id2 == icon_id)
			{
				return a;
			}
		}

		//ボイス情報
		foreach(GachaDetailInfo a in VoiceDetails)
		{
			if(a.gacha_icon_id2 == icon_id)
			{
				return a;
			}
		}

		//エモーション情報
		foreach(GachaDetailInfo a in EmotionDetails)
		{
			if(a.gacha_icon_id2 == icon_id)
			{
				return a;
			}
		}
		
		//設置家具限定プレゼント情報
		foreach(GachaDetailInfo a in FurnitureDetails)
		{
			if(a.gacha_icon_id2 == icon_id)
			{
				return a;
			}
		}

		//無料情報
		if(FreeDetailInfo != null && FreeDetailInfo.gacha_icon_id2 == icon_id) return FreeDetailInfo;

		// Reached when no scanned list and not the free entry carries the icon ID.
		return null;
	}

	//--------------------------------------------------------------
	//置き換え
	public void ReplaceInfo(GachaDetailInfo detail)
	{
		// A null argument leaves every list unchanged.
		if(detail == null)
		{
			return;
		}

		// Once set, every later list is skipped, so only the first matching entry in the first
		// list that holds the ID is replaced; a second entry with the same ID in that list stays
		// as it was.
		bool replaced = false;
		
		//アバター情報
		for(int i = 0; i < AvatarDetails.Count; ++i)
		{
			if(AvatarDetails[i].gacha_id == detail.gacha_id)
			{
				// Index assignment keeps the entry at its position, so list order is preserved.
				AvatarDetails[i] = detail;
				replaced = true;
				break;
			}
		}
		
		// Each following block runs only when no earlier list matched, keeping the same search
		// order as GetInfo.
		if(!replaced)
		{
			//装備情報
			for(int i = 0; i < EquipDetails.Count; ++i)
			{
				if(EquipDetails[i].gacha_id == detail.gacha_id)
				{
					EquipDetails[i] = detail;
					replaced = true;
					break;
				}
			}
		}

		if(!replaced)
		{
			//アイテム情報
			for(int i = 0; i < ItemDetails.Count; ++i)
			{
				if(ItemDetails[i].gacha_id == detail.gacha_id)
				{
					ItemDetails[i] = detail;
					replaced = true;
					break;
				}
			}
		}

		if(!replaced)
		{
			//ペット情報
			for(int i = 0; i < PetDetails.Count; ++i)
			{
				if(PetDetails[i].gacha_id == detail.gacha_id)
				{
					PetDetails[i] = detail;
					replaced = true;
					break;
				}
			}
		}

		if(!replaced)
		{
			//キャンペーン情報
			for(int i = 0; i < CampaignDetails.Count; ++i)
			{
				if(CampaignDetails[i].gacha_id == detail.gacha_id)
				{
					CampaignDetails[i] = detail;
					replaced = true;
					break;
				}
			}
		}

		if(!replaced)
		{
			//チケット情報
			for(int i = 0; i < TicketDetails.Count; ++i)
			{
				if(TicketDetails[i].gacha_id == detail.gacha_id)
				{
					TicketDetails[i] = detail;
					replaced = true;
					break;
				}
			}
		}

		if(!replaced)
		{
			//ビギナー情報
			for(int i = 0; i < BeginnerDetails.Count; ++i)
			{
				if(BeginnerDetails[i].gacha_id == detail.gacha_id)
				{
					BeginnerDetails[i] = detail;
					replaced = true;
					break;
				}
			}
		}

		if(!replaced)
		{
			//イベント情報
			for(int i = 0; i < EventDetails.Count; ++i)
			{
				if(EventDetails[i].gacha_id == detail.gacha_id)
				{
					EventDetails[i] = detail;
					replaced = true;
					break;
				}
			}
		}

		if(!replaced)
		{
			//ボイス情報
			for(int i = 0; i < VoiceDetails.Count; ++i)
			{
				if(VoiceDetails[i].gacha_id == detail.gacha_id)
				{
					VoiceDetails[i] = detail;
					replaced = true;
					break;
				}
			}
		}

		if(!replaced)
		{
			//エモーション情報
			for(int i = 0; i < EmotionDetails.Count; ++i)
			{
				if(EmotionDetails[i].gacha_id == detail.gacha_id)
				{
					EmotionDetails[i] = detail;
					replaced = true;
					break;
				}
			}
		}

		if(!replaced)
		{
			//設置家具限定プレゼント情報
			for(int i = 0; i < FurnitureDetails.Count; ++i)
			{
				if(FurnitureDetails[i].gacha_id == detail.gacha_id)
				{
					// If no list holds the ID, nothing is added and the call has no effect;
					// FreeDetailInfo is never replaced here, and the new entry is not checked
					// against the purchase end date.
					FurnitureDetails[i] = detail;
					replaced = true;
					break;
				}
			}
		}
	}

	//--------------------------------------------------------------
	//削除
	public void RemoveInfo(int gacha_id)
	{
		// Works like the flag in ReplaceInfo: at most one entry across all lists is removed per
		// call, the first one in the lookup order.
		bool removed = false;

		//アバター情報
		for(int i = 0; i < AvatarDetails.Count; ++i)
		{
			if(AvatarDetails[i].gacha_id == gacha_id)
			{
				// The break right after RemoveAt ends the loop, so the shifted indices after the
				// removed entry are never read.
				AvatarDetails.RemoveAt(i);
				removed = true;
				break;
			}
		}

		if(!removed)
		{
			//装備情報
			for(int i = 0; i < EquipDetails.Count; ++i)
			{
				if(EquipDetails[i].gacha_id == gacha_id)
				{
					EquipDetails.RemoveAt(i);
					removed = true;
					break;
				}
			}
		}

		if(!removed)
		{
			//アイテム情報
			for(int i = 0; i < ItemDetails.Count; ++i)
			{
				if(ItemDetails[i].gacha_id == gacha_id)
				{
					ItemDetails.RemoveAt(i);
					removed = true;
					break;
				}
			}
		}

		if(!removed)
		{
			//ペット情報
			for(int i = 0; i < PetDetails.Count; ++i)
			{
				if(PetDetails[i].gacha_id == gacha_id)
				{
					PetDetails.RemoveAt(i);
					removed = true;
					break;
				}
			}
		}

		if(!removed)
		{
			//キャンペーン情報
			for(int i = 0; i < CampaignDetails.Count; ++i)
			{
				if(CampaignDetails[i].gacha_id == gacha_id)
				{
					CampaignDetails.RemoveAt(i);
					removed = true;
					break;
				}
			}
		}

		if(!removed)
		{
			//チケット情報
			for(int i = 0; i < TicketDetails.Count; ++i)
			{
				if(TicketDetails[i].gacha_id == gacha_id)
				{
					TicketDetails.RemoveAt(i);
					removed = true;
					break;
				}
			}
		}

		if(!removed)
		{
			//ビギナー情報
			for(int i = 0; i < BeginnerDetails.Count; ++i)
			{
				if(BeginnerDetails[i].gacha_id == gacha_id)
				{
					BeginnerDetails.RemoveAt(i);
					removed = true;
					break;
				}
			}
		}

		if(!removed)
		{
			//イベント情報
			for(int i = 0; i < EventDetails.Count; ++i)
			{
				if(EventDetails[i].gacha_id == gacha_id)
				{
					EventDetails.RemoveAt(i);
					removed = true;
					break;
				}
			}
		}

		if(!removed)
		{
			//ボイス情報
			for(int i = 0; i < VoiceDetails.Count; ++i)
			{
				if(VoiceDetails[i].gacha_id == gacha_id)
				{
					VoiceDetails.RemoveAt(i);
					removed = true;
					break;
				}
			}
		}

		if(!removed)
		{
			//エモーション情報
			for(int i = 0; i < EmotionDetails.Count; ++i)
			{
				if(EmotionDetails[i].gacha_id == gacha_id)
				{
					EmotionDetails.RemoveAt(i);
					removed = true;
					break;
				}
			}
		}

		if(!removed)
		{
			//設置家具限定プレゼント情報
			for(int i = 0; i < FurnitureDetails.Count; ++i)
			{
				if(FurnitureDetails[i].gacha_id == gacha_id)
				{
					// FreeDetailInfo is left untouched even when its gacha_id equals the argument,
					// so GetInfo can still return it afterwards.
					FurnitureDetails.RemoveAt(i);
					removed = true;
					break;
				}
			}
		}
	}

	public void UpdateByPurchaseEndDate()
	{
		// The cutoff is the shop start time rather than the current time, so an entry stays until
		// data is loaded again with a later shop start time.
		var shop_start_date = AcShopManager.Inst.acShopStartTime;
		
		// One buffer is reused for every list and cleared before each pass; its entries are copied
		// into the target list by AddRange, so clearing it does not empty the list just refilled.
		List<GachaDetailInfo> new_list = new List<GachaDetailInfo>();
		foreach(var info in AvatarDetails)
		{
			// The comparison is inclusive: an entry ending at 10:00 is dropped when the shop start
			// time is 10:00, kept when it is 9:59, and an entry with no end date is always kept.
			if(info.purchase_end_date.HasValue && shop_start_date >= info.purchase_end_date.Value) continue; // 期限切れ
			new_list.Add(info);
		}
		// Clearing and refilling the same list instance keeps outside references valid and keeps
		// the surviving entries in their original order.
		AvatarDetails.Clear();
		AvatarDetails.AddRange(new_list);
		
		new_list.Clear();
		foreach(var info in EquipDetails)
		{
			if(info.purchase_end_date.HasValue && shop_start_date >= info.purchase_end_date.Value) continue; // 期限切れ
			new_list.Add(info);
		}
		EquipDetails.Clear();
		EquipDetails.AddRange(new_list);
		
		new_list.Clear();
		foreach(var info in ItemDetails)
		{
			if(info.purchase_end_date.HasValue && shop_start_date >= info.purchase_end_date.Value) continue; // 期限切れ
			new_list.Add(info);
		}
		ItemDetails.Clear();
		ItemDetails.AddRange(new_list);

		new_list.Clear();
		foreach(var info in PetDetails)
		{
			if(info.purchase_end_date.HasValue && shop_start_date >= info.purchase_end_date.Value) continue; // 期限切れ
			new_list.Add(info);
		}
		PetDetails.Clear();
		PetDetails.AddRange(new_list);
		
		new_list.Clear();
		foreach(var info in CampaignDetails)
		{
			if(info.purchase_end_date.HasValue && shop_start_date >= info.purchase_end_date.Value) continue; // 期限切れ
			new_list.Add(info);
		}
		CampaignDetails.Clear();
		CampaignDetails.AddRange(new_list);
		
		new_list.Clear();
		foreach(var info in TicketDetails)
		{
			if(info.purchase_end_date.HasValue && shop_start_date >= info.purchase_end_date.Value) continue; // 期限切れ
			new_list.Add(info);
		}
		TicketDetails.Clear();
		TicketDetails.AddRange(new_list);
		
		new_list.Clear();
		foreach(var info in BeginnerDetails)
		{
			if(info.purchase_end_date.HasValue && shop_start_date >= info.purchase_end_date.Value) continue; // 期限切れ
			new_list.Add(info);
		}
		BeginnerDetails.Clear();
		BeginnerDetails.AddRange(new_list);
		
		new_list.Clear();
		foreach(var info in EventDetails)
		{
			if(info.purchase_end_date.HasValue && shop_start_date >= info.purchase_end_date.Value) continue; // 期限切れ
			new_list.Add(info);
		}
		EventDetails.Clear();
		EventDetails.AddRange(new_list);
		
		new_list.Clear();
		foreach(var info in VoiceDetails)
		{
			if(info.purchase_end_date.HasValue && shop_start_date >= info.purchase_end_date.Value) continue; // 期限切れ
			new_list.Add(info);
		}
		VoiceDetails.Clear();
		VoiceDetails.AddRange(new_list);
		
		new_list.Clear();
		foreach(var info in EmotionDetails)
		{
			if(info.purchase_end_date.HasValue && shop_start_date >= info.purchase_end_date.Value) continue; // 期限切れ
			new_list.Add(info);
		}
		EmotionDetails.Clear();
		EmotionDetails.AddRange(new_list);
		
		new_list.Clear();
		foreach(var info in FurnitureDetails)
		{
			if(info.purchase_end_date.HasValue && shop_start_date >= info.purchase_end_date.Value) continue; // 期限切れ
			new_list.Add(info);
		}
		FurnitureDetails.Clear();
		// After this, every category list holds only entries without an end date or with an end
		// date later than the shop start time.
		FurnitureDetails.AddRange(new_list);
	}
}
