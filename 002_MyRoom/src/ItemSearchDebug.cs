/*
 * Draws an immediate-mode debug panel that finds items in the global item table and grants them by
 * sending a system chat command. OnGUI_Draw lays out a fixed area with a two-page switcher and
 * hands the same layout sizes to Page1 or Page2. Page1 selects one item, either by ID or by the
 * first name match, and grants a typed count. Page2 lists every name match, 20 rows per page,
 * inside a scroll view. Search text, the selected item, the result list and the page indices live
 * in fields so they survive the repeated GUI passes, and Clear resets most of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSearchDebug : MonoBehaviour
{
    /// <summary>
    /// Clamped to 0..pageIndexMax by the arrow buttons, so the switch below only ever reaches case
    /// 0 or 1.
    /// </summary>
    int pageIndex = 0;
    const int pageIndexMax = 1;

    string itemText = string.Empty;
    string itemIdText = string.Empty;
    /// <summary>
    /// The text field is edited freely, but itemCount is parsed from it only when the grant button
    /// is pressed, so the search clamps compare against the last parsed count.
    /// </summary>
    string itemCountText = "1";
    int itemId;
    int itemCount = 1;

    /// <summary>
    /// The item Page1 has selected; its count row and grant button are drawn only while this is
    /// non-null.
    /// </summary>
    ItemElement itemEle = null;

    /// <summary>
    /// Page2's search results; listPageIndex picks which window of listMaxCount rows is shown.
    /// </summary>
    List<ItemElement> foundElements = new List<ItemElement>();
    int listPageIndex = 0;
    const int listMaxCount = 20;
    Vector2 scrollPosition = Vector2.zero;

    public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
    {
        int pageCntMax = 4;
        // Centers the width of four buttons plus three margins on cx, e.g. cx=500, bw=100, bm=10
        // gives x=500-(400+30)/2=285, while the area itself is bw*6 wide and bh*12 tall.
        Rect rect = new Rect(cx - (bw * pageCntMax + bm * ((pageCntMax) - 1)) / 2, wy, bw * 6, bh * 12);

        GUILayout.BeginArea(rect);
        GUILayout.BeginHorizontal();

        if (GUILayout.Button(string.Format("前ﾍﾟｰｼﾞ"), GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            pageIndex--;
            if (pageIndex < 0)
            {
                pageIndex = 0;
            }
        }

        // Drawn as a button only to show a 1-based label such as 1/2; its click result is ignored.
        GUILayout.Button(string.Concat("ﾍﾟｰｼﾞ", pageIndex + 1, "/", pageIndexMax + 1), GUILayout.Width(bw * 2), GUILayout.Height(bh));

        if (GUILayout.Button(string.Format("次ﾍﾟｰｼﾞ"), GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            pageIndex++;
            if (pageIndex > pageIndexMax)
            {
                pageIndex = pageIndexMax;
            }
        }

        GUILayout.EndHorizontal();

        switch (pageIndex)
        {
            case 0:
                Page1(cx, bw, bm, bh, wy);
                break;
            case 1:
                Page2(cx, bw, bm, bh, wy);
                break;
            default:
                break;
        }

        GUILayout.EndArea();
    }

    public void Page1(float cx, float bw, float bm, float bh, float wy)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Button(string.Format("ID"), GUILayout.Width(bw), GUILayout.Height(bh));
        itemIdText = GUILayout.TextField(itemIdText, GUILayout.Width(bw), GUILayout.Height(bh));
        if (GUILayout.Button(string.Format("idで検索"), GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            // Empty or non-numeric text becomes 0 and negatives are raised to 0 before the lookup.
            if (!int.TryParse(itemIdText, out itemId))
            {
                itemId = 0;
            }
            itemId = Mathf.Max(0, itemId);
            itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemId);

            if (itemEle != null)
            {
                itemText = itemEle.jpName;
                // Lowers only the count text to the item's stack limit, e.g. a last count of 99
                // with maxStack 10 sets the field to 10 while itemCount stays 99.
                if (itemCount > itemEle.maxStack)
                {
                    itemCountText = itemEle.maxStack.ToString();
                }
            }
            else
            {
                itemText = string.Empty;
            }
        }
        if (GUILayout.Button(string.Format("クリア"), GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            Clear();
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Button(string.Format("名前"), GUILayout.Width(bw), GUILayout.Height(bh));
        itemText = GUILayout.TextField(itemText, GUILayout.Width(bw), GUILayout.Height(bh));
        if (GUILayout.Button(string.Format("検索"), GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            // Substring match on jpName, so an empty name matches every item; Page1 keeps only the
            // first match.
            List<ItemElement> findEle = GlobalResources.GLOBAL_RESOURCES.itemData.FindAll((item) =>
            {
                return item.jpName.Contains(itemText);
            });

            if (findEle.Count > 0)
            {
                itemEle = findEle[0];
                itemIdText = itemEle.itemNo.ToString();
                itemText = itemEle.jpName;
                if (itemCount > itemEle.maxStack)
                {
                    itemCountText = itemEle.maxStack.ToString();
                }
            }
            else
            {
                // A miss drops the selection and the ID text but keeps the typed name for editing.
                itemEle = null;
                itemIdText = string.Empty;
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (itemEle != null)
        {
            GUILayout.Button(string.Format("個数"), GUILayout.Width(bw), GUILayout.Height(bh));
            itemCountText = GUILayout.TextField(itemCountText, GUILayout.Width(bw), GUILayout.Height(bh));
            if (GUILayout.Button(string.Format("付与"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // Grants only when the text parses to a positive number; zero or negative values
                // do nothing, and unparseable text is reset to 0. The count is not clamped to
                // maxStack here.
                if (int.TryParse(itemCountText, out itemCount))
                {
                    if (itemCount > 0)
                    {
                        CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/item mng add {0} {1}", itemEle.itemNo, itemCount));
                    }
                }
                else
                {
                    itemCount = 0;
                    itemCountText = itemCount.ToString();
                }
            }
        }
        GUILayout.EndHorizontal();
    }

    public void Page2(float cx, float bw, float bm, float bh, float wy)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Button(string.Format("名前"), GUILayout.Width(bw), GUILayout.Height(bh));
        itemText = GUILayout.TextField(itemText, GUILayout.Width(bw), GUILayout.Height(bh));
        if (GUILayout.Button(string.Format("検索"), GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            // Unlike Page1, every match is kept, and the view returns to the first page and the
            // top of the scroll.
            foundElements = GlobalResources.GLOBAL_RESOURCES.itemData.FindAll((item) =>
            {
                return item.jpName.Contains(itemText);
            });
            listPageIndex = 0;
            scrollPosition = Vector2.zero;
        }

        if (GUILayout.Button(string.Format("クリア"), GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            Clear();
        }
        GUILayout.EndHorizontal();

        int cnt = 0;
        int listEleNumMax = 0;
        const int displayItemMax = listMaxCount;

        // Narrows the scrollbar and its thumb to a third of a button width; assigning them to
        // GUI.skin changes the shared skin for later drawing as well.
        GUIStyle scrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
        GUIStyle thumbStyle;

        scrollbarStyle.fixedWidth = bw / 3f;

        thumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);
        thumbStyle.fixedWidth = scrollbarStyle.fixedWidth;

        GUI.skin.verticalScrollbar = scrollbarStyle;
        GUI.skin.verticalScrollbarThumb = thumbStyle;

        // List rows use half the button height; bh is doubled back after the scroll view so the
        // pager buttons are full size.
        bh /= 2;
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(bw * 4.6f), GUILayout.Height(bh * 8));

        // Page count is the result count divided by the page size, rounded up, so 45 results give
        // 3 pages, 40 give 2, and an empty search still shows one page.
        listEleNumMax = Mathf.Max(1, (foundElements.Count + displayItemMax - 1) / displayItemMax);

        {
            cnt = 0;

            // Always lays out 20 rows, leaving rows past the end empty, e.g. 45 results on page
            // index 2 cover indices 40 to 59 and fill only 40 to 44.
            while (cnt < displayItemMax)
            {
                GUILayout.BeginHorizontal();

                int itemIdx = cnt + listPageIndex * displayItemMax;

                if (itemIdx < foundElements.Count)
                {
                    ItemElement item = foundElements[itemIdx];

                    GUILayout.TextField(item.itemNo.ToString(), GUILayout.Width(bw), GUILayout.Height(bh));
                    GUILayout.TextField(item.jpName, GUILayout.Width(bw), GUILayout.Height(bh));
                    if (GUILayout.Button(string.Format("付与"), GUILayout.Width(bw), GUILayout.Height(bh)))
                    {
                        // Sends no count, while the next button sends the item's maxStack.
                        CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/item mng add {0}", item.itemNo));
                    }
                    if (GUILayout.Button(string.Format("付与数MAX"), GUILayout.Width(bw), GUILayout.Height(bh)))
                    {
                        CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/item mng add {0} {1}", item.itemNo, item.maxStack));
                    }
                }

                GUILayout.EndHorizontal();

                cnt++;
            }
        }

        GUILayout.EndScrollView();
        bh *= 2;

        // The pager appears only when the results need more than one page.
        if (listEleNumMax > 1)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Format("前ページ"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                listPageIndex--;
                if (listPageIndex < 0)
                {
                    listPageIndex = 0;
                }
                scrollPosition = Vector2.zero;
            }

            GUILayout.Button(string.Format("{0}ﾍﾟｰｼﾞ/{1}ﾍﾟｰｼﾞ", listPageIndex + 1, listEleNumMax), GUILayout.Width(bw * 2), GUILayout.Height(bh));

            if (GUILayout.Button(string.Format("次ページ"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                listPageIndex++;
                // Keeps the index on the last page, e.g. 3 pages cap it at 2.
                if (listPageIndex >= listEleNumMax)
                {
                    listPageIndex = listEleNumMax - 1;
                }
                scrollPosition = Vector2.zero;
            }
            GUILayout.EndHorizontal();
        }
    }

    /// <summary>
    /// Resets search state for both pages; itemCountText and scrollPosition are left as they are.
    /// </summary>
    void Clear()
    {
        itemText = string.Empty;
        itemIdText = string.Empty;
        itemId = 0;
        itemCount = 1;
        itemEle = null;
        foundElements.Clear();
        listPageIndex = 0;
    }
}
