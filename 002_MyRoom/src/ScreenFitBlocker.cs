/*
 * Keeps a BoxCollider sized to the UI root's width and height, using the serialized one, else one
 * on this object, else a newly added one.
 */
using UnityEngine;

public class ScreenFitBlocker : MonoBehaviour
{
    [SerializeField]
    BoxCollider _boxCollider = null;
    public BoxCollider boxCollider { get { return this._boxCollider; } protected set { this._boxCollider = value; } }

    void Awake()
    {
        if(null == boxCollider)
        {
            boxCollider = this.GetComponent<BoxCollider>();
            if (null == boxCollider)
            {
                boxCollider = this.gameObject.AddComponent<BoxCollider>();
            }
        }
        Exec();
    }

    //BoxColliderのサイズをスクリーンサイズに合わせる
    public void Exec()
    {
        if (null == boxCollider)
        {
            return;
        }
        // Depth is zero; Exec is public, so it can be rerun after the UI root size changes.
        boxCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
    }
}
