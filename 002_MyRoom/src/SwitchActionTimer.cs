using UnityEngine;

public class SwitchActionTimer : MonoBehaviour
{
	// AddComponentして指定時間を教えて、時間が来たらアクションを解除してもらうスクリプト

	// 条件クリア予定時刻
	System.DateTime m_finish_time;
	// 条件クリア時刻を設定する
	public void SetRestTime(System.TimeSpan rest_time)
	{
		// Uses wall-clock time, so the limit keeps running while the game is paused; with 30
		// seconds it ends 30 s after this call.
		m_finish_time = System.DateTime.Now + rest_time;
	}

	private void Update()
	{
		// 終了時刻になったら
		if(m_finish_time <= System.DateTime.Now)
		{
			// Runs after the deadline; once ClearAction has been called, this timer removes itself.
			ISwitchAction action = gameObject.GetComponent<ISwitchAction>();
			if (action != null)
			{
				// 消しに行く
				action.ClearAction();
				Destroy(this);
			}
		}
	}
}
