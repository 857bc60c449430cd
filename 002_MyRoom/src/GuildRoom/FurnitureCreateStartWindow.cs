/*
 * Fills an OK window on the same GameObject with a production title and a live countdown to the
 * finish time. Awake fetches the window and sets the finish time to now, so until SetRestTime is
 * called the countdown shows zero. Start sets the title and the first message line, and each
 * Update rewrites the second line.
 */
using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	/// 家具作成開始時のウィンドウ.
	/// </summary>
	public class FurnitureCreateStartWindow : MonoBehaviour
	{
		/// <summary>
		/// OKウィンドウ.
		/// </summary>
		private OKWindowWithMultiMessage m_ok_window ;

		/// <summary>
		/// 制作完了時刻.
		/// </summary>
		private System.DateTime m_finish_time ;

		/// <summary>
		/// OKボタンを押した際に呼ばれるコールバックを設定.
		/// </summary>
		/// <value>The call_back.</value>
		public System.Action call_back
		{
			set { m_ok_window.call_back = value ; }
		}
		
		/// <summary>
		/// 制作を開始してから制作完了までの残り時間を設定
		/// </summary>
		/// <param name="rest_time">残り時間.</param>
		public void SetRestTime ( System.TimeSpan rest_time )
		{
			// The finish time is fixed here, so the countdown keeps running from this call. A rest
			// time of 1:30:00 gives a finish time 90 minutes from now.
			m_finish_time = System.DateTime.Now + rest_time ;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Awake()
		{
			m_ok_window = gameObject.GetComponent<OKWindowWithMultiMessage> () ;
			// 制作完了時刻.
			m_finish_time = System.DateTime.Now ;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Start()
		{
			m_ok_window.title_label_text = StringTable.GetStringTable ( StringTable.TableData.GUID_HOUSE_PRODUCTION_DECISION_MESSAGE ) ;
			m_ok_window.SetMessageLabelText ( 0 , StringTable.GetStringTable ( StringTable.TableData.GUID_HOUSE_PRODUCTION_FINISH_MESSAGE ) ) ;
		}

		/// <summary>
		/// 更新.
		/// </summary>
		private void Update()
		{
			// 制作開始から制作完了までの残り時間.
			var rest_time = m_finish_time- System.DateTime.Now ;

			// 制作完了時刻を過ぎていれば補正.
			if ( rest_time.TotalMinutes < 0.0f )
			{
				rest_time = new System.TimeSpan ( 0 , 0 , 0 );
			}

			m_ok_window.SetMessageLabelText ( 1 , string.Format ( StringTable.GetStringTable( StringTable.TableData.GUID_HOUSE_PRODUCTION_FINISH_TIME_MESSAGE ) , (int)rest_time.TotalHours , rest_time.Minutes , rest_time.Seconds ) );
		}

	}
}
