/*
 * Builds the list of furniture crafting categories that can be used now. UpdateCategoriesTask
 * fetches the category ids, then the server time. It matches each id against the local category
 * table, then drops entries that have not started or have already ended before invoking the
 * callback. categories returns a copy of the list, so callers cannot change it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	// 家具制作カテゴリ管理クラス.
	public class FurnitureCreateCategoryManager: IFurnitureCreateCategoryManager
	{
		// IFurnitureCreateCategoryManager として公開している分には垂直統合にならない.


		// 家具制作カテゴリのリスト.
		private List<CategoryBar.BarMetaData> m_categories = new List<CategoryBar.BarMetaData>();


		// 家具制作カテゴリのリスト.
		public CategoryBar.BarMetaData[] categories
		{
			get
			{
				return m_categories.ToArray();
			}
		}


		// カテゴリ一覧取得.
		public Coroutine UpdateCategories(System.Action dst)
		{
			return CommonUtilBase.StartCoroutine(this.UpdateCategoriesTask(dst));
		}
		private IEnumerator UpdateCategoriesTask(System.Action dst)
		{
			// デフォルト設定.
			int[] category_ids = null;

			// カテゴリリスト取得.
			ConnectCounter.GetInstance().PlusCount();
			yield return CommonApi.GuildRoomHouseCreateCategoryGet((GuildRoomHouseCreateCategoryGetResponsePacket response) =>
			{
				category_ids = response.category_list;
			});

			// サーバ時刻.
			System.DateTime server_time = System.DateTime.Now;
			yield return CommonApi.GetServerTime((System.DateTime response) =>
			{
				server_time = response;
			});

			// 現地時刻.
			System.DateTime now_time = System.DateTime.Now;

			m_categories.Clear();
			// Walking the ids backwards adds them to the list in reverse of the server's order;
			// ids missing from the table are skipped.
			for (var i = category_ids.Length - 1; i >= 0; --i)
			{
				var data = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseCategoryData.Find(category_ids[i]);
				if (data == null)
				{
					continue;
				}
				var meta_data = new CategoryBar.BarMetaData();
				meta_data.element = data;
				if (data.end_date.HasValue)
				{
					// The time left until end_date on the server clock is added to local time, so
					// it can be checked against the local clock; e.g. server 12:00, end 15:00,
					// local 11:50 gives 14:50.
					meta_data.finish_time = now_time + (data.end_date.Value - server_time);
				}
				m_categories.Add(meta_data);
			}

			// 提供終了のものを排除.
			m_categories.RemoveAll((CategoryBar.BarMetaData meta_data) =>
			{
				// データがない.
				if (meta_data.element == null)
				{
					return true;
				}

				// 提供開始前.
				if (meta_data.element.start_date.HasValue && meta_data.element.start_date.Value > server_time)
				{
					return true;
				}

				// 提供終了日を過ぎている.
				if (meta_data.finish_time.HasValue && meta_data.finish_time.Value <= now_time)
				{
					return true;
				}

				return false;
			});

			ConnectCounter.GetInstance().MinusCount();
			dst.Invoke();
		}
	}
}
