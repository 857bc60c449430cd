/*
 * Tracks how many spins a limited gacha has left and raises onSpinChanged only when the count
 * moves between zero-or-less and positive.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PaidShop
{
	//---------------------------------------------------
	//回数制限のあるガチャの情報
	//---------------------------------------------------
	public class FreeGachaRemainData
	{
		private int _remainCount = 0;

		private SpinChangeEvent _onSpinChanged = new SpinChangeEvent();
		public virtual SpinChangeEvent onSpinChanged { get{ return this._onSpinChanged; } }

		//--------------------------------------------------------
		public FreeGachaRemainData(int remain)
		{
			this._remainCount = remain;
		}

		//--------------------------------------------------------
		public int remainCount
		{
			get { return this._remainCount; }
			set
			{
				bool prevRemain = (this._remainCount > 0);

				this._remainCount = value;

				// Only a crossing raises the event. For example, 3 to 2 raises nothing, 1 to 0
				// raises false, and 0 to 5 raises true. The constructor writes the field directly,
				// so it raises no event.
				if(prevRemain != (this._remainCount > 0))
				{
					this.onSpinChanged.Invoke(this._remainCount > 0);
				}
			}
		}

		public bool isRemaining
		{
			get { return this.remainCount > 0; }
		}

		//-------------------------------------------------
		public class SpinChangeEvent : UnityEvent<bool>
		{}
	}
}
