/*
 * Moves this effect object to follow a bound target each frame and destroys it at once when the
 * target's controller reports death. A condition effect is also destroyed when the controller's
 * condition has ended, or, if it has no bind target, when it has no controller at all. Position is
 * the target's position plus bind_offset, and rotation is copied only while is_bind_rotation is
 * left true. When the object is destroyed, the instanced materials on its child renderers are
 * released.
 */
using UnityEngine;

public class EffectController : MonoBehaviour
{
    /** 自動で効果を消滅させるか否か */
	public bool autoDestroy = true;
    /** エフェクトの継続時間 */
	public float stayTime = 1.0f;
    /** エフェクトの開始時刻 */
	public float startTime;

    /** 停止開始時間 */
	public float stayStartTime;

    [HideInInspector]
	public GameObject bind_target;
    [HideInInspector]
	public Quaternion bind_rotation;
    [HideInInspector]
	public Vector3 bind_offset;
    bool m_is_bind_rotation = true;
    public bool is_bind_rotation { set { m_is_bind_rotation = value; } }

	private FieldPlayerController targetController;
	private bool isConditionEffect;
    
    //	エフェクトの表示
	public void Show(){
		if(gameObject.activeSelf==false) CommonUtilBase.SetActiveRecursively(gameObject, true);
	}

	/**
	 * 自動消滅のチェック
	 */
	void Update()
	{
		bool stopFlg=false;
		
		if(bind_target!=null){
			
			Transform bind_transform = bind_target.transform;
			
            gameObject.transform.position = (bind_transform.position + bind_offset);

			// The bound rotation is applied after the target's rotation, so the offset rotation is
			// relative to the target's facing.
			if(m_is_bind_rotation)
				gameObject.transform.rotation = bind_transform.rotation * bind_rotation;


			//ターゲットが死んでいたらストップ
			if(targetController!=null){
				stopFlg|=targetController.isDead;

                // A condition effect ends as soon as IsCondtion returns false, even while the
                // target is alive.
                stopFlg |= isConditionEffect && !targetController.IsCondtion();
			}

		}else if(isConditionEffect){
			// An unbound condition effect survives only while a controller is set.
			stopFlg=targetController==null;
		}else{
			stopFlg=false;
		}	

		if(stopFlg==true)
		{
			// Immediate destruction removes the effect this frame and triggers OnDestroy below.
			DestroyImmediate(gameObject);
		}
	}
	
	/// <summary>
	/// This overload leaves isConditionEffect at its previous value.
	/// </summary>
	public void SetTargetController(FieldPlayerController in_target)
	{
		this.targetController = in_target;
	}

	public void SetTargetController(FieldPlayerController in_target,bool isCondition)
	{
		this.targetController = in_target;
		this.isConditionEffect=isCondition;
	}

	/**
	 * このオブジェクトが破棄されたら、インスタンス化されたマテリアルは削除する
	 * */
    void OnDestroy()
	{
		Renderer[] renderers=GetComponentsInChildren<Renderer>();
        
        for (int i = 0; i < renderers.Length; i++) 
        {
            AvatarUtil.DestroyInstancedMaterials(renderers[i]);
        }
	}
}
