/*
 * Looks up item numbers in the global item data and joins one text per found item, each followed
 * by a line break.
 */
using System;
using System.Text;
using UnityEngine;

namespace Torrelix {
    public class DataUtil {

        public static string ItemElementToNameString(params int[] itemNos) {
            // Reads jpName through the ItemElementBase cast.
            return ItemElementToString(item => ((ItemElementBase)item).jpName, itemNos);
        }

        public static string ItemElementToString(Func<ItemElement, string> action, params int[] itemNos) {

            var itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
            var sb = new StringBuilder();

            for (int i = 0; i < itemNos.Length; i++) {
                int itemNo = itemNos[i];
                var item = itemData.find(itemNo);

                // Unknown numbers are skipped silently; no numbers or no matches give an empty
                // string.
                if (item != null) {
                    sb.AppendLine(
                        action(item));
                }
            }

            return sb.ToString();
        }
    }
}
