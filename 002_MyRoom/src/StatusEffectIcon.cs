/*
 * Shows timed status-effect sprites. The first call builds a hidden template sprite with a
 * disabled StatusEffectIcon and keeps it in a static field, and every call clones that template
 * under the given parent. Each clone gets its own sprite name, start time, duration and target.
 * Its Update then removes it when time runs out or the target dies.
 */
using System;
using UnityEngine;

public class StatusEffectIcon : MonoBehaviour
{
    public static UISprite StatusEffectCreate(GameObject parent, FieldPlayerController in_target, float in_dispTime, string effTexName)
    {
        if (StatusEffectIcon.originEffectIcon == null)
        {
            UISprite originSprite = NGUITools.AddSprite(parent, AtlasResources.inst.main_atlas1, effTexName);
            // When the sprite cannot be added, nothing is cached, so the next call tries to build
            // the template again.
            if (originSprite == null)
            {
                return null;
            }
            StatusEffectIcon.originEffectIcon = originSprite.gameObject;
            originSprite.gameObject.SetActive(false);
            StatusEffectIcon originIcon = originSprite.gameObject.AddComponent<StatusEffectIcon>();
            // Inactive and disabled, the template never runs Update itself. Clones copy the
            // component and are enabled below.
            originIcon.enabled = false;
            StatusEffectIcon.originEffectIcon.transform.SetParent(null);
            StatusEffectIcon.originEffectIcon.name = "StatusEffectIcon";
        }
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(StatusEffectIcon.originEffectIcon);
        gameObject.SetActive(true);
        gameObject.name = effTexName;
        UISprite uisprite = gameObject.GetComponent<UISprite>();
        // Passing false keeps the clone's local position, rotation and scale instead of preserving
        // its world placement under the new parent.
        gameObject.transform.SetParent(parent.transform, false);
        AtlasResources.inst.SetMainSpriteAtlas(uisprite, effTexName);
        StatusEffectIcon component = uisprite.gameObject.GetComponent<StatusEffectIcon>();
        component.enabled = true;
        component.SetDispTime(in_dispTime, in_target);
        component.isExist = true;
        return uisprite;
    }

    public void SetDispTime(float in_dispTime, FieldPlayerController in_target)
    {
        // Example: set at Time.time 10 with dispTime 3, Update removes the icon on the first frame
        // after time 13.
        this.dispStartTime = Time.time;
        this.dispTime = in_dispTime;
        this.target = in_target;
    }

    /// <summary>
    /// Removes the icon once dispTime seconds have passed since SetDispTime or when the target
    /// dies, destroying it once when both happen in the same frame.
    /// </summary>
    private void Update()
    {
        if (this.isExist)
        {
            if (Time.time > this.dispStartTime + this.dispTime)
            {
                UnityEngine.Object.DestroyImmediate(base.gameObject, true);
                this.isExist = false;
            }
            else if (this.target.isDead)
            {
                UnityEngine.Object.DestroyImmediate(base.gameObject, true);
                this.isExist = false;
            }
        }
    }

    private float dispStartTime;

    private float dispTime;

    private FieldPlayerController target;

    /// <summary>
    /// False until setup finishes and again after destruction, so Update does nothing in those
    /// states.
    /// </summary>
    private bool isExist;

    private static GameObject originEffectIcon;
}
