/*
 * Loads and instantiates the UIEffect prefab from Resources. Effects started through it are
 * parented under this object, centred, and moved to the UI effect layer before being handed to the
 * caller.
 */
using UnityEngine;

// Effect用 プレハブと紐の管理を行ったりするクラス

public class UIEffect : MonoBehaviour
{ 

    public static UIEffect Create()
    {
        var prefab = Resources.Load("Prefab/UIEffect");
        UIEffect component = null;
        if(prefab != null)
        {
            component = (Instantiate(prefab) as GameObject).GetComponent<UIEffect>();
        }
        return component;
    }

    public void AddEffect(System.Action<EffectController> dst, string effect_id, float stay_time, float start_time)
    {
        var game_object = this.gameObject;
        EffectManager.StartEffect((result) =>
        {
            // The callback may run after this object is destroyed; the captured gameObject then
            // compares equal to null, so the callback returns early and dst is never called.
            if(game_object == null)
            {
                return;
            }
            result.transform.parent = this.transform;
            result.transform.localPosition = Vector3.zero;
            CommonApiBase.SetLayer(result.transform, TorrelixLayerMask.inst.UI_EFFECT);

            dst(result);

        }, effect_id, stay_time, start_time); 
    }

    [SerializeField]
    private UIPanel m_panel = null;
}
