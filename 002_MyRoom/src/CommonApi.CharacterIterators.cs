/*
 * Adds a character over the network as a coroutine-style enumerator. It starts authentication,
 * sends a ChrAddRequestPacket built from its fields, captures the reply, then ends authentication
 * only if the manager was not already logged in, and passes the reply to a callback.
 * ChangeStageIterator declares the same kind of state fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public partial class CommonApi : CommonUtil
{
	private sealed class ChangeChrIterator : IEnumerator, IEnumerator<object>, IDisposable
	{
		internal int sexNo;

		internal int faceNo;

		internal int hairType;

		internal int hairColorNo;

		internal int bodyColorNo;

		internal int jobNo;

		internal int setNo;

		internal NetManager network;

		internal bool wasLogin;

		internal string name;

		internal Action<ChrAddResponsePacket> act;

		internal object current;

		internal bool disposing;

		internal int state;

		private ChangeChrStorey storey;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[DebuggerHidden]
		public ChangeChrIterator()
		{
		}

		public bool MoveNext()
		{
			uint currentState = (uint)state;
			// Resetting to -1 first means any later call after the last step returns false.
			state = -1;
			switch (currentState)
			{
			case 0u:
				network = (NetManager)UnityEngine.Object.FindObjectOfType(typeof(NetManager));
				wasLogin = network.isLogin;
				storey = new ChangeChrStorey();
				current = network.StartAuth();
				// If disposed while suspended, state stays -1, so the next MoveNext does nothing.
				if (!disposing)
				{
					state = 1;
				}
				return true;
			case 1u:
				// The response stays null unless OnResponse ran before step 2, and act then
				// receives null.
				storey.response = null;
				current = network.ExchangePacket<ChrAddResponsePacket>(storey.OnResponse, new ChrAddRequestPacket(name, sexNo, hairType, hairColorNo, bodyColorNo, jobNo, faceNo, setNo));
				if (!disposing)
				{
					state = 2;
				}
				return true;
			case 2u:
				// EndAuth is called only if this iterator's own StartAuth began the session.
				if (!wasLogin)
				{
					network.EndAuth();
				}
				act(storey.response);
				state = -1;
				break;
			}
			return false;
		}

		[DebuggerHidden]
		public void Dispose()
		{
			disposing = true;
			state = -1;
		}

		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}

		private sealed class ChangeChrStorey
		{
			internal ChrAddResponsePacket response;

			internal void OnResponse(ChrAddResponsePacket obj)
			{
				response = obj;
			}
		}
	}

	private sealed partial class ChangeStageIterator
	{
		internal int playerNo;

		internal NetManager network;

		internal bool wasLogin;

		internal Action<PacketResult> act;

		internal object current;

		internal bool disposing;

		internal int state;

		[DebuggerHidden]
		public ChangeStageIterator()
		{
		}
	}
}
