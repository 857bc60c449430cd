/*
 * Holds a player index, a player info array and sexNo together.
 */
using UnityEngine;

namespace PaidShop
{
	public class AvatarPreviewPack
	{
		public int playerIndex { get; set; }
		public PlayerInfo[] playerInfo { get; set; }
		public int sexNo { get; set; }
	}
}
