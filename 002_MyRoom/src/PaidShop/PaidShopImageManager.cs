/*
 * Loads paid-shop textures one at a time, from a local cache or else from the web, and shares each
 * loaded texture among callers by reference count. RequestImage either answers at once from
 * loadedImage, joins an entry already loading or queued, or queues a new entry ordered Category,
 * then Banner, then Icon. Update starts GetAcShopImg for the head of reserveQueueList only while
 * nothing is loading, and raises onLoadStateChanged when loading starts or stops.
 * CancelRequestImage undoes a request, and drops queued entries or cached textures once their
 * count falls below one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UGUI;
using UnityEngine.UI;

namespace PaidShop
{
    public class PaidShopImageManager : MonoBehaviour
    {
        [Serializable]
        public class LoadStateChangeEvent : UnityEvent<bool>
        {}
        
        private readonly string WEB_RES_PATH_FORMAT = "{0}pvp/ac2_paidshop_skin/{1}{2}/";
        private readonly string ICON_DIRECTORY = "icon/";
        private readonly string CATEGORY_DIRECTORY = "category/";
        private readonly string BANNER_DIRECTORY = "banner/";
        
        private LoadStateChangeEvent _onLoadStateChanged = new LoadStateChangeEvent();
        public virtual LoadStateChangeEvent onLoadStateChanged { get { return _onLoadStateChanged; } }
        
        /// <summary>
        /// Finished images keyed by path; each entry's refCount counts the requests not yet
        /// cancelled.
        /// </summary>
        private CompactDictionary<string, PaidShopImageInfo> loadedImage { get; set; }
        /// <summary>
        /// Pending loads; RequestImage keeps every Category entry ahead of Banner entries, and
        /// those ahead of Icon entries.
        /// </summary>
        private List<PaidShopImageInfo> reserveQueueList { get; set; }
        /// <summary>
        /// The single entry being loaded, set by GetAcShopImg and cleared before its callbacks run;
        /// null means Update may start the next one.
        /// </summary>
        private PaidShopImageInfo loadingInfo { get; set; }
        public bool isLoading { get; private set; }

        private void Awake()
        {
            loadedImage = new CompactDictionary<string, PaidShopImageInfo>();
            reserveQueueList = new List<PaidShopImageInfo>();
            isLoading = false;
        }

        private void Update()
        {
            if ( loadingInfo == null && reserveQueueList.Count > 0 )
            {
                var info = reserveQueueList[0];
                reserveQueueList.RemoveAt(0);
                
                // GetAcShopImg assigns loadingInfo itself once it runs, so a second entry is not
                // started while this one is in flight.
                CommonUtilBase.StartCoroutine(GetAcShopImg(info, SceneManager.inst.UseImageLowQuality));
            }

            bool loading = loadingInfo != null;
            // Fires the event only on a change, so listeners get one call each time loading starts
            // or stops, not one per frame.
            if ( isLoading != loading )
            {
                isLoading = loading;
                onLoadStateChanged.Invoke(isLoading);
            }
        }

        private void OnDestroy()
        {           
            // Frees every cached texture, so textures handed to callers are no longer usable after
            // this component is destroyed.
            foreach (var info in loadedImage.Values)
            {
                if ( info.texture )
                    Destroy(info.texture);
            }
        }

        /// <summary>
        /// 텍스처 요청. 
        /// </summary>
        public void RequestImage(UnityAction<Texture2D> resultAction, 
            PaidShopImageInfo.ImageType type, string path)
        {
            if ( string.IsNullOrEmpty(path) )
            {
                resultAction(null);
                return;
            }

            PaidShopImageInfo info = null;
            // Already loaded: the callback runs at once with the shared texture, and the count
            // goes up so a later cancel does not free it.
            if ( loadedImage.TryGetValue(path, out info) )
            {
                resultAction(info.texture);
                info.refCount += 1;
                return;
            }

            // A request for the path being loaded just adds its callback and count to that entry,
            // so one download serves both.
            if (loadingInfo != null && loadingInfo.path == path)
            {
                loadingInfo.onLoadFinish.AddListener(resultAction);
                loadingInfo.refCount++;
                return;
            }
            
            info = reserveQueueList.Find((imageInfo) => {return imageInfo.path == path;});
            
            if (info != null)
            {
                info.onLoadFinish.AddListener(resultAction);
                info.refCount += 1;
                return;
            }    
            
            info = new PaidShopImageInfo();
            info.type = type;
            info.path = path;
            info.refCount = 1;
            info.onLoadFinish.AddListener(resultAction);

            // 최우선처리
            if( info.type == PaidShopImageInfo.ImageType.Category )
            {
                int imal = -1;
                for (int imai = 0; imai < reserveQueueList.Count; ++imai)
                {
                    if(reserveQueueList[imai].type != PaidShopImageInfo.ImageType.Category)
                    {
                        imal = imai;
                        break;
                    }
                }

                if (imal >= 0)
                {
                    reserveQueueList.Insert(imal , info);
                }
                else
                {
                    reserveQueueList.Add(info);
                }
            }
            else if( info.type == PaidShopImageInfo.ImageType.Banner )
            {
                // A new Banner entry goes before the first Icon, after categories and earlier
                // banners: in [Category A, Banner B, Icon C] it lands at index 2.
                int imah = -1;
                for (int imai = 0; imai < reserveQueueList.Count; ++imai)
                {
                    if(reserveQueueList[imai].type == PaidShopImageInfo.ImageType.Icon)
                    {
                        imah = imai;
                        break;
                    }
                }

                if (imah >= 0)
                {
                    reserveQueueList.Insert(imah , info);
                }
                else
                {
                    reserveQueueList.Add(info);
                }
            }
            else
            {
                reserveQueueList.Add(info);
            }
        }

        public void CancelRequestImage(UnityAction<Texture2D> cancelAction, 
            PaidShopImageInfo.ImageType type, string path)
        {
            if ( string.IsNullOrEmpty(path) )
                return;

            // The in-flight entry is only decremented here; if its count reaches zero,
            // GetAcShopImg destroys the texture when the load ends instead of caching it.
            if (loadingInfo != null && loadingInfo.path == path)
            {
                loadingInfo.onLoadFinish.RemoveListener(cancelAction);
                loadingInfo.refCount--;
                return;
            }

            PaidShopImageInfo info = reserveQueueList.Find((imageInfo) => {return imageInfo.path == path;});
            if (info != null)
            {
                info.onLoadFinish.RemoveListener(cancelAction);
                info.refCount--;
                // A queued entry with no callers left is dropped before it is ever loaded.
                if (info.refCount < 1)
                {
                    reserveQueueList.Remove(info);
                }
                return;
            }

            if ( loadedImage.TryGetValue(path, out info) )
            {
                info.refCount--;
                // The last cancel of a loaded image destroys the texture and evicts it, so the
                // next request loads it again.
                if ( info.refCount < 1 )
                {
                    Destroy(info.texture);
                    info.texture = null;                
                    loadedImage.Remove(path);
                }
            }
        }

        
        private IEnumerator GetAcShopImg(PaidShopImageInfo info, bool islow)
        {
            Texture2D texture = null;
            loadingInfo = info;

            // Low-quality images are kept under a separate "Low/" folder so they never mix with
            // full-size copies in the cache.
            var imageCacheSubPath = islow ? "Low/" : string.Empty;
            
            string cacheImgPath = null;
            
            switch (info.type)
            {
                case PaidShopImageInfo.ImageType.Icon:
                    cacheImgPath = ICON_DIRECTORY + info.path;
                    break;
                case PaidShopImageInfo.ImageType.Category:
                    cacheImgPath = CATEGORY_DIRECTORY + info.path;
                    break;
                case PaidShopImageInfo.ImageType.Banner:
                    cacheImgPath = BANNER_DIRECTORY + info.path;
                    break;
            }

            // The format puts the quality folder before the type path, so an icon "a.png" in low
            // quality reads from cache root + "Low/icon/a.png".
            texture = PaidShopUtil.LoadImage(string.Format("{0}{2}{1}", 
                PaidShopUtil.imageCacheRootPath, 
                cacheImgPath, 
                imageCacheSubPath));
            
            if ( texture ) 
            {
                // 이미 읽은 상태
                yield return null;
            }
            else
            {
                // 캐시데이터가 없을시.
                string wwwError = null;
                // The download URL uses the web resource root, the language code and the type
                // path, with no quality folder, so both qualities come from the same file.
                string strWebResURL = string.Format(WEB_RES_PATH_FORMAT, GameConstants.WebResURL, PaidShopUtil.LanguageEndCode, cacheImgPath);
               
                texture = null;   
                {
                    var www = WWWUtil.LoadWWW((error, tex) =>
                    {
                        wwwError = error; texture = tex;
                    }, strWebResURL, new byte[1], new Dictionary<string, string> { { "User-Agent", "Mozilla/5.0" } }, 5.0f, 2);
                    
                    yield return www;           
                }

                // Unity's destroyed-object check: if the manager went away during the download,
                // the new texture is freed and no callback is invoked.
                if ( !this )
                {
                    if ( texture )
                    {
                        Destroy(texture);
                        texture = null;
                    }
                    yield break;
                }

                if ( texture ) 
                {
                    // Halves each side, rounding up (101x64 becomes 51x32), before saving, so
                    // later cache hits under "Low/" load the reduced image.
                    if ( islow == true )
                        UIUtil.ResizeTexture(texture, Mathf.CeilToInt(texture.width * 0.5f), Mathf.CeilToInt(texture.height * 0.5f));

                    PaidShopUtil.SaveImage(texture, string.Format("{0}{2}{1}", 
                        PaidShopUtil.imageCacheRootPath, 
                        cacheImgPath, 
                        imageCacheSubPath));
                }
            }

            // Cleared before invoking callbacks so Update can start the next entry; listeners are
            // removed after the call so each runs once.
            loadingInfo = null;
            info.onLoadFinish.Invoke(texture);
            info.onLoadFinish.RemoveAllListeners();

            // On failure texture is null: callers receive null and nothing is cached, so a later
            // request tries again.
            if ( texture ) 
            {
                if ( info.refCount > 0 )
                {
                    info.texture = texture;
                    loadedImage[info.path] = info;
                }
                else
                {
                    Destroy(texture);
                }
            }
        }
    }
}
