/*
 * Builds a lookup of item evolution groups from the client recipe data, pairing each item number
 * with the base item number its evolution chain starts from. Create keeps only recipes that are
 * origin-checked, of EVOLVE type and permitted for the locale, then walks each chain backwards
 * from product to material. IsSameGroup and IsExistSameGroup then query the finished list by item
 * number.
 */
using System.Collections.Generic;

using UnityEngine;

public class ItemEvolutionGroupDefList : List<ItemEvolutionGroupDef> {
  public static ItemEvolutionGroupDefList Create(GlobalResources gr) {
    int i = (gr.clientRecipesData).element_count;
    var arr = (gr.clientRecipesData).elements;
    var dics = new CompactDictionary<int, ClientRecipesElement>(
      (gr.clientRecipesData).element_count);
    // The first pass maps each product item number to the first qualifying recipe that makes it,
    // so a later recipe with the same product is skipped.
    for (int j = 0; j < i; ++j) {
      var ele = arr[j];
      if (ele.is_origin_check == false) { continue; }
      if (ele.recipeType != ClientRecipesElement.RecipeType.EVOLVE) { continue; }
      if (ele.isPermitLocale == false) { continue; }
      if (dics.ContainsKey(ele.createProductInfos[0].item_no)) { continue; }
      dics.Add(ele.createProductInfos[0].item_no, ele);
    }
    var list = new ItemEvolutionGroupDefList();
    list.Capacity = dics.Count;
    for (int j = 0; j < i; ++j) {
      var ele = arr[j];
      if (ele.is_origin_check == false) { continue; }
      if (ele.recipeType != ClientRecipesElement.RecipeType.EVOLVE) { continue; }
      if (ele.isPermitLocale == false) { continue; }
      var ele_min = ele;
      ClientRecipesElement ele_prev;
      // Follows material to producing recipe until a material has no recipe; for A→B and B→C,
      // starting at the B→C recipe reaches A→B, whose material A ends the walk.
      while (dics.TryGetValue(ele_min.createMaterialInfos[0].item_no, out ele_prev)) {
        ele_min = ele_prev;
      }
      // Only the first recipe of a chain also adds its own material, so for A→B and B→C the
      // entries are (A,A), (B,A) and (C,A).
      if (ele == ele_min) {
        list.Add(new ItemEvolutionGroupDef(ele.createMaterialInfos[0].item_no,
          ele_min.createMaterialInfos[0].item_no));
      }
      list.Add(new ItemEvolutionGroupDef(ele.createProductInfos[0].item_no,
          ele_min.createMaterialInfos[0].item_no));
    }
    return list;
  }
  public static bool IsSameGroup(int item_no_a, int item_no_b,
      ItemEvolutionGroupDefList list) {
    var defA = list.Find(obj => obj.item_no == item_no_a);
    // A found entry whose base_item_no is zero or below makes the answer false.
    if (defA.base_item_no <= 0) { return false; }
    var defB = list.Find(obj => obj.item_no == item_no_b);
    if (defB.base_item_no <= 0) { return false; }
    return (defA.base_item_no == defB.base_item_no);
  }
  public static bool IsExistSameGroup(int item_no, ItemEvolutionGroupDefList list) {
    return list.FindIndex(obj => obj.item_no == item_no) >= 0;
  }
}
