/*
 * Static coroutine helpers on CommonApi that run server requests and hand each result to the
 * caller through a dst callback. MapLoad fetches a map through AssetBundleManager, then either
 * adds a named scene or instantiates a prefab. The AuthLogin overloads with a request packet open
 * a TCP connection to a title server, authenticate, exchange one packet and close the socket. The
 * shop helpers run a single packet exchange on a socket the caller supplies. The remaining helpers
 * call GetServerResponse against the first entry of serverURLTable and parse the string array it
 * returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public partial class CommonApi : CommonUtil
{
    public static IEnumerator MapLoad(string path, System.Action<GameObject> dst)
    {
        string errorText = string.Empty;
        UnityEngine.Object prefabObj = null;
        string scenetext = string.Empty;
        // The loader reports through a closure that fills these locals, and the code reads them
        // only after this yield returns.
        yield return AssetBundleManager.loadMapResourceStart((error, bundle, sceneName) => 
        {
            errorText = error;
            prefabObj = bundle;
            scenetext = sceneName;
        }, path);
        // Any non-empty error text ends the load with dst(null), so neither the scene nor the
        // prefab branch runs.
        if (!string.IsNullOrEmpty(errorText))
        {
            dst(null);
            yield break;
        }
        GameObject res = null;
        // A non-empty scene name selects an additive scene load; otherwise the loaded object is
        // cast and instantiated as a prefab.
        if (!string.IsNullOrEmpty(scenetext))
        {
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scenetext, LoadSceneMode.Additive);
            // The scene's root is looked up by a GameObject whose name equals the scene name; if
            // none is found, res stays null and dst receives null.
            res = GameObject.Find(scenetext);
        }
        else
        {
            res = (GameObject) UnityEngine.Object.Instantiate(prefabObj);
        }
        if (res)
        {
            ShadowSetting ss = res.GetComponentInChildren<ShadowSetting>();
            if (ss)
            {
                // The flag passed to ApplySetting is true only when the graphics quality option is
                // HIGHEST.
                ss.ApplySetting(SceneManager.inst.GraphicsQuality == OptionGraphicSettingWindow.GraphicsQuality.HIGHEST);
            }
        }
        dst(res);
    }

    public static IEnumerator AuthLoginRandChara(System.Action<RandomCharaListGetResponsePacket.Element[]> dst, AccountInfo accinfo)
    {
        return AuthLogin<RandomCharaListGetResponsePacket>((obj) => 
        {
            // A null response gives dst a null array instead of throwing on infoS.
            dst(obj != null ? obj.infoS : null);
        }, accinfo, RandomCharaListGetPacket.RequestPacket);
    }

    public static IEnumerator AuthLoginOnlySuccess(System.Action<int> dst)
    {
        return GetServerResponse(ServerInfo.currentServerInfo.serverMappingInfoList.serverURLTable[0], (res) => 
        {
            // The first field is parsed as an int, so a non-numeric or missing field throws inside
            // the callback.
            dst(int.Parse(res[0]));
        });
    }

    public static IEnumerator AuthLogin<T>(System.Action<T> dst, AccountInfo accinfo, RequestPacket request) where T : ResponsePacket
    {
        TcpSocketWrapper socket = null;
        HostAndPort[] domainList = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
        // The login task's callback hands back the connected socket; if it leaves the socket null,
        // no request is sent and dst receives null.
        yield return CommonUtilBase.StartCoroutine(AuthLoginTask((authResult, s) => 
        {
            socket = s;
        }, accinfo, domainList, 10.0F, (GameSystem) GameObject.FindObjectOfType(typeof(GameSystem))));
        T ret = null;
        if (socket != null)
        {
            yield return socket.exchangePaketStart<T>((obj, exception) => 
            {
                ret = obj;
            }, request);
            // The socket is closed right after the one exchange, so each call uses its own
            // connection.
            socket.closeSocket();
        }
        dst(ret);
    }

    public static IEnumerator AuthLogin<T>(System.Action<T> dst, RequestPacket request, AccountInfo info) where T : ResponsePacket
    {
        // This 30 is passed with the auth request exchange.
        float t = 30;
        T ret = null;
        HostAndPort[] serverList = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
        // Servers are tried in order, and the loop stops at the first one that returns any auth
        // response, even a rejected one. For example, if server A fails setupSocket, B is tried;
        // if B answers with inResult 5, the loop breaks and dst gets null.
        foreach (HostAndPort sv in serverList)
        {
            AuthResponse authRes = null;
            TcpSocketWrapper socket = new TcpSocketWrapper();
            if (socket.setupSocket(sv.host, sv.port))
            {
                Exception e = null;
                yield return socket.exchangePaketStart<AuthResponse>((authResult, exception) => 
                {
                    authRes = authResult;
                    e = exception;
                }, new AuthRequest(info, ServerInfo.currentServerInfo.proxyWebSiteCode), t);
                // The request is sent only when inResult is 16, or when it is 3 and gmFlag is set.
                if (authRes != null && (authRes.inResult == 16 || (authRes.inResult == 3 && authRes.gmFlag)))
                {
                    yield return socket.exchangePaketStart<T>((obj, exception) => 
                    {
                        ret = obj;
                        e = exception;
                    }, request);
                }
                // Errors while closing are swallowed so the loop can go on and dst is still
                // called.
                try
                {
                    socket.closeSocket();
                }
                catch (Exception)
                {
                }
            }
            if (authRes != null)
            {
                break;
            }
        }
        dst(ret);
    }

    public static IEnumerator AuthLogin(System.Action<bool> dst, AccountInfo info, string facebook_token = null)
    {
        return GetServerResponse(ServerInfo.currentServerInfo.serverMappingInfoList.serverURLTable[0], (res) => 
        {
            // The reply counts as success when its first field parses to a non-zero int.
            dst(int.Parse(res[0]) != 0);
        });
    }

    public static Coroutine FFAdMaxRewardComplete(System.Action<ServerApiResult> dst, TcpSocketWrapper socket)
    {
        return CommonUtilBase.StartCoroutine(socket.exchangePaketStart<ShopProductConsumeResponse>((respons, error) => 
        {
            // A null response is reported as GAMEAPIRESULT_TIMEOUT whatever the exception, and
            // otherwise the server's result code is passed through.
            if (respons == null)
            {
                dst(ServerApiResult.GAMEAPIRESULT_TIMEOUT);
            }
            else
            {
                dst(respons.result);
            }
        }, AdmaxRewardCompletePacket.RequestPacket));
    }

    public static Coroutine ConsumeShopGood(System.Action<ServerApiResult> dst, TcpSocketWrapper socket, int shop_product_id, string unique_id)
    {
        return CommonUtilBase.StartCoroutine(socket.exchangePaketStart<ShopProductConsumeResponse>((respons, error) => 
        {
            if (respons == null)
            {
                dst(ServerApiResult.GAMEAPIRESULT_TIMEOUT);
            }
            else
            {
                dst(respons.result);
            }
        }, ShopProductConsumePacket.RequestPacket(shop_product_id, unique_id)));
    }

    /// <summary>
    /// Sends the same consume packet and reads the same response type as ConsumeShopGood, so the
    /// two behave alike.
    /// </summary>
    public static Coroutine ExchangeCoin2Ruby(System.Action<ServerApiResult> dst, TcpSocketWrapper socket, int shop_product_id, string unique_id)
    {
        return CommonUtilBase.StartCoroutine(socket.exchangePaketStart<ShopProductConsumeResponse>((respons, error) => 
        {
            if (respons == null)
            {
                dst(ServerApiResult.GAMEAPIRESULT_TIMEOUT);
            }
            else
            {
                dst(respons.result);
            }
        }, ShopProductConsumePacket.RequestPacket(shop_product_id, unique_id)));
    }

    public static Coroutine GetFreeRubyPackGoodBuy(System.Action<ServerApiResult> dst, TcpSocketWrapper socket, int shop_product_id, string unique_id)
    {
        return CommonUtilBase.StartCoroutine(socket.exchangePaketStart<ShopProductConsumeResponse>((respons, error) => 
        {
            if (respons == null)
            {
                dst(ServerApiResult.GAMEAPIRESULT_TIMEOUT);
            }
            else
            {
                dst(respons.result);
            }
        }, ShopProductConsumePacket.RequestPacket(shop_product_id, unique_id)));
    }

    public static Coroutine RandomStatusChaosConsume(System.Action<ServerApiResult, InventoryListResponsePacket.AdditionalStatus_New[]> dst, TcpSocketWrapper socket, int shop_product_id, string unique_id)
    {
        return CommonUtilBase.StartCoroutine(socket.exchangePaketStart<ShopRandomStatusProductGainResponse>((response, error) => 
        {
            // With a response, the result code and additional_status array are passed on; without
            // one, the code is GAMEAPIRESULT_TIMEOUT and the array is null.
            if (response != null)
            {
                dst(response.result, response.additional_status);
            }
            else
            {
                dst(ServerApiResult.GAMEAPIRESULT_TIMEOUT, null);
            }
        }, ShopRandomStatusProductGainPacket.RequestPacket(shop_product_id, unique_id)));
    }

    public static IEnumerator AdvertisementPointAdd(System.Action<ServerApiResult> dst)
    {
        return GetServerResponse(ServerInfo.currentServerInfo.serverMappingInfoList.serverURLTable[0], (res) => 
        {
            // The first field is parsed and cast straight to ServerApiResult with no range check.
            dst((ServerApiResult) int.Parse(res[0]));
        }, ServerMappingInfoList.CommandType.CMD_AD_ADD);
    }

    public static IEnumerator SiegeGetFortInfoList(System.Action<SiegeFortSimpleInfo[]> dst)
    {
        return GetServerResponse(ServerInfo.currentServerInfo.serverMappingInfoList.serverURLTable[0], (res) => 
        {
            // All fields are joined back with commas and the result is parsed as JSON.
            FortInfoListResponse obj = JsonUtility.FromJson<FortInfoListResponse>(string.Join(",", res));
            dst(obj.infoS);
        }, ServerMappingInfoList.CommandType.CMD_FORT_LIST, null);
    }

    public static IEnumerator SiegeGetFortInfo(System.Action<SiegeFortDetailInfo?> dst, int fort_id)
    {
        return GetServerResponse(ServerInfo.currentServerInfo.serverMappingInfoList.serverURLTable[0], (res) => 
        {
            FortInfoDetailResponse obj = JsonUtility.FromJson<FortInfoDetailResponse>(string.Join(",", res));
            // The JSON body sent here is the serialized FortInfoDetailRequest carrying fort_id.
            dst(obj.info);
        }, ServerMappingInfoList.CommandType.CMD_FORT_HISTORY, JsonUtility.ToJson(new FortInfoDetailRequest(fort_id)));
    }

    public static IEnumerator EventPointCollect(System.Action<ServerApiResult, MinimumItemInfo> dst)
    {
        return GetServerResponse(ServerInfo.currentServerInfo.serverMappingInfoList.serverURLTable[0], (res) => 
        {
            // res[0] is the result code, and res[1] and res[2] are the two ints passed to
            // MinimumItemInfo.
            dst((ServerApiResult) int.Parse(res[0]), new MinimumItemInfo(int.Parse(res[1]), int.Parse(res[2])));
        });
    }

    public static IEnumerator InvasionRaidInfoCollect(System.Action<ServerApiResult, MinimumItemInfo[]> dst)
    {
        return GetServerResponse(ServerInfo.currentServerInfo.serverMappingInfoList.serverURLTable[0], (res) => 
        {
            string[] entries = new string[0];
            // A missing or empty second field leaves entries empty, so dst gets a zero-length
            // array rather than null.
            if (res.Length >= 2 && !string.IsNullOrEmpty(res[1]))
            {
                // Entries are separated by semicolons and each holds two comma-separated ints; for
                // example "10,2;7,5" yields items (10,2) and (7,5).
                entries = res[1].Split(';');
            }
            string[] pair = null;
            MinimumItemInfo[] ret = new MinimumItemInfo[entries.Length];
            for (int n = 0; n < ret.Length; n++)
            {
                pair = entries[n].Split(',');
                ret[n] = new MinimumItemInfo(int.Parse(pair[0]), int.Parse(pair[1]));
            }
            dst((ServerApiResult) int.Parse(res[0]), ret);
        });
    }
}
