/*
 * Sells every furniture in the furnitures array in turn, one server request per item, as a
 * coroutine on the supplied MonoBehaviour. It then reports a single result to the callback.
 */
using System.Collections;
using System;

namespace GuildRoom
{
	public class FurnitureSaleManager : IFurnitureSaleManager
	{
		private UnityEngine.MonoBehaviour m_behaviour;

		private Furniture[] m_furnitures = new Furniture[0];

		public FurnitureSaleManager(UnityEngine.MonoBehaviour behaviour)
		{
			m_behaviour = behaviour;
		}

		public Furniture[] furnitures
		{
			get { return m_furnitures; }
			set { m_furnitures = value; }
		}

		public UnityEngine.Coroutine Sell(System.Action<ServerApiResult> dst)
		{
			return m_behaviour.StartCoroutine(SellTask(dst));
		}

		public IEnumerator SellTask(System.Action<ServerApiResult> dst)
		{
            // Starts at OK, so an empty array sends no request and reports OK.
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            ConnectCounter.GetInstance().PlusCount();
			// Copies the array reference, so assigning furnitures during the sale does not change
			// the items being looped over.
			Furniture[] furnitures = m_furnitures;
			for(int loop_count = 0; loop_count < furnitures.Length; ++loop_count)
			{
				Furniture furniture = furnitures[loop_count];

                object response = CommonApi.GuildRoomFirnitureSel(ret => { result = ret; }, furniture.uid);
                yield return response;
                // The first item the server refuses ends the sale with its result.
                if (result != ServerApiResult.GAMEAPIRESULT_OK)
                {
                    break;
                }
			}
            ConnectCounter.GetInstance().MinusCount();

            dst(result);
		}
	}
}
