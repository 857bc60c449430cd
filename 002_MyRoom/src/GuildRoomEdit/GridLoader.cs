/*
 * Downloads each grid texture listed in the furniture data and turns it into furniture grids. The
 * caller's callback runs once, after the last download has been handled, or at once when there is
 * nothing to load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using GuildRoom;
using System;

namespace GuildRoomEdit
{
    //グリッドのテクスチャを読み込んで家具データに反映させます
    public class GridLoader
    {
        public void LoadGridStart(Action dst)
        {
            //テクスチャファイルリストを参照する
            FurnitureData furniture_data = GlobalResources.GLOBAL_RESOURCES.furnitureData;
            List<string> paths =new List<string>(furniture_data.grid_paths.Keys);

            // With no paths no download callback would ever run, so dst is called here directly.
            if (paths.Count == 0)
            {
                dst();
                return;
            }

            //コルーチンスタート
            for(int i= 0; i < paths.Count; i++ )
            {
                // Raised for each request before it starts, so the count reaches zero only after
                // the last callback.
                furniture_data.grid_loading_count++;

                // Copied into a loop-local variable so that each callback gets its own path.
                string path = paths[i];

                AssetBundleManager.inst.StartCoroutine(WWWUtil.LoadWWW((string error_message, byte[] bytes) =>
                {
                    // LoadImage replaces the 1x1 size with the image's real size.
                    Texture2D texture = new Texture2D(1, 1);
                    ImageConversion.LoadImage(texture, bytes);

                    //テクスチャをロードして、
                    furniture_data.SetGridFromTexture2D(path, texture);

                    furniture_data.grid_loading_count--;

                    if(furniture_data.grid_loading_count == 0)
                    {
                        dst();
                    }
                }, AssetBundleManager.inst.getBaseUrl() + path, null, null, 30f, 6));
            }
        }
    }
}
