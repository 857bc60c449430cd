/*
 * Plays a gacha reveal sequence on the background layer and then hands off to the result window.
 * Create builds a host object holding the purchase info and a result callback, Awake points the UI
 * camera at the background layer and builds an NGUI root, and Start loads the map and effect
 * prefabs before either calling Init or falling back to the result window on the normal UI root.
 * Start must run before Init, because Init reads isRare and maxRarePrize, which Start sets.
 * EventStart reacts to step indices: it shows or removes a tap prompt, spawns the chest effect and
 * item frame, and opens the result window. Closing that window reports YES and destroys the
 * manager, and OnDestroy then removes the map and root and restores the camera to the UI layer.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// ガチャ演出管理クラス
/// </summary>
public class GachaEventManager : MonoBehaviour
{
    GameObject mapObject; // マップ
    GameObject chestNormalObj; // 通常時の宝箱オブジェクト
    GameObject chestRareObj; // レア物演出時の宝箱オブジェクト
    GachaEventComponentManager eveCompMana; // 演出制御を管理するクラス
    GachaPurchaseInfo purchaseInfo; // ガチャ実行時の情報
    UISprite pushSprite; // クリック促し画像
    /// <summary>
    /// Set in Start to true when any prize has rare 3 or more; Init and Start use it to choose the
    /// rare chest animations and the rare effect.
    /// </summary>
    bool isRare; // このガチャでレア物が排出されたか
    GameObject gachaRootObj; // ガチャオブジェクトの根元
    ItemElement productItemEle; // 取ったもののアイテム情報
    Object chestEffectPref; // 宝箱が現れた時の演出用プレハブ

    /// <summary>
    /// The first prize with the highest rare value, because the comparison is strict; for rares [2,
    /// 4, 4] it is the first 4.
    /// </summary>
    GachaProductObtain maxRarePrize; // レアボーナスが出た時用
    /// <summary>
    /// Called with YES when the result window closes, just before this manager destroys itself.
    /// </summary>
    System.Action<GameConstants.WindowResult> result;

    #region パス群
    // マップ
    readonly string MAP_RESOUSE_PATH = "Event/16042/Maps/ManekiDX_Map_Sakuriyu_GachaEV.prefab";
    // ガチャ時エフェクト
    readonly string NORMAL_EFFECT_PATH = GameConstants.RESOURCE_PATH_EFFECT + "Maneki" + GameConstants.RESOURCE_PATH_SLASH + "Others" + GameConstants.RESOURCE_PATH_SLASH + "ef_e_maneki_gasha_normal.prefab";
    // レア物取得時エフェクト
    readonly string RARE_EFFECT_PATH = GameConstants.RESOURCE_PATH_EFFECT + "Maneki" + GameConstants.RESOURCE_PATH_SLASH + "Others" + GameConstants.RESOURCE_PATH_SLASH + "ef_e_maneki_gasha_rare.prefab";
    // 通常時に出てくる宝箱が止まるアニメーション名
    readonly string CHEST_STOP_NORMAL = "ObjShow_2_Stop";
    // レアな宝箱が止まるアニメーション名
    readonly string CHEST_STOP_RARE = "ObjShow_3_Stop";
    // 宝箱が開く演出のアニメーションここから
    readonly string CHEST_OPEN_NORMAL = "ObjOpen_1_000";
    readonly string CHEST_OPEN_RARE = "ObjOpen_10";
    #endregion

    /// <summary>
    /// ガチャイベントクラスの生成
    /// </summary>
    /// <param name="res">結果</param>
    /// <param name="info">景品情報</param>
    /// <returns></returns>
    public static GachaEventManager Create(System.Action<GameConstants.WindowResult> res, GachaPurchaseInfo info)
    {
        // AddComponent calls Awake at once, but Start runs later, so result and purchaseInfo are
        // already set when Start reads them.
        var gameObj = new GameObject("GachaProductionManager");
        var eveMana = gameObj.AddComponent<GachaEventManager>();
        eveMana.result = res;
        eveMana.purchaseInfo = info;
        return eveMana;
    }

    /// <summary>
    /// ガチャ演出時初期化
    /// </summary>
    private void Init()
    {
        // Event 1 gets the chest stop animation and event 2 gets the target chest and open
        // animation; the normal values are written first and replaced when isRare is set.
        eveCompMana = GameObject.Find("GachaEventComponentManager").GetComponent<GachaEventComponentManager>();
        if (eveCompMana == null)
        {
            return;
        }
        mapObject.transform.position = new Vector3(0, -1000, 0);
        eveCompMana.SetEventSendObject(gameObject, "EnterPushSprite");
        chestNormalObj = GameObject.Find("ChestObj_Normal");
        chestRareObj = GameObject.Find("ChestObj_Rare");
        // マップ上の宝箱オブジェクトをセット
        eveCompMana.eventClassArray[1].actionDataArray[0].animationName = CHEST_STOP_NORMAL;

        // If the best prize is not in local item data, it is fetched by product_id in a coroutine,
        // so productItemEle can still be null when step 3 runs, and step 3 then uses a default
        // sprite.
        var itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(maxRarePrize.game_id);
        if (isRare) // treasure_typeが3以上じゃったらここに来るように
        {
            eveCompMana.eventClassArray[1].actionDataArray[0].animationName = CHEST_STOP_RARE;
            eveCompMana.eventClassArray[2].actionDataArray[0].targetObject = chestRareObj;
            eveCompMana.eventClassArray[2].actionDataArray[0].animationName = CHEST_OPEN_RARE;
        }
        else
        {
            eveCompMana.eventClassArray[2].actionDataArray[0].targetObject = chestNormalObj;
            eveCompMana.eventClassArray[2].actionDataArray[0].animationName = CHEST_OPEN_NORMAL;
        }
        if (itemEle != null)
        {
            productItemEle = itemEle;
        }
        else
        {
            GetShopItemDetailInfo((r_ele) =>
            {
                productItemEle = r_ele;
            }, maxRarePrize.product_id);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // A bit mask for the background layer alone limits both rendering and input to that layer
        // until OnDestroy restores the UI layer.
        UICamera.currentCamera.cullingMask = 1 << TorrelixLayerMask.inst.BACKGROUND;
        UICamera.currentCamera.GetComponent<UICamera>().eventReceiverMask = 1 << TorrelixLayerMask.inst.BACKGROUND;

        // Root for the tap prompt; it sits on the background layer so the narrowed camera renders
        // it.
        gachaRootObj = new GameObject("GameObject");
        gachaRootObj.layer = TorrelixLayerMask.inst.BACKGROUND;
        var rootObj = gachaRootObj.AddComponent<UIRoot>();
        rootObj.manualHeight = 800;
        rootObj.minimumHeight = 320;
        rootObj.maximumHeight = 1536;
        gachaRootObj.AddComponent<UIPanel>();
    }

    /// <summary>
    /// Prefabロード
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
        yield return null;

        // The connect dialog stays up across both loads and is removed further down whether or not
        // they succeed.
        CommonUtilBase.CreateConnectDialog();

        Object currentPrefab = null;

        // On a load error the callback returns early, so currentPrefab stays null and Start falls
        // back to the plain result window.
        yield return AssetBundleManager.LoadResourceStart((e, go) =>
        {
            if (e != null)
            {
                return;
            }
            currentPrefab = go;
        }, MAP_RESOUSE_PATH);

        if (currentPrefab != null)
        {
            var purchaseGacha = purchaseInfo.gacha_prize;
            isRare = false;
            // Starts from the first prize and keeps any later prize with a strictly higher rare
            // value.
            maxRarePrize = purchaseGacha[0];
            foreach (var pur in purchaseGacha)
            {
                if (pur.rare >= 3)
                {
                    isRare = true;
                }

                if (maxRarePrize.rare < pur.rare)
                {
                    maxRarePrize = pur;
                }
            }

            string path;
            if (isRare)
            {
                path = RARE_EFFECT_PATH;
            }
            else
            {
                path = NORMAL_EFFECT_PATH;
            }

            // The effect is loaded only when the map loaded; if this load fails, chestEffectPref
            // stays null and step 3 skips the effect.
            yield return AssetBundleManager.LoadResourceStart((e, go) =>
            {
                if (e != null)
                {
                    return;
                }
                chestEffectPref = go;
            }, path);
        }

        CommonUtilBase.DeleteConnectDialog();

        if (currentPrefab != null)
        {
            mapObject = (GameObject)Instantiate(currentPrefab);
            Init();
        }
        else
        {
            // Without a map, no sequence plays and the result window opens on the regular UI root.
            GachaResultCreate(GameConstants.UI_ROOT_PATH);
        }
    }

    // 演出開始
    private void EventStart(int startIndex)
    {
        // Index 0 shows the prompt, 1 removes it, 3 spawns the effect and item frame, and 4 opens
        // the result window; any other index does nothing.
        switch (startIndex)
        {
            case 0:
                {
                    pushSprite = PushSpriteCreate();
                    pushSprite.enabled = true;
                    break;
                }
            case 1:
                {
                    if (pushSprite != null)
                    {
                        Destroy(pushSprite.gameObject);
                    }
                    break;
                }
            case 3:
                {
                    if (chestEffectPref != null)
                    {
                        var effObj = (GameObject)Instantiate(chestEffectPref);
                        effObj.transform.localPosition = new Vector3(0, 2.9f, 8);
                        // localPosition is set while the object has no parent, and assigning
                        // parent keeps that world position.
                        effObj.transform.parent = mapObject.transform;
                        NGUITools.SetLayer(effObj, TorrelixLayerMask.inst.BACKGROUND);
                    }

                    // The frame's back sprite shows the prize icon, and the border is shown only
                    // for some item kinds.
                    var frame_back = CommonApiBase.CreateUi(string.Empty, "other_community_0.unity3d/gacha_frame_back");
                    NGUITools.SetLayer(frame_back, TorrelixLayerMask.inst.BACKGROUND);
                    var spr_back = frame_back.transform.Find("gacha_frame_back").GetComponent<UISprite>();
                    var spr_border = frame_back.transform.Find("gacha_frame_border").GetComponent<UISprite>();

                    // アイテム背景アトラスのセット
                    if (productItemEle == null)
                    {
                        // Fallback when the item info could not be found locally or fetched.
                        spr_back.atlas = AtlasResources.inst.item_atlas1;
                        spr_back.spriteName = "Item_ptr_2";
                        spr_border.enabled = false;
                    }
                    else
                    {
                        AtlasResources.inst.SetItemSpriteAtlas(spr_back, productItemEle.iconPath);
                        // The border is enabled only for itemKind 6 or 7.
                        if (productItemEle.itemKind == 6 || productItemEle.itemKind == 7)
                        {
                            spr_border.enabled = true;
                        }
                        else
                        {
                            spr_border.enabled = false;
                        }
                    }
                    break;
                }
            case 4:
                {
                    // Parented under "Ura/Canvas" and moved onto the background layer so the
                    // narrowed camera can show it.
                    var gResultWindow = GachaResultCreate("Ura/Canvas");
                    NGUITools.SetLayer(gResultWindow.gameObject, TorrelixLayerMask.inst.BACKGROUND);
                    break;
                }
        }
    }

    // ガチャ結果のUI作成
    private GachaResultWindow GachaResultCreate(string rootName)
    {
        // Ignores the window's own result and always reports YES, then destroys this manager,
        // which runs OnDestroy.
        var gRetWnd = GachaResultWindow.Create((res) =>
        {
            result(GameConstants.WindowResult.YES);
            Destroy(gameObject);
        }, purchaseInfo, rootName);
        return gRetWnd;
    }

    /// <summary>
    /// 連打促し画像作成
    /// </summary>
    /// <returns></returns>
    private UISprite PushSpriteCreate()
    {
        // The prompt is placed 120 units below the root's center with its scale doubled in x and
        // y.
        var retSprite = UGUI.UIUtil.CreateUISprite(AtlasResources.inst.main_atlas1, "common_touch_animation", gachaRootObj, "event_common_touch");
        retSprite.transform.localPosition = new Vector3(0, -120f, 0);
        var retRectData = retSprite.transform.localScale;
        retSprite.transform.localScale = new Vector3(retRectData.x * 2, retRectData.y * 2, retRectData.z);
        // PingPong fades alpha from 0 to 1 and back, taking 1.5 seconds each way with ease-in-out.
        var anim = retSprite.gameObject.AddComponent<TweenAlpha>();
        anim.method = UITweener.Method.EaseInOut;
        anim.style = UITweener.Style.PingPong;
        anim.from = 0f;
        anim.to = 1f;
        anim.duration = 1.5f;

        return retSprite;
    }

    /// <summary>
    /// Destroys the instantiated map and the gacha root, then returns camera rendering and input to
    /// the UI layer.
    /// </summary>
    private void OnDestroy()
    {
        if (mapObject != null)
        {
            Destroy(mapObject);
        }
        if (gachaRootObj != null)
        {
            Destroy(gachaRootObj);
        }

        UICamera.currentCamera.cullingMask = 1 << TorrelixLayerMask.inst.UI;
        UICamera.currentCamera.GetComponent<UICamera>().eventReceiverMask = 1 << TorrelixLayerMask.inst.UI;
    }

    /// <summary>
    /// 景品情報の取得
    /// </summary>
    /// <param name="product_id">景品ID</param>
    private Coroutine GetShopItemDetailInfo(System.Action<ItemElement> ele, int product_id)
    {
        // Runs on this component, so the request stops if the manager is destroyed first.
        return StartCoroutine(getShopItemDetailInfo(ele, product_id));
    }

    private IEnumerator getShopItemDetailInfo(System.Action<ItemElement> ele, int product_id)
    {
        ItemElement retItemEle = null;
        string _wwwText = null;
        string _wwwError = null;

        // The request body is the common parameter string with the product_id appended.
        string webAPIText = WWWUtil.GetWebAPIRequestParamBase() + "&product_id=" + product_id;

        yield return WWWUtil.WebAPIRequestTask((text, error, status) =>
        {
            _wwwText = text;
            _wwwError = error;
        }, GameConstants.WebAPIHttpHost, "POST", webAPIText, this);

        // jsonReply is true when the request failed, meaning there is no text or there is an
        // error, and then parsing is skipped.
        var jsonReply = _wwwText == null || _wwwError != null;

        if (!jsonReply)
        {
            var json = new JSONObject(_wwwText);
            var shopItemDet = new ShopItemDetail();
            shopItemDet.SetData(json);
            // The reply's game_id is mapped back to local item data; an unknown id yields null.
            retItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(shopItemDet.game_id);
        }

        // The callback is always invoked, with null after a failed request or lookup.
        ele(retItemEle);
    }
}
