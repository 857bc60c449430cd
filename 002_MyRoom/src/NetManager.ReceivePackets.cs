/*
 * Pulls response packets off the socket wrapper, runs a fixed handler for each packet type found
 * in the system table, and then raises the receive event for the packet, all under two per-call
 * time budgets measured in milliseconds. Arrivals are appended to the current buffer, and anything
 * postponed by a budget goes to the next buffer. When the pass ends, the two lists swap roles, so
 * postponed packets come before new arrivals on the following call. The ExchangePacket methods
 * start coroutines for request/response round trips on this component. InitializePacketMetaData
 * must run before ExecuteReceivePacket, because only types it registered reach a system handler.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
	/// <summary>
	/// Starts the dialog variant of the request/response exchange as a coroutine on this
	/// MonoBehaviour. The returned Coroutine can be yielded on or passed to StopCoroutine. Its
	/// lifetime is tied to this component.
	/// </summary>
	public Coroutine ExchangePacketWithDialog<T>(Action<T> dst, Action cancel, RequestPacket requestPacket) where T : ResponsePacket
	{
		return base.StartCoroutine(this.ExchangePacketWithDialogInternal<T>(dst, cancel, requestPacket));
	}

	/// <summary>
	/// Starts the match-predicate variant of the exchange as a coroutine on this component. The
	/// match predicate decides which received T is delivered to dst.
	/// </summary>
	public Coroutine ExchangePacketWithTrap<T>(Action<T> dst, RequestPacket requestPaket, Predicate<T> match) where T : ResponsePacket
	{
		return base.StartCoroutine(this.ExchangePacketWithTrapInternal<T>(dst, requestPaket, match));
	}

	/// <summary>
	/// Combines the match predicate of the trap form with the cancel callback of the dialog form.
	/// </summary>
	public Coroutine ExchangePacketWithTrapAndDialog<T>(Action<T> dest, Action cancel, RequestPacket requestPaket, Predicate<T> match) where T : ResponsePacket
	{
		return base.StartCoroutine(this.ExchangePacketWithTrapAndDialogInternal<T>(dest, cancel, requestPaket, match));
	}

	/// <summary>
	/// Custom accessors make subscribing and unsubscribing lock-free. Each loop reads the current
	/// delegate, builds a new combined or reduced delegate, and publishes it only if the field
	/// still holds what was read. If another thread changed the field in between, it retries from
	/// the new value. This works because delegates are immutable: Combine and Remove return new
	/// instances and leave the old one untouched.
	/// </summary>
	public event PacketRecieveHandler packetRecieveEvent
	{
		add
		{
			PacketRecieveHandler packetRecieveHandler = this.packetRecieveListeners;
			PacketRecieveHandler packetRecieveHandler2;
			do
			{
				packetRecieveHandler2 = packetRecieveHandler;
				// CompareExchange returns the value the field held before the attempt. If that
				// differs from the snapshot, the write did not happen and the loop runs again.
				packetRecieveHandler = Interlocked.CompareExchange<PacketRecieveHandler>(ref this.packetRecieveListeners, (PacketRecieveHandler)Delegate.Combine(packetRecieveHandler2, value), packetRecieveHandler);
			}
			while (packetRecieveHandler != packetRecieveHandler2);
		}
		remove
		{
			PacketRecieveHandler packetRecieveHandler = this.packetRecieveListeners;
			PacketRecieveHandler packetRecieveHandler2;
			do
			{
				packetRecieveHandler2 = packetRecieveHandler;
				// Delegate.Remove removes the last occurrence of value from the invocation list.
				// It returns the list unchanged when value is not subscribed, so removing an
				// absent handler is harmless.
				packetRecieveHandler = Interlocked.CompareExchange<PacketRecieveHandler>(ref this.packetRecieveListeners, (PacketRecieveHandler)Delegate.Remove(packetRecieveHandler2, value), packetRecieveHandler);
			}
			while (packetRecieveHandler != packetRecieveHandler2);
		}
	}

	/// <summary>
	/// Maps a packet type to its system handler. A type with no entry here is never handled
	/// internally and only reaches the receive event.
	/// </summary>
	private Dictionary<PacketType, NetManager.SystemPacketMeta> systemPacketMetaDictionary
	{
		get
		{
			return this._systemPacketMetaDictionary;
		}
	}

	/// <summary>
	/// Holds packets postponed by a time budget. After SwitchPacketBuffer it becomes the current
	/// buffer, so these packets are the first ones processed on the next call.
	/// </summary>
	private List<NetManager.ReceivePacketInfo> responsePacketBufferNext
	{
		get
		{
			return this._responsePacketBufferNext;
		}
	}

	/// <summary>
	/// Holds the packets being processed in the current pass. Newly received packets are appended
	/// after any carried-over ones.
	/// </summary>
	private List<NetManager.ReceivePacketInfo> responsePacketBufferCurrent
	{
		get
		{
			return this._responsePacketBufferCurrent;
		}
	}

	/// <summary>
	/// Swaps only the list references, so no packets are copied. ExecuteReceivePacket clears the
	/// current list before calling this, which leaves the new next buffer empty.
	/// </summary>
	private void SwitchPacketBuffer()
	{
		List<NetManager.ReceivePacketInfo> responsePacketBufferNext = this._responsePacketBufferNext;
		this._responsePacketBufferNext = this._responsePacketBufferCurrent;
		this._responsePacketBufferCurrent = responsePacketBufferNext;
	}

	/// <summary>
	/// Drops both pending and postponed packets, so nothing received so far will reach a handler or
	/// listener.
	/// </summary>
	private void ClearResponsePacket()
	{
		this.responsePacketBufferNext.Clear();
		this.responsePacketBufferCurrent.Clear();
	}

	/// <summary>
	/// Registers one handler per system packet type through the indexer. Calling this again
	/// replaces the entries instead of throwing on duplicate keys. Some types share a handler:
	/// COMMAND and COMMAND_INFO both go to the command handler, GETIN_INFO and CHRINFO share the
	/// CHRINFO handler, and the three dungeon enemy count types share one handler.
	/// </summary>
	private void InitializePacketMetaData()
	{
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_ERROR] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_ERROR));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_COMMAND] = new NetManager.SystemPacketMeta(true, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_COMMAND));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_PORTAL_SPAWN] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_PORTAL_SPAWN));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MYTOWER_INFO] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MYTOWER_INFO));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MYROOM_KICKED_OUT_NOTIFY] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MYROOM_KICKED_OUT_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MYROOM_LAYOUT_CHANGE_NOTIFY] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MYROOM_LAYOUT_CHANGE_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_LIGHT] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_LIGHT));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_SYSMSG] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_SYSMSG));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_ADJUSTMOVE] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_ADJUSTMOVE));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_GETIN_INFO] = new NetManager.SystemPacketMeta(true, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_CHRINFO));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_COMMAND_INFO] = new NetManager.SystemPacketMeta(true, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_COMMAND));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRINFO] = new NetManager.SystemPacketMeta(true, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_CHRINFO));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRBUF] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRBUF_MIN] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF_MIN));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_ROLLING] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_ROLLING));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_FORCE_ENEMY_REMOVE] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_ENEMY_REMOVE));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_FORCE_WARP] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_WARP));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRAVATAR] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_CHRAVATAR));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_PING] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_PING));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRSTAT] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_CHRSTAT));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_LONGTIMESKILLINFO] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_LONGTIMESKILLINFO));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_EXP] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_EXP));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_POS] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_DIR_Y] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DIR_Y));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_POS_SHORT] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS_SHORT));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_DETAIL] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DETAIL));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_TRAP_KBN] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_TRAP_KBN));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_JUMP] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_JUMP));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRCOND] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_CHRCOND));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_SKILL_STATUS_INFO] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_SKILL_STATUS_INFO));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVENTORYNOTIFYFULL] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFYFULL));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVENTORYNOTIFY_REDUCE] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFY_REDUCE));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_ACHIEVE_NOTIFY] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_ACHIEVE_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_EVERYDAYLOGIN_NOTIFY] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_EVERYDAYLOGIN_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_PVP_NOTIFY] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_PVP_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBINFO] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MOBINFO));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_TEAM_TYPE_CHANGE_NOTIFY] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_TEAM_TYPE_CHANGE_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_EQUIP_RELOAD] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_EQUIP_RELOAD));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_BAG_FULL_ICON_NOTIFY] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FULL_ICON_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_BAG_FREE_ICON_NOTIFY] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FREE_ICON_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_FRIEND_ASK_KBN] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_FRIEND_ASK_KBN));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBFIELDOUT] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDOUT));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBFIELDCHANGE] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDCHANGE));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_CASTSPELL] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVOKESKILL] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_HITSKILL] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_HITSKILL));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVOKESKILL_WITH_DIRECTION] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL_WITH_DIRECTION));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_CASTSPELL_WEAPON_KBN] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL_WEAPON_KBN));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE__MOVE_LIGHT_WVW_WEAPON] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE__MOVE_LIGHT_WVW_WEAPON));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_HEAD_ICON_SET] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_HEAD_ICON_SET));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_PORTALTOUCH] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_PORTALTOUCH));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBDROP_ITEM] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_MOBDROP_ITEM));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_REFILE_FORCED_MOVE_MAP] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_REFILE_FORCED_MOVE_MAP));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_START] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_START));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_FINISH] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_FINISH));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_PET_EQUPPING_STATE] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_PET_EQUPPING_STATE));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_EMOTION_KBN] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_EMOTION_KBN));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_INSPECTION_NOTIFY] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_INSPECTION_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHAT] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_CHAT));
		// Each entry also stores a boolean flag as the first constructor argument.
		// ExecuteReceivePacket only reads the entry's action.
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_CREATION_KBN] = new NetManager.SystemPacketMeta(true, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_CREATION_KBN));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY_2] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY_3] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_AUTO_HUNT_STATUS_NOTICE] = new NetManager.SystemPacketMeta(true, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_AUTO_HUNT_STATUS_NOTICE));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_FORCE_CLIENT_SHOW_SESSION] = new NetManager.SystemPacketMeta(false, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_CLIENT_SHOW_SESSION));
		this.systemPacketMetaDictionary[PacketType.PACKET_TYPE_NICOTEAM_GET_SCORE] = new NetManager.SystemPacketMeta(true, new Action<PacketType, ResponsePacket>(this.ExcuteSystemPacketEvent_PACKET_TYPE_NICOTEAM_GET_SCORE));
	}

	/// <summary>
	/// Call once per pass. It has three phases: drain the socket, dispatch within the budgets, then
	/// swap the buffers. Worked example with a system limit of 3 ms and an overall limit of 5 ms: a
	/// system packet seen at 2 ms runs its handler and listeners. A system packet seen at 4 ms is
	/// postponed, with neither handler nor listeners run, but a non-system packet seen at 4 ms
	/// still reaches listeners. The packet whose processing brings the timer to 5 ms or more
	/// completes, and every later packet is postponed.
	/// </summary>
	private void ExecuteReceivePacket()
	{
		// Both limits are copied once, so changing the fields during a pass does not affect that
		// pass.
		float systemExecTimeLimit = this.systemPacketExecMaxTime;
		float allExecTimeLimit = this.allPacketExecMaxTime;
		// Drains every packet the wrapper has ready. The condition is checked each iteration, so a
		// null wrapper ends draining and only carried-over packets are processed.
		while (this.socketWapper != null)
		{
			// ReceivePacket reports the type through the out parameter. This initial value is only
			// what type holds before the call.
			PacketType type = PacketType.PACKET_TYPE_NONE;
			ResponsePacket responsePacket = this.socketWapper.ReceivePacket(out type);
			if (responsePacket == null)
			{
				break;
			}
			// Appended after any packets carried over from the previous pass, which keeps
			// postponed packets ahead of newer ones.
			this.responsePacketBufferCurrent.Add(new NetManager.ReceivePacketInfo(type, responsePacket));
		}
		// The timer starts after draining, so time spent reading the socket does not count against
		// either budget.
		this.packetExecRunTimer.Reset();
		this.packetExecRunTimer.Start();
		bool isAllExecTimeOver = false;
		for (int i = 0; i < this.responsePacketBufferCurrent.Count; i++)
		{
			NetManager.ReceivePacketInfo receivePacketInfo = this.responsePacketBufferCurrent[i];
			// Once the overall budget is exceeded, every remaining packet is moved to the next
			// pass untouched, keeping its relative order.
			if (isAllExecTimeOver)
			{
				this.responsePacketBufferNext.Add(receivePacketInfo);
				continue;
			}
			NetManager.SystemPacketMeta systemPacketMeta;
			if (this.systemPacketMetaDictionary.TryGetValue(receivePacketInfo.type, out systemPacketMeta))
			{
				// The system budget only gates packets that have a system handler. A postponed
				// system packet skips the listeners too (continue), so it is seen once, in a later
				// pass. Non-system packets after it are still processed now, which means they can
				// be handled before it.
				if (this.packetExecRunTimer.ElapsedMilliseconds >= systemExecTimeLimit)
				{
					this.responsePacketBufferNext.Add(receivePacketInfo);
					continue;
				}
				// A throwing handler is logged and skipped so that one bad packet cannot stop the
				// rest of the frame. The listeners are still called for that packet below.
				try
				{
					systemPacketMeta.action(receivePacketInfo.type, receivePacketInfo.packet);
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
			}
			// Runs for every packet not postponed, whether or not it had a system handler. This
			// includes packets whose handler threw.
			if (this.packetRecieveListeners != null)
			{
				try
				{
					// This is a multicast call. If one subscriber throws, later subscribers in the
					// invocation list are not called for this packet. The exception is logged and
					// the loop moves on to the next packet.
					this.packetRecieveListeners(receivePacketInfo.type, receivePacketInfo.packet);
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
			}
			// Checked after the packet is fully processed, so the packet that crosses the limit is
			// never cut short. Only the packets after it are postponed.
			if (this.packetExecRunTimer.ElapsedMilliseconds >= allExecTimeLimit)
			{
				isAllExecTimeOver = true;
			}
		}
		// The current list is cleared before the swap because its contents have either been
		// handled or copied into the next list. After the swap, that empty list receives the next
		// round of postponements.
		this.responsePacketBufferCurrent.Clear();
		this.SwitchPacketBuffer();
		this.packetExecRunTimer.Stop();
	}

	/// <summary>
	/// Registered with no body. Error packets therefore count as system packets and are subject to
	/// the system time budget, but only the listeners act on them.
	/// </summary>
	private void ExcuteSystemPacketEvent_PACKET_TYPE_ERROR(PacketType packetType, ResponsePacket packet)
	{
	}

	/// <summary>
	/// Also the handler for COMMAND_INFO, so both types must arrive as CommandPacket. If they do
	/// not, the cast throws InvalidCastException, which the caller's try block logs.
	/// </summary>
	private void ExcuteSystemPacketEvent_PACKET_TYPE_COMMAND(PacketType packetType, ResponsePacket packet)
	{
		CommandPacket commandPacket = (CommandPacket)packet;
		// Splits on single spaces, so repeated spaces produce empty entries. For example, "give
		// 5" gives ["give", "", "5"], and an empty all_args gives one empty string. A null
		// all_args throws here, and the dispatcher catches and logs it.
		string[] args = commandPacket.all_args.Split(new char[]
		{
			' '
		});
		// The command name is passed separately from its arguments. Arguments keep their order as
		// they appeared in all_args.
		this.DoCommand(commandPacket.command, args);
	}
}
