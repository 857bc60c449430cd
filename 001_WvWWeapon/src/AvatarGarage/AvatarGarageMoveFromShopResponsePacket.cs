/*
 * Decodes a result code and, when bytes follow it, success and failure counts; ShowMemberInfo logs
 * all three.
 */
using UnityEngine;

namespace AvatarGarage
{
	public class AvatarGarageMoveFromShopResponsePacket : ResponsePacket
	{
		private ServerApiResult result;

		private int successCount;

		private int failedCount;

		public ServerApiResult Result => result;

		public int SuccessCount => successCount;

		public int FailedCount => failedCount;

		public AvatarGarageMoveFromShopResponsePacket()
		{
		}

		public override bool ReadResponse(BinaryInputStream response)
		{
			result = (ServerApiResult)response.ReadInt();
			// A response holding only the result skips both reads, leaving SuccessCount and
			// FailedCount at their default zero.
			if (!response.EndOfStream())
			{
				successCount = response.ReadInt();
				failedCount = response.ReadInt();
			}
			return true;
		}

		public void ShowMemberInfo()
		{
			Debug.Log((object)("AvatarGarageMoveFromShop result:" + Result + " SuccessCount:" + SuccessCount + " FailedCount:" + FailedCount));
		}
	}
}
