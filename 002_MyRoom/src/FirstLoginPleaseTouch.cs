/*
 * Shows a tap-prompt marker at a world position. Create makes a new GameObject there and adds this
 * component. Awake stores the component in the static inst field. Start then runs a coroutine that
 * loads the marker effect and parents it under this object at zero local offset. OnDestroy clears
 * inst and destroys the marker, so removing the created object also removes its marker.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 初回誘導開始時のタップ誘導用エフェクトのクラス
/// んー、絶対にタップしなくてはならないものなので、指定の場所にタップのマークを出す処理をここに入れてしまいます
/// </summary>
public class FirstLoginPleaseTouch : MonoBehaviour
{
    /// <summary> インスタンス </summary>
    public static FirstLoginPleaseTouch inst;

    /// <summary> GameObject 名 </summary>
    private static readonly string OBJECT_NAME = Module.gxp<string>(641886897u);

    /// <summary> マーカーエフェクト名(タップを促すマーク) </summary>
    private static readonly string MARKER_NAME = Module.gxo<string>(1177499601u);

    /// <summary> 作成マーカーエフェクトオブジェクト </summary>
    private GameObject m_MarkerObj;

    // Use this for initialization
    private void Awake()
    {
        inst = this;
    }

    /// <summary>
    /// 作成処理
    /// </summary>
    /// <param name="pos"> 座標 </param>
    /// <returns></returns>
    public static GameObject Create(Vector3 pos)
    {
        var obj = new GameObject();
        obj.name = OBJECT_NAME;
        obj.AddComponent<FirstLoginPleaseTouch>();

        obj.transform.position = pos;


        return obj;
    }

    private void Start()
    {
        StartCoroutine(CreateMakerEffect(MARKER_NAME, Vector3.zero));
    }


    private IEnumerator CreateMakerEffect(string effectName, Vector3 pos)
    {
        var               effect = GlobalResources.GLOBAL_RESOURCES.effectData.find(effectName);

        // If the effect data has no entry for the name, the coroutine ends and no marker is shown.
        if (null == effect) yield break;

        m_MarkerObj = EffectManager.inst.GetEffectObject(SceneManager.inst.GetSystemEffectQualityPath(effect));

        // The effect object is requested again once per frame until one comes back, so the marker
        // can appear a few frames after Start. The loop has no frame limit.
        while (null == m_MarkerObj)
        {
            yield return null;
            m_MarkerObj = EffectManager.inst.GetEffectObject(SceneManager.inst.GetSystemEffectQualityPath(effect));
        }

        if (null != m_MarkerObj)
        {
            m_MarkerObj.transform.parent           = transform;
            m_MarkerObj.transform.localPosition    = pos;
            m_MarkerObj.transform.rotation         = Quaternion.identity;
            CommonUtilBase.SetActiveRecursively(m_MarkerObj, true);
        }
    }

    private void OnDestroy()
    {
        inst = null;
        if (null != m_MarkerObj) Destroy(m_MarkerObj);
    }
}
