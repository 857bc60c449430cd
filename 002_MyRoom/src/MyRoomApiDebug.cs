/*
 * Wraps each MyRoom server call in a static method that builds the request packet, hands it to
 * NetManager.inst.ExchangePacket with the expected response type, and passes the response's result
 * and payload (or the whole packet) to the caller's callback. Each wrapper returns the Coroutine
 * so callers can yield on it. The instance coroutines further down exercise those calls: each
 * yields on a wrapper, copies the callback values into locals, and then decides what to send next,
 * for example reading the current room type before choosing the next one. Several private instance
 * helpers share a name with a static wrapper but take a narrower callback, and C# overload
 * resolution picks between them by argument count or lambda parameter type. For example,
 * GetMyRoomBaseInfo(cb) reaches the instance helper, while GetMyRoomBaseInfo(cb, no) reaches the
 * static wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Derives from MonoBehaviour so the instance coroutines can run on a component and OpenMyRoom can
/// call StartCoroutine; the static wrappers use no instance state.
/// </summary>
public class MyRoomApiDebug : MonoBehaviour
{

    /// <summary>
    /// The callback gets the response's Result and Info without any check, so the debug coroutines
    /// below test Result before they use Info.
    /// </summary>
    public static Coroutine GetMyRoomBaseInfo(Action<ServerApiResult, MyRoomBaseInfo> dst , int character_no )
    {
        return NetManager.inst.ExchangePacket<MyRoomGetBaseInfoResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result, obj.Info);
            },
            new MyRoomGetBaseInfoRequestPacket(character_no)
        );
    }

    /// <summary>
    /// Only the result code comes back. OpenDefaultRoom passes type 0, and OpenNextRoom passes the
    /// next type id from the global type table.
    /// </summary>
    public static Coroutine OpenMyRoom(Action<ServerApiResult> dst, int myroom_type)
    {
        return NetManager.inst.ExchangePacket<MyRoomOpenRoomResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomOpenRoomRequestPacket(myroom_type)
        );
    }

    /// <summary>
    /// Changes the map through CommonApi and returns nothing to wait on, unlike the packet
    /// wrappers.
    /// </summary>
    public static void GotoMyRoom(int chara_no)
    {
        CommonApi.MapChangeCharactorRoom(chara_no);
    }


    public static void GotoEditRoom(int chara_no)
    {
        CommonApi.MapChangeCharactorEditRoom();
    }

    /// <summary>
    /// TypeIds is passed through unchecked. The private overload that takes an Action&lt;int[]&gt;
    /// forwards it only on OK with a non-null array.
    /// </summary>
    public static Coroutine GetSelectableMyRoomTypes(Action<ServerApiResult, int[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetSelectableTypeResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result, obj.TypeIds);
            },
            new MyRoomGetSelectableTypeRequestPacket()
        );
    }

    /// <summary>
    /// ChangeMyRoomType() below picks this value by stepping through the selectable ids.
    /// </summary>
    public static Coroutine ChangeMyRoomType(Action<ServerApiResult> dst, int myroomType)
    {
        return NetManager.inst.ExchangePacket<MyRoomChangeTypeResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomChangeTypeRequestPacket(myroomType)
        );
    }

    /// <summary>
    /// Sends the flag as an absolute value, not a toggle. ChangeOpenStatus reads the current flag
    /// and sends its negation.
    /// </summary>
    public static Coroutine ChangeMyRoomFriendOpen(Action<ServerApiResult> dst, bool open_flg)
    {
        return NetManager.inst.ExchangePacket<MyRoomChangeOpenStatusResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomChangeOpenStatusRequestPacket(open_flg)
        );
    }


    /// <summary>
    /// AddFriend, RemoveFriend and ShowCheckEnter all take their target character number from this
    /// list.
    /// </summary>
    public static Coroutine GetMyRoomFriendInfo(Action<ServerApiResult, MyRoomFriendInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetFriendResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result, obj.Infos);
            },
            new MyRoomGetFriendRequestPacket()
        );

    }

    /// <summary>
    /// Only the result code is returned, so the outcome of the check has to be read from it.
    /// </summary>
    public static Coroutine CheckMyRoomEnter(Action<ServerApiResult> dst, int character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomCheckEnterResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomCheckEnterRequestPacket(character_no)
        );
    }

    /// <summary>
    /// Returns the same element type as the friend list but uses its own request packet with no
    /// arguments.
    /// </summary>
    public static Coroutine GetMyRoomEnableRooms(Action<ServerApiResult, MyRoomFriendInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetEnableRoomsResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result, obj.Infos);
            },
            new MyRoomGetEnableRoomsRequestPacket()
        );
    }

    /// <summary>
    /// AddFriend passes the CharacterNo of the first entry in the friend list.
    /// </summary>
    public static Coroutine AddMyRoomFriend(Action<ServerApiResult> dst , int friend_character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomAddFriendResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomAddFriendRequestPacket(friend_character_no)
        );
    }

    /// <summary>
    /// RemoveFriend passes the CharacterNo of the first friend entry, the same choice AddFriend
    /// makes.
    /// </summary>
    public static Coroutine RemoveMyRoomFriend(Action<ServerApiResult> dst, int friend_character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomRemoveFriendResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomRemoveFriendRequestPacket(friend_character_no)
        );
    }

    /// <summary>
    /// The private overload with an Action&lt;MyRoomLayoutInfo[]&gt; fills in the local player's
    /// charaNo and drops the result code.
    /// </summary>
    public static Coroutine GetMyRoomLayoutInfos(Action<ServerApiResult, MyRoomLayoutInfo[]> dst , int character_no )
    {
        return NetManager.inst.ExchangePacket<MyRoomGetLayoutInfoResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result, obj.Infos);
            },
            new MyRoomGetLayoutInfoRequestPacket(character_no)
        );
    }

    /// <summary>
    /// ChangeMyRoomLayout passes an existing layout entry for change types 0 and 2, and an entry
    /// built from a garage item for type 1.
    /// </summary>
    public static Coroutine ChangeLayout(Action<ServerApiResult> dst, int changeType, MyRoomLayoutInfo layoutInfo)
    {
        return NetManager.inst.ExchangePacket<MyRoomChangeLayoutResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomChangeLayoutRequestPacket(changeType, layoutInfo)
        );
    }

    public static Coroutine FinishLayoutChange(Action<ServerApiResult> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomFinishLayoutChangeResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomFinishLayoutChangeRequestPacket()
        );
    }

    /// <summary>
    /// Unlike the wrappers above, this hands the whole response packet to the callback, so the
    /// caller reads Result and BagItems itself.
    /// </summary>
    public static Coroutine GetMyRoomGarage(Action<MyRoomGetHouseGarageResponsePacket> dst )
    {
        return NetManager.inst.ExchangePacket<MyRoomGetHouseGarageResponsePacket>
        (
            (packet) =>
            {
                dst(packet);
            },
            new MyRoomGetHouseGarageRequestPacket()
        );
    }

    /// <summary>
    /// Forwards the whole response packet, like the garage and sell wrappers.
    /// </summary>
    public static Coroutine PurchaseMyRoomItem(Action<MyRoomPurchaseFurniureResponsePacket> dst, int product_id, int item_count)
    {
        return NetManager.inst.ExchangePacket<MyRoomPurchaseFurniureResponsePacket>
        (
            (packet) =>
            {
                dst(packet);
            },
            new MyRoomPurchaseFurniureRequestPacket(product_id, item_count)
        );
    }


    /// <summary>
    /// The item is identified by a long unique number. SellMyRoomItemTest takes it from the first
    /// garage bag item.
    /// </summary>
    public static Coroutine SellMyRoomItem(Action<MyRoomSellFurniureResponsePacket> dst, long item_unique_no )
    {
        return NetManager.inst.ExchangePacket<MyRoomSellFurniureResponsePacket>
        (
            (packet) =>
            {
                dst(packet);
            },
            new MyRoomSellFurniureRequestPacket(item_unique_no)
        );
    }

    /// <summary>
    /// ShowDeliveryInfo skips its loop when DeliveryInfoArray arrives as null.
    /// </summary>
    public static Coroutine GetDeliveryInfo(Action<ServerApiResult, MyRoomDeliveryInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetDeliveryInfoResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result, obj.DeliveryInfoArray);
            },
            new MyRoomGetDeliveryInfoRequestPacket()
        );
    }

    /// <summary>
    /// Because of params, callers can list delivered items inline. DeliveryItemTest passes one
    /// item, which arrives here as a one-element array.
    /// </summary>
    public static Coroutine DeliveryItem(Action<ServerApiResult> dst, int recipe_id, params MyRoomDeliveryItemInfo[] infos)
    {
        return NetManager.inst.ExchangePacket<MyRoomDeliveryItemResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomDeliveryItemRequestPacket(recipe_id, infos)
        );
    }

    /// <summary>
    /// The callback receives, in order, the result, the active create slots and the indices of
    /// empty slots.
    /// </summary>
    public static Coroutine GetCreateInfo( Action<ServerApiResult, MyRoomCreateSlotInfo[], int[] > dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetCreateInfoResponsePacket>
        (
            ( obj ) =>
            {
                dst(obj.Result, obj.ActiveSlotArray, obj.EmptySlotIndexArray);
            },
            new MyRoomGetCreateInfoRequestPacket()
        );
    }

    /// <summary>
    /// ReceiveCreateItem later collects from a slot by the same index.
    /// </summary>
    public static Coroutine StartCreate(Action<ServerApiResult> dst, int recipe_id , int create_slot_index )
    {
        return NetManager.inst.ExchangePacket<MyRoomStartCreateResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomStartCreateRequestPacket(recipe_id, create_slot_index)
        );
    }

    public static Coroutine ReceiveCreateItem(Action<ServerApiResult> dst ,int create_slot_index )
    {
        return NetManager.inst.ExchangePacket<MyRoomReceiveCreateItemResponsePacket>
        (
            (obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomReceiveCreateItemRequestpacket(create_slot_index)
        );
    }

    //==========================================
    // 以下、デバッグコード


    private IEnumerator GetMyRoomBaseInfo(Action<ServerApiResult,MyRoomBaseInfo> callback)
    {
        // This is the instance overload that one-argument calls reach. It fills in the local
        // player's charaNo, waits on the static call, then calls back even when the request
        // failed, so callers check the result.
        ServerApiResult result = ServerApiResult.None;
        MyRoomBaseInfo baseInfo = null;
        yield return GetMyRoomBaseInfo((_result, _baseInfo) =>
        {
            result = _result;
            baseInfo = _baseInfo;
        },
        PlayerController.inst.playerStatus.charaNo );

        // Runs after the yield, so the locals hold what the static callback stored. If that
        // callback did not run, they stay None and null.
        callback(result, baseInfo);
    }

    public IEnumerator ShowMyRoomBaseInfo()
    {
        // The empty lambda discards the info; the call only drives the request.
        yield return GetMyRoomBaseInfo((_result, _baseinfo) =>
        {
        });
    }

    private IEnumerator OpenDefaultRoom()
    {
        ServerApiResult result = ServerApiResult.None;
        // OpenMyRoom sends this when the server reports MYROOM_TYPE_EMPTY, so type 0 serves as the
        // starting room.
        yield return OpenMyRoom( (_result)=>
        {
            result = _result;
        },
        0);
    }


    private IEnumerator OpenNextRoom()
    {
        MyRoomBaseInfo info = null;
        // info is set only on OK, so any failure skips the lookup and sends nothing.
        yield return GetMyRoomBaseInfo((result, baseInfo) =>
        {
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                info = baseInfo;
            }
        });

        if (info != null)
        {
            // Example: with table ids 10, 20, 30 and current type 20, current_index is 1 and 30 is
            // opened. For 30, index 2 plus 1 is not below Length 3, so nothing is sent. An id not
            // in the table gives -1 and also sends nothing.
            int  current_index = Array.FindIndex( GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.elements , ele=>ele.myroom_type_id == info.MyRoomType );

            if ( current_index >= 0 && current_index + 1 < GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.elements.Length )
            {
                MyRoomTypeElement nextRoomEle = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.elements[current_index + 1];

                yield return OpenMyRoom((result) =>
                 {
                 },
                nextRoomEle.myroom_type_id);
            }
        }

    }

    public IEnumerator OpenMyRoom()
    {
        // OK means a room type exists, so the next one is opened. MYROOM_TYPE_EMPTY opens type 0,
        // and any other result does nothing.
        yield return GetMyRoomBaseInfo((result, baseInfo) =>
        {
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // StartCoroutine is not yielded, so this coroutine ends without waiting, and
                // OpenNextRoom requests the base info a second time.
                StartCoroutine(OpenNextRoom());
            }
            else if (result == ServerApiResult.GAMEAPIRESULT_MYROOM_TYPE_EMPTY)
            {
                StartCoroutine(OpenDefaultRoom());
            }
        });
    }

    private IEnumerator GetSelectableMyRoomTypes(Action<int[]> callback)
    {
        // The caller's callback runs only on OK with a non-null array, so callers of this helper
        // never see a failure, only silence.
        ServerApiResult result = ServerApiResult.None;
        int[] typeIds = null;
        yield return GetSelectableMyRoomTypes((_result, _typeIds) =>
        {
            result = _result;
            typeIds = _typeIds;
        });

        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            if (typeIds != null)
            {
                callback(typeIds);
            }
        }
    }

    //選択できるルーム一覧を表示する
    public IEnumerator ShowSelectableMyRoomTypes()
    {
        yield return GetSelectableMyRoomTypes((typeIds) =>
        {
            if (typeIds != null)
            {
                foreach (var t in typeIds)
                {
                }
            }

        });
    }

    //次のルームに更新する。最大レベルなら、0番のルームに更新する。
    public IEnumerator ChangeMyRoomType()
    {
        ServerApiResult result = ServerApiResult.None;
        int currentType = 0;
        // A two-parameter lambda with no character number resolves to the private base-info helper
        // for the local player.
        yield return GetMyRoomBaseInfo((res, baseInfo) =>
        {
            result = res;
            if (res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                currentType = baseInfo.MyRoomType;
            }
        });

        // Stops on failure, because currentType would otherwise still be the default 0.
        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            yield break;
        }

        int[] typeIds = null;
        yield return GetSelectableMyRoomTypes((res) =>
        {
            typeIds = res;
        });

        // typeIds stays null when the request failed, because the private helper skips its
        // callback then.
        if (typeIds == null)
        {
            yield break;
        }

        //配列に保存したインデックスの次のインデックスを取得。
        int index = System.Array.FindIndex(typeIds, id => id == currentType);

        index = index < 0 ? 0 : index;
        // Wraps to the start after the last id. Example: with ids 3, 5, 8 and current 5, index is
        // 1 and 8 is sent. With current 8, index is 2 and 3 is not below Length 3, so nextIndex is
        // 0 and 3 is sent. An id not in the list counts as index 0, so 5 is sent.
        int nextIndex = index + 1 >= typeIds.Length ? 0 : index + 1;
        yield return ChangeMyRoomType((res) =>
        {
            result = res;
        }, typeIds[nextIndex]);

    }

    public IEnumerator ChangeOpenStatus()
    {
        ServerApiResult result = ServerApiResult.None;

        MyRoomBaseInfo baseinfo = null;
        yield return GetMyRoomBaseInfo((res, info) =>
        {
            result = res;
            baseinfo = info;
        });

        // baseinfo is used only after an OK result. The negated flag means each run flips friend
        // entry.
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            yield return ChangeMyRoomFriendOpen((res) =>
            {
            }, ! baseinfo.FriendEnterRoomFlg );
        }
    }

    private IEnumerator GetFriendInfo(Action<MyRoomFriendInfo[]> callback)
    {
        // Forwards the array only on OK but passes a null array through, which is why
        // ShowFriendInfo checks for null.
        ServerApiResult result = ServerApiResult.None;
        MyRoomFriendInfo[] friendInfos = null;
        yield return GetMyRoomFriendInfo((_result, _infos) =>
        {
            result = _result;
            friendInfos = _infos;
        });
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            callback(friendInfos);
        }
    }

    public IEnumerator ShowFriendInfo()
    {
        yield return GetFriendInfo((infos) =>
        {
            if (infos != null)
            {
                foreach (var info in infos)
                {
                }
            }

        });
    }

    private IEnumerator GetEnableRooms( Action<MyRoomFriendInfo[]> dst )
    {
        // Same pattern as GetFriendInfo: the callback runs only on OK, possibly with a null array.
        ServerApiResult result = ServerApiResult.None;
        MyRoomFriendInfo[] infos = null;
        yield return GetMyRoomEnableRooms((_result, _infos) =>
        {
            result = _result;
            infos = _infos;
        });
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            dst(infos);
        }
    }

    public IEnumerator ShowEnableRooms()
    {
        yield return GetEnableRooms((infos) =>
        {
            if (infos != null)
            {
                foreach (var info in infos)
                {
                }
            }
        });
    }

    public IEnumerator ShowCheckEnter( bool isEnter)
    {
        MyRoomFriendInfo[] friendInfos = null;
        yield return GetFriendInfo((infos) => { friendInfos = infos; });

        if (friendInfos != null)
        {
            // Picks the first friend whose Enable equals isEnter, so true checks an enterable room
            // and false a non-enterable one. Nothing is sent if the list request fails or no entry
            // matches.
            MyRoomFriendInfo info = System.Array.Find(friendInfos, (_info) => _info.Enable == isEnter );
            if (info != null)
            {
                yield return MyRoomApiDebug.CheckMyRoomEnter((result) => { }, info.CharacterNo);
            }
        }
    }

    public IEnumerator AddFriend()
    {
        MyRoomFriendInfo info = null;

        // Keeps only the first entry; a null or empty array leaves info null.
        yield return GetFriendInfo((infos) => {
            if (infos != null )
            {
                if (infos.Length > 0)
                {
                    info = infos[0];
                }
            }
        });

        // Nothing is sent when the request failed or the friend list holds no entry.
        if (info == null)
        {
            yield break;
        }
        yield return AddMyRoomFriend((result) =>
        {
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
            }
        },info.CharacterNo);

    }

    public IEnumerator RemoveFriend()
    {

        MyRoomFriendInfo info = null;
        

        yield return GetFriendInfo((infos) => {
            if (infos != null )
            {
                if (infos.Length > 0)
                {
                    info = infos[0];
                }
            }
        });
        // Like AddFriend, this uses the first friend entry and sends nothing when there is none.
        if (info == null)
        {
            yield break;
        }
        yield return RemoveMyRoomFriend((result) =>
        {
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {

            }
        }, info.CharacterNo);

    }

    private IEnumerator GetMyRoomLayoutInfos( Action<MyRoomLayoutInfo[]> callback )
    {
        ServerApiResult result = ServerApiResult.None;
        MyRoomLayoutInfo[] layoutInfos = null;

        // The array is kept only on OK, and the callback runs only when it is non-null, so
        // failures reach the caller as silence.
        yield return GetMyRoomLayoutInfos((res, infos) =>
        {
            result = res;
            if (res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                layoutInfos = infos;
            }
        }, PlayerController.inst.playerStatus.charaNo);

        if (layoutInfos != null)
        {
            callback(layoutInfos);
        }
    }

    public IEnumerator ShowMyRoomLayoutInfo()
    {
        yield return GetMyRoomLayoutInfos((infos) =>
        {
            if (infos != null)
            {
                if (infos.Length > 0)
                {
                }
                else
                {
                }
            }
        });
    }

    public IEnumerator ChangeMyRoomLayout( int changeType )
    {
        // Types 0 and 2 act on an existing layout entry and type 1 on a garage item. Any other
        // value matches no case and sends nothing.
        switch (changeType)
        {
            case 0:
            case 2:
                {
                    MyRoomLayoutInfo[] layoutInfos = null;

                    yield return GetMyRoomLayoutInfos((infos) =>
                    {
                        layoutInfos = infos;
                    });

                    // Uses the first layout entry; with none, nothing is sent.
                    if (layoutInfos != null && layoutInfos.Length > 0)
                    {
                        ServerApiResult result = ServerApiResult.None;

                        yield return ChangeLayout((res) =>
                        {
                            result = res;
                        }, changeType, layoutInfos[0] );
                    }
                }
                break;
            case 1:
                {
                    InventoryListResponsePacket.Bag[] items = null;

                    // The explicit Bag[] parameter type steers overload resolution to the private
                    // garage helper rather than the static wrapper, which takes the whole response
                    // packet.
                    yield return GetMyRoomGarage((InventoryListResponsePacket.Bag[] bagItems) =>
                    {
                        items = bagItems;
                    });

                    if (items != null && items.Length > 0)
                    {
                        // Builds an entry from the first bag item's unique number and item number,
                        // with every other field zero.
                        MyRoomLayoutInfo layoutInfo = new MyRoomLayoutInfo(items[0].itemUniqueNo, 0, 0L, 0, items[0].itemNo, 0, 0);
                        ServerApiResult result = ServerApiResult.None;

                        yield return ChangeLayout((res) =>
                        {
                            result = res;
                        }, changeType, layoutInfo );
                    }
                }
                break;
        }
    }

    public IEnumerator FinishLayoutChange()
    {
        ServerApiResult result = ServerApiResult.None;

        yield return MyRoomApiDebug.FinishLayoutChange((_result) =>
        {
            result = _result;

            if (_result == ServerApiResult.GAMEAPIRESULT_OK)
            {

            }
        } );
    }

    private IEnumerator GetMyRoomGarage(Action<InventoryListResponsePacket.Bag[]> callback )
    {
        MyRoomGetHouseGarageResponsePacket resPacket = null;

        // The lambda parameter typed as the response packet selects the static wrapper.
        yield return MyRoomApiDebug.GetMyRoomGarage((MyRoomGetHouseGarageResponsePacket res) => { resPacket = res; });

        // Checks only for null packet and bag array, not Result, before forwarding the bag items.
        if (resPacket != null && resPacket.BagItems != null)
        {
            callback(resPacket.BagItems);
        }
    }

    public IEnumerator ShowMyRoomGarage()
    {
        yield return GetMyRoomGarage((InventoryListResponsePacket.Bag[] items) =>
        {
            if (items != null)
            {
                if (items.Length > 0)
                {
                    foreach (var item in items)
                    {
                    }
                }
                else
                {
                }
            }
        });
    }

    public IEnumerator PurchaseMyRoomItemTest()
    {
        MyRoomPurchaseFurniureResponsePacket resPacket = null;
        // Sends product id 1 with count 1, then inspects Result on the returned packet.
        yield return MyRoomApiDebug.PurchaseMyRoomItem((res) => { resPacket = res; }, 1, 1);
        if (resPacket != null)
        {
            if (resPacket.Result == ServerApiResult.GAMEAPIRESULT_OK)
            {

            }
            else
            {
            }
        }
    }

    public IEnumerator SellMyRoomItemTest()
    {
        MyRoomGetHouseGarageResponsePacket garageResPacket = null;

        // Reads the garage first so a real unique number is available; only the first bag item is
        // sold.
        yield return MyRoomApiDebug.GetMyRoomGarage((MyRoomGetHouseGarageResponsePacket res) => { garageResPacket = res; });

        if (garageResPacket != null)
        {
            if (garageResPacket.BagItems.Length > 0)
            {
                MyRoomSellFurniureResponsePacket resPacket = null;
                yield return MyRoomApiDebug.SellMyRoomItem((res) => { resPacket = res; }, garageResPacket.BagItems[0].itemUniqueNo);

                if (resPacket != null)
                {
                    if (resPacket.Result == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                    }
                    else
                    {
                    }
                }
            }
            else
            {
            }
        }


    }

    public IEnumerator ShowDeliveryInfo()
    {
        yield return GetDeliveryInfo((res, infos) => {
            if ( infos != null)
            {
                foreach (var i in infos)
                {
                }
            }
        } );
    }

    /// <summary>
    /// The single MyRoomDeliveryItemInfo reaches the static DeliveryItem as a one-element params
    /// array.
    /// </summary>
    public IEnumerator DeliveryItemTest()
    {
        //納品情報１を ユニークNO　１で納品する
        yield return DeliveryItem((res) => { }, 1, new MyRoomDeliveryItemInfo(1L));
    }


    public IEnumerator ShowCreateInfo()
    {
        // All three callback values are ignored; the call only drives the request.
        yield return GetCreateInfo( (res, active_infos , empty_infos ) => { } );
    }

    /// <summary>
    /// Three arguments resolve to the static StartCreate, which uses create slot 0.
    /// </summary>
    public IEnumerator StartCreate()
    {
        //レシピ１
        yield return StartCreate((res) => { } , 1 , 0 );

    }

    /// <summary>
    /// Slot 0 matches the slot StartCreate uses.
    /// </summary>
    public IEnumerator ReceiveCreate()
    {
        //先に開始リクエストを送信しておくこと
        //0番のスロでアイテムを受け取る
        yield return ReceiveCreateItem((res) => { }, 0);
    }

}
