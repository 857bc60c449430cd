/*
 * Coroutine helpers that open the web shop and fetch weapon or clothing details from the server.
 * OpenWebShop blocks touches, shows a web view until it closes, and then, if NetManager's gain
 * flag is false, authenticates, sends a gain request and shows a completion dialog. The weapon
 * lookups send a request packet, subscribe a handler to NetManager's packet event, poll each frame
 * until a response with the matching unique number arrives, then unsubscribe and hand it to the
 * callback. The inventory and type helpers wrap these lookups and reshape the response through
 * other overloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 独自の関数を設ける場合は汎用性を持たせ、
/// ジャンルごとに関数を振り分けて実装してからここに記載して下さい。
/// </summary>
public partial class CommonUtil : CommonApiBase
{

	/// <summary>
	/// WEBページを開く
	/// </summary>
	public static IEnumerator OpenWebShop()
	{
		// The mask is removed only at the end of the coroutine, after both the web view and any
		// grant dialog have finished.
		CommonUtil.CreateUITouchMask(-400);

		WebViewShopWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Window_WebViewShop", false).GetComponent<WebViewShopWindow>();
		// The z offset is multiplied by the window's lossy z scale, so with a scale of 0.01 it
		// sits at -5 in world space.
		window.transform.position = new Vector3(0.0f, 0.0f, -500.0f*window.transform.lossyScale.z);
		window.URL = GameConstants.WebAPIHttpHost + "shop";
		string title = StringTable.GetStringTable (StringTable.TableData.OTHER_SHOP);

        // Only while the bonus is already claimed does the shop page get the display type as its
        // query and the title the notice; otherwise the plain shop page and title are shown.
        if (NetManager.inst.isFacebookGain != false)
        {
            window.URL += "?display_type=pc";
            title += StringTable.GetStringTable (StringTable.TableData.OTHER_SHOP_NOTICE);
        }

        {
			window.TitleName = title;
			window.OpenWebView();
		}

		// Polls once per frame until the web view reports it is closed.
		while (window.IsOpenWebView != false)
		{
			yield return null;
		}

		if (window != null && window.gameObject != null)
		{
			GameObject.Destroy(window.gameObject);
		}
		window = null;

        if (NetManager.inst.isFacebookGain == false)
        {
			CommonUtilBase.CreateConnectDialog();

			// The login state is read before StartAuth, so a session opened only for this request
			// is ended below while an existing login is kept.
			bool isLogin = NetManager.inst.isLogin;
			yield return NetManager.inst.StartAuth();

			// Stays false unless the response is OK or already-gained, so the completion dialog is
			// shown only in those cases.
			bool get = false;
			yield return NetManager.inst.ExchangePacket((FacebookGainResponse obj) =>
			{
				// GAMEAPIRESULT_ALREADY_GAINED also sets the flag, so a bonus already granted on the server
				// stops further requests without showing the dialog as a new grant.
				if (obj.result == ServerApiResult.GAMEAPIRESULT_OK ||
					obj.result == ServerApiResult.GAMEAPIRESULT_ALREADY_GAINED)
				{
					NetManager.inst.isFacebookGain = true;
					get = true;
				}
			}, new FacebookGainRequest()
			);

	        if (isLogin == false)
	        {
	            // Login 完了後、ログアウト
	            NetManager.inst.EndAuth();
	        }

			CommonUtilBase.DeleteConnectDialog();

			if (get != false)
			{
		        GameObject window_ok = CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
	            OKWindow o_win = window_ok.AddComponent<OKWindow>();
	            o_win.SetModal();
	            o_win.SetAutoDestroyFlag(true);
	            o_win.SetText(StringTable.GetStringTable (StringTable.TableData.TITLE_INFO),StringTable.GetStringTable (StringTable.TableData.CONTENT_COMPLETE_WINDOW));

				// The dialog is set to auto-destroy, so the loop waits for it to go inactive
				// before the touch mask is removed.
				while (window_ok.activeSelf != false)
				{
					yield return null;
				}
			}
		}

		CommonUtil.RemoveUITouchMask();
    }

	/// <summary>
	/// 武器の材料を求める為のイベント
	/// </summary>
	/// <param name="UniqueNo">求めたい武器のuid</param>
	/// <param name="dst">武器が呼ばれるイベント</param>
	public static IEnumerator GetWeaponUniqueInfo(long UniqueNo, Action<long, ItemInfoWeaponResponsePacket> dst)
	{
		// 武器情報取得
		ItemInfoRequestPacket request_packet = new ItemInfoRequestPacket(UniqueNo);

		NetManager.inst.SendPacket(request_packet, true);
		ItemInfoWeaponResponsePacket weaponRes = null;
		PacketRecieveHandler handler = (packetType, packet) =>
		{
			if (packet is ItemInfoWeaponResponsePacket)
			{
				if (((ItemInfoWeaponResponsePacket)packet).inUniqueNo == UniqueNo)
				{
					weaponRes = (ItemInfoWeaponResponsePacket)packet;
				}
			}
		};
		NetManager.inst.packetRecieveEvent += handler;
		// The wait ends only when the handler stores a response whose inUniqueNo equals UniqueNo;
		// weapon responses for other items are ignored.
		while (weaponRes == null)
		{
			yield return null;
		}
		// The handler is removed before the callback runs, so later packets can no longer
		// overwrite weaponRes.
		NetManager.inst.packetRecieveEvent -= handler;
		if (dst != null)
		{
			dst(UniqueNo, weaponRes);
		}
	}

	/// <summary>
	/// 競売アイテムの武器情報を求める為のイベント
	/// </summary>
	/// <param name="UniqueNo">求めたい武器のuid</param>
	/// <param name="dst">武器が呼ばれるイベント</param>
	public static IEnumerator GetWeaponUniqueInfoInAuction(long UniqueNo, long display_no, Action<long, ItemInfoWeaponResponsePacket> dst)
	{
		// 武器情報取得
		NetManager.inst.SendPacket(new AuctionItemDetailRequest(UniqueNo, display_no), true);
		// Same wait-and-match flow as GetWeaponUniqueInfo, but the request is an auction detail
		// request carrying display_no.
		ItemInfoWeaponResponsePacket weaponRes = null;
		PacketRecieveHandler handler = (packetType, packet) =>
		{
			if (packet is ItemInfoWeaponResponsePacket)
			{
				if (((ItemInfoWeaponResponsePacket)packet).inUniqueNo == UniqueNo)
				{
					weaponRes = (ItemInfoWeaponResponsePacket)packet;
				}
			}
		};
		NetManager.inst.packetRecieveEvent += handler;
		while (weaponRes == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= handler;
		if (dst != null)
		{
			dst(UniqueNo, weaponRes);
		}
	}


	/// <summary>
	/// インベントリバッグから武器の情報を抜き出す処理
	/// </summary>
	/// <param name="item_uid">欲しい武器の固有ID</param>
	/// <param name="dst">整形後の武器情報</param>
	public static IEnumerator GetWeaponUniqueInfoInInventory(InventoryListResponsePacket.Bag bag, 
			long item_uid, Action<CommonUtilBase.WeaponUniqueInfos> dst)
	{
		// Returns the inner enumerator itself, so nothing is sent until the caller iterates it;
		// the response is then passed with the bag and dst to the four-argument overload with
		// true.
		return GetWeaponUniqueInfo(item_uid, (long UniqueNo, ItemInfoWeaponResponsePacket response_packet) =>
		{
			GetWeaponUniqueInfo(bag, response_packet, dst, true);
		});
	
	}

	/// <summary>
	/// 武器のタイプを求める
	/// </summary>
	/// <param name="item_uid"></param>
	/// <param name="isWeapon"></param>
	/// <param name="dst"></param>
	public static IEnumerator GetWeaponTypeInfo(long item_uid, bool isWeapon, System.Action<string> dst)
	{
		System.Action<long, ItemInfoWeaponResponsePacket> func = (long uid, ItemInfoWeaponResponsePacket res) =>
		{
			// dst is called only when the weapon type is found, so an unknown type leaves the
			// caller without a result.
			var wepType = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(res.weapon_type);
			if (wepType != null)
			{
				dst(wepType.name);
			}
		};
		if (isWeapon)
		{
			// display_no is passed as 0 for this lookup.
			yield return CommonUtil.GetWeaponUniqueInfoInAuction(item_uid, 0, func);
		} else {
			// Non-weapons get an empty string at once, without any request.
			dst(string.Empty);
		}
	}

	/// <summary>
	/// 縫製用防具ユニーク情報を求める
	/// </summary>
	/// <param name="item_uid"></param>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static IEnumerator GetClothUniqueInfoInInventory(InventoryListResponsePacket.Bag bag, 
			long item_uid, Action<CommonUtilBase.ClothUniqueInfos> dst)
	{
		// Mirrors the weapon inventory helper, but goes through GetClothUniqueInfo with a clothing
		// response.
		return GetClothUniqueInfo(item_uid, (long UniqueNo, ItemInfoClothingResponsePacket response_packet) =>
		{
			GetClothUniqueInfo(bag, response_packet, dst, true);
		});
	}
}
