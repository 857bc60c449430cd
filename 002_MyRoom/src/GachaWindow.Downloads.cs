/*
 * Rebuilds a gacha's banner images and loads its prize list, both as coroutines.
 * ResetGachaImgDownload discards the current image objects and atlases. It then matches the server
 * image list against the cached list by path and rev, and builds an atlas for each image from the
 * cache or from a fresh download. GachaGetPrize requests prize pages one after another, stops at
 * the first failed page, and saves the gacha data only when every page succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class GachaWindow : UiPanelControl
{
    public enum WindowMode
    {
        AvatarTop,
        GachaTop,
        Preview,
        LineUp,
        Default
    }

    private enum SexType
    {
        Man,
        Woman
    }

    /// <summary>
    /// Runs only after the manager's XML has loaded; otherwise it shows the failure label and ends
    /// without touching the current images.
    /// </summary>
    public IEnumerator ResetGachaImgDownload(int gacha_img_id)
    {
        if (!GachaWindowManager.inst.IsXmlLoadSuccess)
        {
            m_LoadFailedLabel.enabled = true;
            yield break;
        }

        // The old image objects and atlases are destroyed immediately and the lists cleared, so
        // the rebuild below starts from empty lists.
        foreach (var item in m_ImageList)
        {
            if (item != null)
            {
                DestroyImmediate(item.gameObject);
            }
        }
        m_ImageList.Clear();

        foreach (UIAtlas a in m_AtlasList)
        {
            if (a != null)
            {
                DestroyImmediate(a.gameObject);
            }
        }
        m_AtlasList.Clear();

        m_ImageScroll.ImageClear();

        string curLanguage = ACShopWindowManager.LanguageEndCode;

        // The cache directory is split by language code, and each image's path is appended to it
        // when reading or saving a file.
        string dir = Application.temporaryCachePath + IMG_CHACHE_PATH + curLanguage + "/" + GachaImgManager.IMG_CHACHE_TEMP_PATH;

        // The result of the false call is used as the server list and the result of the true call
        // as the cached list.
        GachaImage[] webImgs = this.GetGachaImageClass(gacha_img_id, false);
        GachaImage[] localImgs = this.GetGachaImageClass(gacha_img_id, true);

        if (webImgs != null && webImgs.Length > 0)
        {
            for (int i = 0; i < webImgs.Length; i++)
            {
                // A server image with no cached entry of the same path, or one whose rev differs,
                // is downloaded again rather than read from the cache.
                var localImg = localImgs != null ? Array.Find(localImgs, item => webImgs[i].path == item.path) : null;

                if (localImg == null || localImg.rev != webImgs[i].rev)
                {
                    // Entries with an empty path are skipped, so no atlas is built for them.
                    if (webImgs[i].path != string.Empty)
                    {
                        //サーバーのデータを最新バージョンにする
                        var currentUrl = string.Format(GachaImgManager.REMOTE_IMG_PATH, GameConstants.WebResURL, curLanguage, webImgs[i].path);

                        var wwwError = default(string);
                        Texture2D tex = null;
                        yield return WWWUtil.LoadWWW((error, texture) =>
                        {
                            wwwError = error;
                            tex = texture;
                        },
                        currentUrl,
                        new byte[1],
                        new Dictionary<string, string>(){
                            {GameConstants.NOSTRIP_KEY, GameConstants.NOSTRIP_VALUE}
                        },
                        30f,
                        6
                        );

                        // tex stays null when the download fails, so neither an atlas nor a cache
                        // file is created for that entry.
                        if (tex != null)
                        {
                            // The atlas index is the one-based position in the server list. The
                            // third entry gets 3 even if an earlier entry produced no atlas.
                            CreateAtlas(tex, gacha_img_id, i + 1);

                            //ローカルに保存
                            SaveImage(tex, dir + webImgs[i].path);
                            tex = null;
                        }
                    }
                }
                else
                {
                    // The revs match, so the cached file is tried first; if it cannot be loaded,
                    // the image is downloaded again and re-saved under the same path.
                    Texture2D tex = LoadChacheImage(dir + localImg.path);
                    if (tex != null)
                    {
                        CreateAtlas(tex, gacha_img_id, i + 1);
                        tex = null;
                    }
                    else
                    {
                        string path = localImg.path;
                        var targetImgUrl = string.Format(GachaImgManager.REMOTE_IMG_PATH, GameConstants.WebResURL, curLanguage, path);

                        var wwwError = default(string);
                        yield return WWWUtil.LoadWWW((error, texture) =>
                        {
                            wwwError = error;
                            tex = texture;
                        },
                                                        targetImgUrl,
                                                        new byte[1],
                                                        new Dictionary<string, string>(){ {GameConstants.NOSTRIP_KEY, GameConstants.NOSTRIP_VALUE} },
                                                        30f,
                                                        6
                                                       );

                        if (tex != null)
                        {
                            CreateAtlas(tex, gacha_img_id, i + 1);

                            //ローカルに保存
                            SaveImage(tex, dir + path);
                            tex = null;
                        }
                    }
                }
            }

            // Runs after every entry has been tried, even if some of the images failed.
            GachaImageCreate();
        }
        else
        {
            // A null or empty server list counts as a load failure.
            m_LoadFailedLabel.enabled = true;
        }
    }

    /// <summary>
    /// Reports through result: false if any page fails, true after the data has been saved.
    /// </summary>
    IEnumerator GachaGetPrize(Action<bool> result)
    {
        int pageCount = 0;
        bool isAll = false;
        if (m_GachaDetailInfo.gacha_prize_count > 0)
        {
            // A count exactly equal to PRIZE_COUNT_PAGE_MAX takes the paged branch. For example,
            // 20 prizes with a page size of 20 gives one page, requested without isAll.
            if (m_GachaDetailInfo.gacha_prize_count < PRIZE_COUNT_PAGE_MAX)
            {
                isAll = true;
                pageCount = 1;
            }
            else
            {
                pageCount = Mathf.CeilToInt((float)m_GachaDetailInfo.gacha_prize_count / (float)PRIZE_COUNT_PAGE_MAX);
            }
        }

        bool isFaild = false;
        // pageCount is the number of prize pages to request. Example: 45 prizes with a page size of
        // 20 gives CeilToInt(2.25) = 3 pages. A count below the page size uses one page fetched
        // with isAll set, and a count of zero or less makes no request and saves at once.
        for (int i = 1; i <= pageCount; i++)
        {
            // After a failed page, no later pages are requested.
            if (isFaild)
            {
                break;
            }

            // Each page is awaited before the next request is made, and the one-based page number
            // goes with isAll to the request.
            yield return GachaWindowManager.GetGachaPrizeList((info, res) =>
            {
                if (info != null && res)
                {
                    // With isAll set, or on the first page, the list is cleared before the page is
                    // added, so a repeated fetch replaces the prizes instead of appending
                    // duplicates. Later pages append in page order.
                    if (m_GachaDetailInfo.gacha_prize == null)
                        m_GachaDetailInfo.gacha_prize = new List<GachaPrize>();
                    else if (isAll || i == 1)
                        m_GachaDetailInfo.gacha_prize.Clear();
                    m_GachaDetailInfo.gacha_prize.AddRange(info);
                }
                else
                {
                    isFaild = true;
                }
            }, m_GachaDetailInfo.gacha_id, i, isAll, this);
        }

        if (isFaild)
        {
            result(false);
            yield break;
        }

        // Also reached when pageCount is zero, so data is saved even though no prize request was
        // made.
        GachaWindowManager.inst.SaveGachaData();
        result(true);
    }
}
