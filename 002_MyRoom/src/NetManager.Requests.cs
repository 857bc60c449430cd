/*
 * Sends request packets and waits, inside Unity coroutines, for a typed reply that matches. It
 * also switches the server group when the player moves into or out of an international map. Both
 * Request overloads follow the same steps: subscribe a handler to packetRecieveEvent, register a
 * wait with socketWapper, send the packet, then yield on a WaitUntil until the handler sets a
 * shared flag. The handler is unsubscribed afterwards. The timed overload repeats these steps in a
 * loop, asking the user whether to keep waiting and showing a cancellable window. The
 * DeleteChrInfoResponsePacket overloads look up charaInfoRequestList by seat number.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Main class for accessing network features.
/// </summary>
public partial class NetManager : MonoBehaviour
{
    /// <summary>
    /// Log out when the seat of the response belongs to one of the own characters.
    /// </summary>
    public void DeleteChrInfoResponsePacket(MobInfoResponsePacket response, NetManager manager)
    {
        // Logout runs only if one of the own characters holds that seat.
        if (manager.charaInfoRequestList.Exists(item => item.seatId == response.inSeatNumber))
        {
            LogoutStart();
        }
    }

    /// <summary>
    ///  Delete a character information array for the item.
    /// </summary>
    public void DeleteChrInfoResponsePacket(ChrInfoResponsePacket response, NetManager manager)
    {
        // FindIndex gives -1 when no entry has the seat, so nothing is removed then. Only the
        // first entry with that seat is removed.
        int index = manager.charaInfoRequestList.FindIndex(item => item.seatId == response.inSeatNumber);
        if (index >= 0)
        {
            manager.charaInfoRequestList.RemoveAt(index);
        }
    }

    /// <summary>
    /// Request.
    /// Packet number Request, specifies the receiving packet number Response.
    /// </summary>
    public IEnumerator Request<T>(RequestPacket requestPaket, Action<T> dest, Predicate<T> match = null) where T : ResponsePacket
    {
        // Captured by both the handler and the WaitUntil below. It flips to true on the first
        // matching reply and never resets.
        bool isTraped = false;

        // Null callbacks are replaced with no-ops so the handler can call dest and match without
        // null checks. By default, any packet of type T is accepted.
        if (dest == null)
        {
            dest = (res) =>
            {
            };
        }

        if (match == null)
        {
            match = packet =>
            {
                return true;
            };
        }

        // With no packet or no socket wrapper, the coroutine ends at once and dest is never
        // called.
        if (requestPaket == null || socketWapper == null)
        {
            yield break;
        }

        PacketRecieveHandler OnRecieved = (PacketType type, ResponsePacket packet) =>
        {
            // Once a reply has been taken, later ones are ignored until the handler is removed, so
            // dest runs at most once per call.
            if (isTraped)
            {
                return;
            }

            // Packets of another type, or ones the predicate rejects, leave the flag unset, and
            // waiting goes on.
            if (packet is T castedPacket)
            {
                if (!match(castedPacket))
                {
                    return;
                }

                isTraped = true;

                dest(castedPacket);
            }
        };

        // Subscribe before sending so a reply that arrives during SendPacket is not missed. The
        // session decodes the reply as T for the receive event.
        packetRecieveEvent += OnRecieved;
        socketWapper.WaitResponse<T>(requestPaket.packetType, match);

        SendPacket(requestPaket, true);

        WaitUntil waitForNet = new WaitUntil(() =>
        {
            return isTraped;
        });

        // This overload has no time limit. The coroutine resumes only after a matching reply.
        yield return waitForNet;

        packetRecieveEvent -= OnRecieved;
    }

    /// <summary>
    /// Request with a time limit.
    /// When no response arrives in time, the user can choose to wait longer or cancel.
    /// </summary>
    public IEnumerator Request<T>( RequestPacket requestPaket,
        Action<T> successDest,
        Action cancelDest,
        Predicate<T> match = null,
        float? waitTime = null,
        float? waitAddTime = null ) where T : ResponsePacket
    {
        // These flags are shared with lambdas. isTraped is set by a reply, isCancel by the waiting
        // window's button, and isAddWait by the yes/no dialog, where null means not answered yet.
        bool isTraped = false;
        bool isCancel = false;
        bool? isAddWait = null;

        if ( successDest == null )
        {
            successDest = ( res ) =>
            {
            };
        }

        if ( cancelDest == null )
        {
            cancelDest = () =>
            {
            };
        }

        if ( match == null )
        {
            match = packet =>
            {
                return true;
            };
        }

        // Both the first wait and each extension default to 15 seconds.
        float waitSeconds = waitTime ?? 15.0f;
        float addWaitSeconds = waitAddTime ?? 15.0f;

        // Without a packet or a socket wrapper, successDest receives a new default-constructed T
        // in place of a reply, and cancelDest is not called.
        if ( requestPaket == null )
        {
            isTraped = true;
            successDest( Activator.CreateInstance<T>() );
            yield break;
        }

        if ( socketWapper == null )
        {
            isTraped = true;
            successDest( Activator.CreateInstance<T>() );
            yield break;
        }

        // Unlike the first overload, this handler has no isTraped guard. It relies on being
        // removed as soon as the wait ends.
        PacketRecieveHandler OnRecieved = (PacketType type, ResponsePacket packet) =>
        {
            if ( packet is T castedPacket )
            {
                if ( !match( castedPacket ) )
                {
                    return;
                }

                isTraped = true;

                successDest( castedPacket );
            }
        };

        YesNoExec yesNoExec = null;
        OkWindowExec okWindowExec = null;
        float waitLimitTime = 0.0f;

        while ( true )
        {
            // The limit is measured from each resend, and waitSeconds grows by addWaitSeconds on
            // each retry. With the defaults, the passes allow 15, then 30, then 45 seconds.
            waitLimitTime = Time.time + waitSeconds;
            // Each pass subscribes the handler again, registers a new waiter and sends the packet
            // again.
            packetRecieveEvent += OnRecieved;
            // The session decodes the reply as T for the receive event.
            SocketWrapper.PacketWaiter waiter = socketWapper.WaitResponse<T>( requestPaket.packetType, match );

            SendPacket( requestPaket, true );

            // The wait ends on a matching reply, on timeout, or when the waiting window's button
            // sets isCancel.
            WaitUntil waitForNet = new WaitUntil( () =>
            {
                if ( isTraped )
                    return true;

                if ( Time.time > waitLimitTime )
                    return true;

                return isCancel;
            } );

            yield return waitForNet;

            // Unsubscribing and cancelling the waiter here keeps the next pass from leaving a
            // second handler or waiter registered.
            packetRecieveEvent -= OnRecieved;
            if ( socketWapper != null )
            {
                socketWapper.CancelWait( waiter );
            }

            // Whatever ended the wait, the waiting window from the previous pass is closed.
            if ( okWindowExec )
            {
                GameObject.DestroyImmediate( okWindowExec.gameObject );
                okWindowExec = null;
            }

            // A reply is checked before cancel, so if both flags are set, only successDest runs.
            if ( isTraped )
            {
                yield break;
            }

            if ( isCancel )
            {
                cancelDest();

                yield break;
            }

            //////////////////////////////////////
            isAddWait = null;

            // The dialog's answer is written to isAddWait, which the coroutine polls below.
            yesNoExec = YesNoExec.Create
            (
                ( bool res ) =>
                {
                    isAddWait = res;
                },

                StringTable.GetStringTable( StringTable.TableData.NetRetryConfirmTitle ),
                StringTable.GetStringTable( StringTable.TableData.NetRetryConfirmMessage )
            );
            yesNoExec.transform.SetLocalPosZ( -599.0f );

            if ( ConnectingDialogBase.Inst != null )
            {
                ConnectingDialogBase.Inst.transform.SetLocalPosY( 225.0f );
            }

            yield return new WaitUntil( () => isAddWait.HasValue );

            if ( yesNoExec )
            {
                GameObject.DestroyImmediate( yesNoExec.gameObject );
                yesNoExec = null;
            }

            // Answering no ends with cancelDest. Answering yes extends the limit and starts
            // another pass.
            if ( !isAddWait.Value )
            {
                cancelDest();

                yield break;
            }

            //////////////////////////////////////
            waitSeconds += addWaitSeconds;

            // Pressing this window's button sets isCancel, which ends the next pass's wait early
            // and leads to cancelDest.
            okWindowExec = OkWindowExec.Create
            (
                ( bool res ) =>
                {
                    isCancel = true;
                },

                StringTable.GetStringTable( StringTable.TableData.NetWaitingTitle ),
                StringTable.GetStringTable( StringTable.TableData.NetWaitingMessage )
            );

            okWindowExec.transform.SetLocalPosZ( -599.0f );
            okWindowExec.SetButtonLabelText( StringTable.GetStringTable( StringTable.TableData.NetWaitingCancelButton ) );
        }
    }

    /// <summary>
    /// Switches the server group when moving into or out of an international map.
    /// Reports to the callback whether the server group was changed.
    /// </summary>
    public IEnumerator RequestLoadLevelInstanceDungeon(int mapNo, Action<bool> callBack)
    {
        // This stays false unless a branch below overwrites the current server info. The callback
        // then receives false.
        bool isWorldChanged = false;
        int gotoMapNo = mapNo;

        if (IsWorldChange(mapNo))
        {
            int channelFieldNo = NetManager.inst.channelFieldNo;
            int loginServerGroupNo = 0;

            // Entering an international special map. If the current channel field number is below
            // instanceDungeonNo, the current server group number is saved to PlayerPrefs before
            // switching to the international server.
            if (GlobalResources.GLOBAL_RESOURCES.fieldData.IsInternationalSpecialMap(gotoMapNo))
            {
                if (channelFieldNo < instanceDungeonNo)
                {
                    PlayerPrefs.SetInt(Module.gxl<string>(4131273893u), ServerInfo.currentServerInfo.serverGroupNo);
                }

                // Yielding the enumerator waits for OverWriteCurrentServerInfo to finish before
                // the change is reported.
                yield return ChannelSelectWindow.OverWriteCurrentServerInfo(ChannelSelectWindow.interNationalServerNo);
                isWorldChanged = true;
            }
            else
            {
                FieldElement fieldElement = null;

                // Leaving applies only when the current channel field is itself an international
                // special map with an entry in the field data.
                if (GlobalResources.GLOBAL_RESOURCES.fieldData.IsInternationalSpecialMap(channelFieldNo))
                {
                    fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(channelFieldNo);
                }

                if (fieldElement != null)
                {
                    // The stored world number defaults to -1 when absent. In that case the number
                    // comes from GetLastSelectWorldAndChannel's callback.
                    int lastSelectWorldNo = PlayerPrefs.GetInt(Module.gxp<string>(4000144383u), -1);

                    if (lastSelectWorldNo == -1)
                    {
                        ChannelSelectWindow.GetLastSelectWorldAndChannel((int worldNo, int channelNo) =>
                        {
                            loginServerGroupNo = worldNo;
                        });
                    }
                    else
                    {
                        loginServerGroupNo = lastSelectWorldNo;
                    }

                    // When the platform setting forces it, the international server is used
                    // whatever world was chosen.
                    if (TorrelixSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer
                        && loginServerGroupNo != ChannelSelectWindow.interNationalServerNo)
                    {
                        loginServerGroupNo = ChannelSelectWindow.interNationalServerNo;
                    }

                    // The chosen group number is stored under a PlayerPrefs key and then applied.
                    PlayerPrefs.SetInt(Module.gxn<string>(344306652u), loginServerGroupNo);

                    yield return ChannelSelectWindow.OverWriteCurrentServerInfo(loginServerGroupNo);
                    isWorldChanged = true;
                }
            }
        }

        // Reached on every path that finishes, so the callback runs once with the result.
        callBack(isWorldChanged);
    }
}
