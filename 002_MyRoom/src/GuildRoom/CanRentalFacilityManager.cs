/*
 * Fetches the facilities the guild can open and pairs each id with the exp at the same index,
 * passing the resulting Facility array to the callback.
 */
using UnityEngine;

namespace GuildRoom
{
	// 開放可能施設リスト取得クラス.
	public class CanRentalFacilityManager: ICanRentalFacilityManager
	{
		// 開放施設取得.
		public Coroutine GetCanRentalFacility(System.Action<Facility[]> dst)
		{
			// 開放施設.
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GuildRoomFacilityEnableRental((int[] ids, int[] exps) =>
			{
				ConnectCounter.GetInstance().MinusCount();

				Facility[] result = new Facility[ids.Length];
				// result[i] always comes from ids[i] and exps[i]; the reverse loop changes only
				// the fill order.
				for (var i = result.Length - 1; i >= 0; --i)
				{
					result[i] = new Facility
					{
						id = ids[i],
						exp = exps[i],
					};
				}

				dst.Invoke(result);
			});
		}
	}
}
