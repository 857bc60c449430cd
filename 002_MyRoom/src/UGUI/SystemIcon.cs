using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class SystemIcon : MonoBehaviour
	{

		[SerializeField]
		private Image _batteryGauge;
		[SerializeField]
		private Text _batteryText;
		[SerializeField]
		private Text _channelText;
		[SerializeField]
		private Text _timeText;

		private Image batteryGauge { get { return _batteryGauge; } }
		private Text batteryText { get { return _batteryText; } }
		private Text channelText { get { return _channelText; } }
		private Text timeText { get { return _timeText; } }


		private const float batteryUpdateInterval = 60f;

		private readonly Color batteryNormalColor = Color.white;
		private readonly Color batteryWarningColor = new Color(1f, 1f, 0f);
		private readonly Color batteryEmptyColor = new Color(1f, 0.6f, 0f);

		private float nextBatteyUpdateTime { get; set; }

		private float nextTimeUpdateTime { get; set; }

		private void Awake()
		{
			UpdateTimeState();
			UpdateBatteryState();
		}

		private void Update()
		{
			if (Time.unscaledTime > nextTimeUpdateTime)
			{
				UpdateTimeState();
			}

			if (Time.unscaledTime > nextBatteyUpdateTime)
			{
				UpdateBatteryState();
			}
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus == false)
			{
				//　アプリに復帰した場合、すぐに時刻・バッテリー表示を更新する
				UpdateTimeState();
				UpdateBatteryState();
			}
		}

		// 時刻の表示を更新する
		void UpdateTimeState()
		{
			var dateTime = System.DateTime.Now;
			// Hour and minute are zero padded, e.g. 9:05 shows 09:05. The next refresh lands one
			// second past the next minute, e.g. at 12:34:20 it waits 61 - 20 = 41 s.
			this.timeText.text = string.Format("{0:00}:{1:00}", dateTime.Hour, dateTime.Minute);

			// 次の時刻表示の更新時刻を設定 (現在時刻から1分後 - 1秒後の時刻)
			this.nextTimeUpdateTime = Time.unscaledTime + (61 - dateTime.Second);
		}

		// バッテリーの残量表示を更新する
		void UpdateBatteryState()
		{
			//　バッテリー残量を取得
			float batteryLevel = SystemInfo.batteryLevel;

			//　0未満だった場合は端末・OSが非対応なので満タンとして扱う
			if (batteryLevel < 0.0f)
			{
				batteryLevel = 1.0f;
			}

			// The level is in 0..1 and drives the gauge fill directly.
			batteryGauge.fillAmount = batteryLevel;

			// Above 0.2 draws white, above 0.1 up to 0.2 yellow, and 0.1 or below orange, e.g.
			// 0.15 is yellow.
			if (0.2f < batteryLevel)
			{
				batteryGauge.color = batteryNormalColor;
			}
			else if (0.1f < batteryLevel)
			{
				batteryGauge.color = batteryWarningColor;
			}
			else
			{
				batteryGauge.color = batteryEmptyColor;
			}

			// Rounded from the fill, e.g. 0.456 shows 46%. An unsupported device shows 100%.
			batteryText.text = Mathf.RoundToInt(batteryGauge.fillAmount * 100f) + "%";

			// 次のバッテリー残量表示の更新時刻を設定
			this.nextBatteyUpdateTime = Time.unscaledTime + batteryUpdateInterval;
		}

		public void OnUpdateChannelDisp(int? channelNo)
		{
			// Null hides the label and leaves its old text; a value such as 3 shows ch.3.
			channelText.gameObject.SetActive(!(channelNo == null));
			if (channelNo == null)
			{
			}
			else
			{
				channelText.text = string.Format("ch.{0}", channelNo.Value);
			}
		}
	}

}
