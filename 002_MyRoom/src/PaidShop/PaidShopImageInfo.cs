/*
 * Describes one shop image: its path, kind, loaded texture, a reference count, and an event raised
 * with the texture when loading finishes.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PaidShop
{
	//---------------------------------------------------
	//ガチャやピックアップ画像の情報
	//---------------------------------------------------
	public class PaidShopImageInfo
	{
		//画像の種類
		public enum ImageType
		{
			Category,
			Banner,
			Icon,
		}

		//--------------------------------------------------------
		private FinishEvent _onLoadFinish = new FinishEvent();
		/// <summary>
		/// Created along with the object and never replaced, so listeners added before loading
		/// starts stay attached.
		/// </summary>
		public FinishEvent onLoadFinish { get { return this._onLoadFinish; } }
		public Texture2D texture { get; set; }
		public string path { get; set; }
		public ImageType type { get; set; }
		/// <summary>
		/// A plain counter; nothing in this class changes or checks it.
		/// </summary>
		public int refCount { get; set; }						//参照カウント

		//-------------------------------------------------
		public class FinishEvent : UnityEvent<Texture2D> {}
	}
}
