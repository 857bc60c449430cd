/*
 * Gathers server time, housing level, owned item stacks and delivery recipe ids in sequence, then
 * picks the furniture categories the player can create from. The category setter must be assigned
 * before UpdateStart, because the final lookup filters by it together with the level, the time and
 * the owned item ids. Results are left in the properties, and dst is called once all requests and
 * the lookup are done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
public class CreateCategoryListAcquisition : IFurnitureCategoryListAcquisition, ICreateCategoryListAcquisition
{
  private MyRoomRecipeCategoryElement.CATEGORY m_category;
  private FurnitureCategoryBar.BarMetaData[] m_categories = new FurnitureCategoryBar.BarMetaData[0];
  private int m_housing_level = 1;
  private MyRoomRecipeElement.MaterialInfo[] m_items = new MyRoomRecipeElement.MaterialInfo[0];
  private int[] m_delivery_recipes = new int[0];

  public FurnitureCategoryBar.BarMetaData[] categories
  {
    get
    {
      return this.m_categories;
    }
  }

  public int housing_level
  {
    get
    {
      return this.m_housing_level;
    }
  }

  public MyRoomRecipeElement.MaterialInfo[] items
  {
    get
    {
      return this.m_items;
    }
  }

  public int[] delivery_recipes
  {
    get
    {
      return this.m_delivery_recipes;
    }
  }

  public MyRoomRecipeCategoryElement.CATEGORY category
  {
    set
    {
      this.m_category = value;
    }
  }

  public UnityEngine.Coroutine UpdateStart(System.Action dst)
  {
    return CommonUtilBase.StartCoroutine(this.UpdateTask(dst));
  }

  public IEnumerator UpdateTask(System.Action dst)
  {
    ConnectCounter.GetInstance().PlusCount();
    // Local time is only a fallback, used if the server time callback does not run.
    DateTime now_time = DateTime.Now;
    CompactDictionary<int, int> item_stacks = new CompactDictionary<int, int>();
    yield return CommonApi.GetServerTime(server_time => now_time = server_time);
    // Housing level is stored before the category lookup, which filters recipes by it; a failed
    // request keeps the previous level.
    yield return CommonApi.GetMyRoomBaseInfo((result, info) =>
    {
      if (result == ServerApiResult.GAMEAPIRESULT_OK)
        this.m_housing_level = info.HousingLevel;
    }, PlayerController.inst.fieldPlayer.playerNo);
    // Replaces the empty dictionary with the server's item stacks, which both items and the
    // category lookup are built from.
    yield return CommonApi.GetItemStacksStart(result => item_stacks = result);
    yield return CommonApi.GetMyRoomDeliveryInfo(response =>
    {
      MyRoomDeliveryInfo[] deliveryInfoArray = response.DeliveryInfoArray;
      int length = deliveryInfoArray.Length;
      this.m_delivery_recipes = new int[length];
      for (int index = 0; index < length; ++index)
        this.m_delivery_recipes[index] = deliveryInfoArray[index].RecipeId;
    });
    // Each stack's key becomes an item id for the lookup, and its key plus value form one material
    // entry, so items and itemIdList stay in the same order.
    List<MyRoomRecipeElement.MaterialInfo> materialInfoList = new List<MyRoomRecipeElement.MaterialInfo>(item_stacks.Count);
    List<int> itemIdList = new List<int>(item_stacks.Count);
    foreach (KeyValuePair<int, int> item_stack in GenericDictionaryExtention.GetEnumerable<int, int>(item_stacks))
    {
      materialInfoList.Add(new MyRoomRecipeElement.MaterialInfo(item_stack.Key, item_stack.Value));
      itemIdList.Add(item_stack.Key);
    }
    this.m_items = materialInfoList.ToArray();
    // Runs after every request has been awaited, so it sees the final housing level and server
    // time.
    MyRoomRecipeCategoryElement[] categoryElementArray = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeCategoryData.FindAll(this.m_housing_level, now_time, itemIdList.ToArray(), this.m_category);
    int categoryCount = categoryElementArray.Length;
    this.m_categories = new FurnitureCategoryBar.BarMetaData[categoryCount];
    for (int index = 0; index < categoryCount; ++index)
      this.m_categories[index] = new FurnitureCategoryBar.BarMetaData(categoryElementArray[index].id);
    // Lowered only here, after the whole sequence, matching the single increment at the start.
    ConnectCounter.GetInstance().MinusCount();
    dst();
  }
}
}
