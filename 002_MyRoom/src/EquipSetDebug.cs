/*
 * Draws a debug panel with immediate-mode GUI that saves, loads and applies numbered equipment
 * sets through server calls, and posts each result to the chat as an announcement. OnGUI_Draw
 * draws a page row and, on page 1, three action buttons plus a set-number text field; each button
 * starts one coroutine through CommonUtilBase and passes it the current setNo by value. The save
 * coroutine first fetches the current equipment and then sends it under that number. The load and
 * equip coroutines fetch the inventory so that GetItemName can turn item unique numbers into
 * names. The equip coroutine also fetches the equipment again after applying the set and hands it
 * to the avatar setup before posting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipSetDebug : MonoBehaviour
{
	/// <summary>
	/// state is the zero-based page index and stateMax is the page count; with stateMax at 1 only
	/// page 0 exists, and both arrows wrap back to it.
	/// </summary>
	int state = 0;
	int stateMax = 1;

	// 装備SET No.
	int setNo = 1;
	// 装備SET No.(入力用)
	string inputSetNo = "1";
	// 装備SET数取得.
	int GetEquipSetDefaultSetNoMax()
	{
		int result = 0;
		// Reads the first value of the constant entry as an int and falls back to 3 when the entry
		// is missing; int.Parse throws if that value is not numeric.
		ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EQUIP_SET_DEFAULT_SET_NO_MAX);
		if (element != null)
			result = int.Parse(element.value[0]);
		else
			result = 3;

		return result;
	}

	/// <summary>
	/// 装備SETメニューボタン描画
	/// </summary>
	public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
	{
		const int  WIDTH_NUM = 4;   // ボタン列数

		// The x position centres a row of four buttons and three gaps on cx; for example, cx=400,
		// bw=100 and bm=10 give a 430-wide row whose left edge is at 185. The area itself is 6
		// buttons wide and 12 buttons high.
		Rect windowRect = new Rect( cx - (bw * WIDTH_NUM + bm * (WIDTH_NUM - 1)) / 2.0f , wy , bw * 6 , bh * 12);
		GUILayout.BeginArea(windowRect);

		GUILayout.BeginHorizontal();
		{
			// <前へ>
			if (GUILayout.Button("<", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				// 現在のページ数の更新
				state--;
				// Going back from the first page wraps to the last page, stateMax-1.
				if (state < 0)
					state = stateMax - 1;
			}
			// ページ表示
			if (GUILayout.Button(string.Format("Page:{0}/{1}", state + 1, stateMax), GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				// 保留
			}
			// <次へ>
			if (GUILayout.Button(">", GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				state++;
				// Going forward past the last page wraps to page 0.
				if (state >= stateMax)
					state = 0;
			}
		}
		GUILayout.EndHorizontal();

		// ページ1
		if (state == 0)
		{
			GUILayout.BeginHorizontal();
			{
				// Each click starts a new coroutine, so repeated clicks send overlapping requests.
				// These buttons are drawn before this frame's text parse below, so they use the
				// number from the previous frame.
				if (GUILayout.Button(string.Format("SET:{0}更新", setNo), GUILayout.Width(bw), GUILayout.Height(bh)))
				{
					CommonUtilBase.StartCoroutine(Test_EquipSetSaveStart(setNo));
				}
				if (GUILayout.Button(string.Format("SET「{0}」セット", setNo), GUILayout.Width(bw), GUILayout.Height(bh)))
				{
					CommonUtilBase.StartCoroutine(Test_EquipSetLoadStart(setNo));
				}
				if (GUILayout.Button(string.Format("装備SETNO:{0}取得", setNo), GUILayout.Width(bw), GUILayout.Height(bh)))
				{
					CommonUtilBase.StartCoroutine(Test_EquipSetEquipStart(setNo));
				}
				// This button has no click handling and only serves as a label for the text field.
				GUILayout.Button(string.Format("装備SETNO"), GUILayout.Width(bw), GUILayout.Height(bh));
				inputSetNo = GUILayout.TextField(inputSetNo, GUILayout.Width(bw), GUILayout.Height(bh));
				// The text is parsed again every frame: empty or non-numeric text gives 1, values
				// below 1 are raised to 1, and the clamp then caps the value at 5. For example,
				// "7" gives 5, "-2" gives 1 and "abc" gives 1, while the field keeps showing what
				// was typed.
				if (int.TryParse(inputSetNo, out setNo))
					setNo = Mathf.Max(1, setNo);
				else
					setNo = 1;
				setNo = Mathf.Clamp(setNo, 1, 5);
			}
			GUILayout.EndHorizontal();
		}

		GUILayout.EndArea();
	}

	/// <summary>
	/// 装備SET更新のテスト(API:EquipSetSave)
	/// </summary>
	IEnumerator Test_EquipSetSaveStart(int setNo)
	{
		EquipListResponsePacket eqRes = null;
		// The save call below reads eqRes's equipment and avatar lists. Its arguments are
		// evaluated only after this fetch coroutine has finished, so this order must stay.
		yield return CommonApi.GetEquipInfoListStart((EquipListResponsePacket res) => { eqRes = res; });

		yield return CommonApi.EquipSetSaveStart((EquipSetSaveResponse response) =>
		{
			string debugParameterMessage = string.Empty;
			// Only the server's result code is reported for a save.
			debugParameterMessage += string.Format("EQUIPSET OK 結果:{0}\n", response.result);
			Chat.AddMessage("ANNOUNCE" , debugParameterMessage , ChatType.ANNOUNCE, 0, false , 0);
		},
		setNo, eqRes.inEquipItemList, eqRes.avatarItemList);
	}


	/// <summary>
	/// 装備SETロードテスト(API:EquipSetLoad)
	/// </summary>
	IEnumerator Test_EquipSetLoadStart(int setNo)
	{
		// The inventory is collected before the load request so that the load callback can resolve
		// each returned UID to a name through bagList.
		List<InventoryListResponsePacket.Bag> bagList = new List<InventoryListResponsePacket.Bag>();
		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket arg1) =>
		{
			bagList.AddRange(arg1.inBag);
		});
		yield return CommonApi.EquipSetLoadStart((EquipSetLoadResponse response) =>
		{
			string debugParameterMessage = string.Empty;
			// The message lists the 18 raw UIDs first, and the next format appends the same slots
			// as names with no separator in between.
			debugParameterMessage += string.Format("EQUIPSET OK 帽子={0},上着={1},靴={2},ParamA={3},ParamB={4},防具A={5},防具B={6},防具C={7},防具D={8},アバター装備1-{9},アバター装備2={10},アバター装備3={11},アバター武器A={12},アバター武器B={13},アバター防御A={14},アバター防御B={15},アバター防御C={16},アバター防御D={17}" , 
			response.TopsUID , response.BottomsUID , response.CapsUID , response.Weapon1UID , response.Weapon2UID , response.Accessory1UID , response.Accessory2UID , response.Accessory3UID , response.Accessory4UID , 
			response.avatarTopsUID , response.avatarBottomsUID , response.avatarCapsUID , response.avatarWeapon1UID , response.avatarWeapon2UID , response.avatarAccessory1UID , response.avatarAccessory2UID , response.avatarAccessory3UID , response.avatarAccessory4UID);
			debugParameterMessage += string.Format("EQUIPSET OK 帽子={0},上着={1},靴={2},ParamA={3},ParamB={4},防具A={5},防具B={6},防具C={7},防具D={8},アバター装備1-{9},アバター装備2={10},アバター装備3={11},アバター武器A={12},アバター武器B={13},アバター防御A={14},アバター防御B={15},アバター防御C={16},アバター防御D={17}",
			GetItemName(bagList, response.TopsUID), GetItemName(bagList, response.BottomsUID), GetItemName(bagList, response.CapsUID), GetItemName(bagList, response.Weapon1UID), GetItemName(bagList, response.Weapon2UID), GetItemName(bagList, response.Accessory1UID),
			GetItemName(bagList, response.Accessory2UID), GetItemName(bagList, response.Accessory3UID), GetItemName(bagList, response.Accessory4UID), GetItemName(bagList, response.avatarTopsUID), GetItemName(bagList, response.avatarBottomsUID),
			GetItemName(bagList, response.avatarCapsUID), GetItemName(bagList, response.avatarWeapon1UID), GetItemName(bagList, response.avatarWeapon2UID), GetItemName(bagList, response.avatarAccessory1UID), GetItemName(bagList, response.avatarAccessory2UID),
			GetItemName(bagList, response.avatarAccessory3UID), GetItemName(bagList, response.avatarAccessory4UID));
			Chat.AddMessage("ANNOUNCE", debugParameterMessage , ChatType.ANNOUNCE, 0, false , 0);
		},
		setNo);
	}

	string GetItemName(List<InventoryListResponsePacket.Bag> bagList, long itemUID)
	{
		// A UID of zero or less, a UID not found in the bag, or an item with no master data all
		// fall through to the fixed fallback text.
		if (itemUID > 0)
		{
			// If several bag entries match, the first one wins.
			var index = bagList.FindIndex(obj => obj.itemUniqueNo == itemUID);
			if (index >= 0)
			{
				var bag = bagList[index];
				// The master-data lookup uses the bag entry's item number, not the unique number
				// passed in.
				var itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
				if (itemData != null)
				{
					return itemData.jpName;
				}
			}
		}
		return "不明";
	}


	/// <summary>
	/// 装備セットテスト(API:EquipSetEquip)
	/// </summary>
	IEnumerator Test_EquipSetEquipStart(int setNo)
	{
		// This is filled by the equipment-list exchange further down, after the set has been
		// applied.
		EquipListResponsePacket eqPacket = null;

		// 現在の装備変更を行います
		yield return CommonApi.EquipSetEquipStart((EquipSetEquipResponse response) =>
		{
			string resultMessage = string.Empty;
			resultMessage += string.Format("EQUIPSET OK 結果:{0}\n", response.result);
			if (response.failList.Length > 0)
			{
				resultMessage += "FAIL:";
				// Each failed entry is followed by a comma, so the list ends with a trailing
				// comma.
				for (int i = 0; i < response.failList.Length; i++)
				{
					resultMessage += response.failList[i].ToString() + ",";
				}
			}
			Chat.AddMessage("ANNOUNCE", resultMessage, ChatType.ANNOUNCE, 0, false, 0);
		},
		setNo);

		List<InventoryListResponsePacket.Bag> bagList = new List<InventoryListResponsePacket.Bag>();
		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket arg1) =>
		{
			bagList.AddRange(arg1.inBag);
		});

		// The equipment list is requested directly through NetManager rather than through
		// CommonApi.
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(obj => eqPacket = obj, new EquipListRequestPacket());

		// This raw-UID text is replaced by the next assignment, so only the version with names is
		// posted.
		string debugParameterMessage = string.Format("NEW Equip 帽子={0},上着={1},靴={2},ParamA={3},ParamB={4},防具A={5},防具B={6},防具C={7},防具D={8},アバター帽子={9},アバター上着={10},アバター靴={11},アバター武器A={12},アバター武器B={13},アバター防御A={14},アバター防御B={15},アバター防御C={16},アバター防御D={17}" , 
		eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.HEAD] , eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.TOP] , eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.UNDER] , eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.RIGHT] , eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.LEFT] , eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY1] , 
		eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY2] , eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY3] , eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY4] ,
		eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.HEAD] , eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.TOP] , eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.UNDER] , eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.RIGHT] , eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.LEFT] , eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.ACCESSARY1] , 
		eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.ACCESSARY2] , eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.ACCESSARY3] , eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.ACCESSARY4]);

		// Each slot is read by casting its part enum to an int index into the equipment or avatar
		// array.
		debugParameterMessage = string.Format("NEW Equip 帽子={0},上着={1},靴={2},ParamA={3},ParamB={4},防具A={5},防具B={6},防具C={7},防具D={8},アバター帽子={9},アバター上着={10},アバター靴={11},アバター武器A={12},アバター武器B={13},アバター防御A={14},アバター防御B={15},アバター防御C={16},アバター防御D={17}",
		GetItemName(bagList, eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.HEAD]), GetItemName(bagList, eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.TOP]), GetItemName(bagList, eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.UNDER]), GetItemName(bagList, eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.RIGHT]),
		GetItemName(bagList, eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.LEFT]), GetItemName(bagList, eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY1]), GetItemName(bagList, eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY2]), GetItemName(bagList, eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY3]),
		GetItemName(bagList, eqPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY4]), GetItemName(bagList, eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.HEAD]), GetItemName(bagList, eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.TOP]), GetItemName(bagList, eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.UNDER]), 
		GetItemName(bagList, eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.RIGHT]), GetItemName(bagList, eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.LEFT]), GetItemName(bagList, eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.ACCESSARY1]), GetItemName(bagList, eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.ACCESSARY2]), 
		GetItemName(bagList, eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.ACCESSARY3]), GetItemName(bagList, eqPacket.avatarItemList[(int)EquipListResponsePacket.AvatarParts.ACCESSARY4]));


		// The avatar is updated from the new equipment and a copy of the inventory, and the
		// coroutine waits for that update to finish before posting the message.
		yield return GameSystem.inst.StartCoroutine(AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst , eqPacket , bagList.ToArray()));
		Chat.AddMessage("ANNOUNCE" , debugParameterMessage , ChatType.ANNOUNCE,  0 ,false , 0);
	}
}
