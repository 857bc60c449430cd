/*
 * Base component for switch-triggered actions. It stores an id that subclasses can read and
 * outside code can only set. When the component is destroyed, it reports that id to the switch
 * condition manager's ActionFinishCallback. Subclasses override ClearAction to stop whatever they
 * drive.
 */
using UnityEngine;

public abstract class ISwitchAction:MonoBehaviour
{
	// ID保持用の変数
	int m_id;
	// ID設定用のプロパティ
    public virtual int id
    {
    	protected get{return m_id;}
    	set{m_id = value;}
    }

    // 稼働状況取得用の関数
    public virtual bool IsPlaying(){return gameObject != null;}
    // 稼働状況をクリアする関数
    public virtual void ClearAction(){}
    // 破棄された時の挙動
    protected virtual void OnDestroy()
    {
    	// ID伝えて消す
    	SceneManager.switchConditionManager.ActionFinishCallback(m_id);
    }
}
