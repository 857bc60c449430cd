/*
 * Loads the furniture recipes shown for a category, with each recipe's material requirements and
 * delivered amounts. UpdateTask runs three server requests in turn: room base info for the housing
 * level, then item stacks, then delivery info. It passes the category, housing level, owned items
 * and recipe ids with deliveries to the recipe data's FindAll, and stores the bars built from the
 * matches in recipes before invoking the callback. UpdateStart runs it as a coroutine. Set
 * category before that, since it is read only after the requests finish. The connect counter rises
 * before the requests and falls just before the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
///<summary>
/// 家具加工一覧
///</summary>

namespace MyRoom
{
	public class RecipeListAcquisition : IRecipeListAcquisition
	{
		private int m_category;
		/// <summary>
		/// Starts empty so recipes is never null before the first update completes.
		/// </summary>
		private RecipeBar.BarMetaData[] m_recipes = new RecipeBar.BarMetaData[0];
		public RecipeListAcquisition ()
		{
		}
		public int category{
			get{return m_category;}
			set{m_category = value;}
		}
		public RecipeBar.BarMetaData[] recipes{
			get{return m_recipes;}
		}
		public Coroutine UpdateStart(System.Action dst)
		{
			return CommonUtilBase.StartCoroutine (UpdateTask (dst));
		}
		public IEnumerator UpdateTask(System.Action dst)
		{
			int[] delivery_infos;
			// Stays 1 unless the base info request succeeds.
			int housing_level = 1;
			CompactDictionary<int, int> item_stacks = new CompactDictionary<int, int> ();
			MyRoomDeliveryInfo[] delivery_infos_org=null;
			ConnectCounter.GetInstance ().PlusCount ();
			var work = CommonApi.GetMyRoomBaseInfo ((result,info)=>{
				if (result == ServerApiResult.GAMEAPIRESULT_OK) {
					housing_level = info.HousingLevel;
				}
			}
				, PlayerController.inst.fieldPlayer.playerNo
			);
			yield return work;

			var work1 = CommonApi.GetItemStacksStart ((result) => {
				item_stacks = result;
			});
			yield return work1;

			var work2 = CommonApi.GetMyRoomDeliveryInfo ((response) => {
				delivery_infos_org = response.DeliveryInfoArray;
			});
			yield return work2;

			delivery_infos = new int[delivery_infos_org.Length];
			for (int i = 0; i < delivery_infos_org.Length; i++) {
				delivery_infos [i] = delivery_infos_org [i].RecipeId;
			}

			//所持アイテムのリストアップ
			List<MyRoomRecipeElement.MaterialInfo> stacks = new List<MyRoomRecipeElement.MaterialInfo> (item_stacks.Count);
			foreach (var tmp in item_stacks) {
				stacks.Add (new MyRoomRecipeElement.MaterialInfo(tmp.Key, tmp.Value));
			}

			//作れる家具リストアップ
			MyRoomRecipeElement[] recipes = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData.FindAll (m_category, housing_level, stacks.ToArray(), delivery_infos);

			int size = recipes.Length;
			m_recipes = new RecipeBar.BarMetaData[size];
			for (int i = 0; i < size; i++) {
				var rec = recipes [i];
				MyRoomRecipeElement.MaterialInfo[] materials = rec.material_items;
				// Finds this recipe's server delivery entry; -1 means nothing has been delivered
				// yet.
				int delivery_index = System.Array.FindIndex (delivery_infos_org, info => info.RecipeId == rec.id);
				int material_count = rec.material_item_count;
				RecipeMaterialBar.BarMetaData[] material_infos = new RecipeMaterialBar.BarMetaData[material_count];
				MyRoomDeliveryInfo delivery_info;
				if (delivery_index >= 0) {
					delivery_info = delivery_infos_org [delivery_index];
				} else {
					// A recipe with no delivery entry gets a zero-filled amount array sized to its
					// materials, so AmountArray[j] always lines up with material j.
					delivery_info = new MyRoomDeliveryInfo (rec.id, new int[material_count]) ;
				}
				for (int  j= 0; j < material_count; j++) {
					var materialInfo = materials [j];
					material_infos [j] = new RecipeMaterialBar.BarMetaData (
						materialInfo.item_id
						, materialInfo.item_amount

						, delivery_info.AmountArray [j]
					);
				}
				m_recipes[i] = new RecipeBar.BarMetaData (rec.id, material_infos);
			}
			// Lowered only after the list is built, since the callback then reads recipes.
			ConnectCounter.GetInstance ().MinusCount ();
			dst ();
		}
	}
}
