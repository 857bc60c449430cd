/*
 * Coroutine that builds every atlas group and hands them to AtlasResources. Main atlases come from
 * serialized fields, while the item, eotion and skill atlases are loaded through
 * AssetBundleManager. One reused builder and director turn each finished UIAtlas array into an
 * AtlasPearArray. Monotone atlases are parented under a hidden GameObject that survives scene
 * loads. After Initialize and the renewal setup, the caller's callback gets the last error
 * message, or null, and the loader destroys its own object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AtlasResourcesLoader : MonoBehaviour
{
    [SerializeField]
    private UIAtlas m_main_atlas1;
    [SerializeField]
    private UIAtlas m_main_atlas2;

    [SerializeField]
    private UIAtlas m_item_atlas1;

    [SerializeField]
    private Shader m_grayscale_shader_transparent;
    [SerializeField]
    private Shader m_grayscale_shader_rmask;

    private void Awake()
    {
        // Keeps the loader alive across scene loads until the coroutine finishes and destroys it.
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Wraps the load callback so it also reports the index. Because i is a parameter, each call
    /// keeps its own value even when many loads run at once.
    /// </summary>
    private void AsyncResourceLoadTask(System.Action<string, Object, int> result, int i, string path)
    {
        AssetBundleManager.LoadResourceStart(
           delegate (string arg1, UnityEngine.Object arg2)
           {
               result(arg1, arg2, i);
           },
           path);
    }

    /// <summary>
    /// 아틀라스 입니다 정보를 만듭니다.
    /// </summary>
    public System.Collections.IEnumerator LoadSpriteAtlasTask(System.Action<string> dst)
    {
        string err_msg = null;
        UIAtlas[] atlases;
        int endedDlCount = 0;

        // Inactive, persistent holder that becomes the parent of every monotone atlas and is
        // passed on as desc.atlasParent.
        GameObject go = new GameObject(Module.gxm<string>(1651957354u));
        DontDestroyOnLoad(go);
        go.SetActive(false);

        AtlasPearArrayDirector atlasPears = new AtlasPearArrayDirector();

        AtlasPearArrayBuilder builder = new AtlasPearArrayBuilder(null, m_grayscale_shader_transparent, m_grayscale_shader_rmask, go.transform);
        AtlasResources atlasResources = AtlasResources.inst;

        AtlasResourcesDesc desc = new AtlasResourcesDesc();

        builder.SetColorAtlases(m_main_atlas1, m_main_atlas2);
        desc.main_atlases = atlasPears.Create(builder);

        // Slot 0 has no name because it is filled from m_item_atlas1 after the loop, which is why
        // the loop starts at 1.
        string[] names = new[] { string.Empty, Module.gxo<string>(2639090382u) };
        int count = names.Length;
        atlases = new UIAtlas[count];
        for (int i = 1; i < count; i++)
        {
            if (string.IsNullOrEmpty(names[i]))
                continue;

            yield return AssetBundleManager.LoadResourceStart(
                delegate (string arg1, UnityEngine.Object arg2)
                {
                    if (!string.IsNullOrEmpty(arg1))
                    {
                        // Each failure overwrites err_msg, so only the last error survives. The
                        // failed slot stays null but is still passed to the builder.
                        err_msg = arg1;
                    }
                    else
                    {
                        atlases[i] = ((GameObject)arg2).GetComponent<UIAtlas>();
                    }
                },
                names[i]);
        }

        atlases[0] = m_item_atlas1;
        builder.SetColorAtlases(atlases);
        desc.item_atlases = atlasPears.Create(builder);

        names = new[] { Module.gxl<string>(3101997881u) };
        count = names.Length;
        atlases = new UIAtlas[count];
        for (int i = 0; i < count; i++)
        {
            yield return AssetBundleManager.LoadResourceStart(
                delegate (string arg1, UnityEngine.Object arg2)
                {
                    if (!string.IsNullOrEmpty(arg1))
                    {
                        err_msg = arg1;
                    }
                    else
                    {
                        atlases[i] = ((GameObject)arg2).GetComponent<UIAtlas>();
                    }
                },
                names[i]);
        }

        builder.SetColorAtlases(atlases);
        desc.eotion_atlases = atlasPears.Create(builder);

        // 스킬
        names = new[] {
            Module.gxm<string>(917140800u),
            Module.gxp<string>(4160347751u),
            Module.gxm<string>(2822398264u),
            Module.gxn<string>(2709803543u),
            Module.gxp<string>(499574450u),
            Module.gxl<string>(2848079024u),
            Module.gxl<string>(3123131819u),
            Module.gxl<string>(2403850858u),
            Module.gxl<string>(2678903653u),
            Module.gxo<string>(2520124881u),
            Module.gxp<string>(3429403877u),
            Module.gxn<string>(557381149u),
        };
        count = names.Length;
        atlases = new UIAtlas[count];
        endedDlCount = 0;

        // Counts failures as well as successes, so the wait loop below ends even when a load
        // fails.
        void OnResult(string errMsg, Object resources, int index)
        {
            if (!string.IsNullOrEmpty(errMsg))
            {
                err_msg = errMsg;
            }
            else
            {
                atlases[index] = ((GameObject)resources).GetComponent<UIAtlas>();
            }
            ++endedDlCount;
        }

        for (int i = 0; i < count; i++)
        {
            AsyncResourceLoadTask(
                OnResult,
                i,
                names[i]);
        }

        // Checks once per frame until all twelve callbacks have run.
        while (endedDlCount < count)
            yield return null;

        builder.SetColorAtlases(atlases);
        desc.skill_atlases = atlasPears.Create(builder);
        desc.novice_atlas1 = desc.skill_atlases.GetPear(0);
        // The sixth loaded skill color atlas, taken from the raw array rather than the pear array.
        desc.creater_atlas1 = atlases[5];

        // A single empty slot, so the renewal group gets one pear built from a null color atlas.
        atlases = new UIAtlas[1];
        builder.SetColorAtlases(atlases);
        desc.renewal_ui_atlases = atlasPears.Create(builder);

        desc.grayscaleShader = m_grayscale_shader_transparent;
        desc.atlasParent = go;
        atlasResources.Initialize(desc);

        yield return UIManager.SetupRenewalResource(
            delegate (string arg1)
            {
                if (!string.IsNullOrEmpty(arg1))
                {
                    err_msg = arg1;
                }
            });

        // err_msg is null only if no load and no renewal setup reported an error.
        dst(err_msg);
        Destroy(gameObject);
    }
}
