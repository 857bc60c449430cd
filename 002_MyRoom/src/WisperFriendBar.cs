/*
 * Shows one friend row in the whisper friend list: name, level, job and online state. SetInfo
 * stores the receiver, the message name and the FriendInfo, and it must run before OnClick or
 * BackColorCheck, which read them. A click sends the FriendInfo to the receiver by SendMessage.
 * BackColorCheck highlights the row whose character number matches. Each frame, Update turns the
 * collider off while the row lies too far from the centre of the clipping panel.
 */
using UnityEngine;

/// <summary>
/// ウィスパーの個人操作クラス
/// </summary>
public class WisperFriendBar : MonoBehaviour {

	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_LevelLabel;
	[SerializeField]
	private UILabel m_JobLabel;
	[SerializeField]
	private UILabel m_OnlineLabel;
	[SerializeField]
	private UISlicedSprite m_buttonBack = default;

	private GameObject eventReceiver;
	private string callWhenSelected;
	private FriendInfo friendInfo;
	private WisperChatExec whisExec;

	private UIPanel m_panel;
	private Transform parent;
	
	// 非選択状態の色
	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	// 選択状態の色
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	// 非選択時のスプライト名
	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	// 選択時のスプライト名
	private const string SELECT_SPRITE = "windowFrameWhite";
	/// <summary>
	/// Half height, in local units, of the band around the clip centre where the row stays
	/// clickable.
	/// </summary>
	private readonly int WINDOW_HALF_SIZE = 210;

	void Start()
    {
		parent = base.transform.parent;
		// The row expects its grandparent to carry the UIPanel that clips the list.
		m_panel = parent.parent.GetComponent<UIPanel>();
    }

	void Update() {
		// The clip centre is moved into the parent's space. With clip y 0, parent y 0 and row y
		// -300, 0 > -90, so the collider turns off.
		if((m_panel.clipRange.y - parent.localPosition.y) > (base.transform.localPosition.y + WINDOW_HALF_SIZE) ||
			(m_panel.clipRange.y - parent.localPosition.y) < (base.transform.localPosition.y - WINDOW_HALF_SIZE)) {

			base.GetComponent<Collider>().enabled = false;
			return;
		}

		base.GetComponent<Collider>().enabled = true;
	}

	/// <summary>
	/// 情報を受け取り、各ラベルを編集
	/// </summary>
	/// <param name="in_eventReceiver"></param>
	/// <param name="in_info"></param>
	public void SetInfo(GameObject in_eventReceiver, string callName, FriendInfo in_info) {
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		friendInfo = in_info;
		//名前
		m_NameLabel.text = in_info.inCharaName;
		//レベル
		m_LevelLabel.text = in_info.inLevel.ToString();
		//ジョブ
		m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(friendInfo.inJobNo);

		if(friendInfo.inLogined)
        {
			//オンラインかどうか
			m_OnlineLabel.text = StringTable.GetStringTable(StringTable.TableData.ONLINE);
        }
        else
        {
			m_OnlineLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFLINE);
		}
		
	}
    
	void OnClick()
	{
		// DontRequireReceiver means no error is raised if the receiver has no method of that name.
		eventReceiver.SendMessage(callWhenSelected, friendInfo, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// 現在の参照先によってBar背景の色を変化
	/// </summary>
	/// <param name="select_pc_no">参照先pc</param>
	public void BackColorCheck(int select_pc_no)
    {
		if (friendInfo.inCharaNo == select_pc_no)
		{
			//選択した人の色
			if (m_buttonBack.spriteName != WisperFriendBar.SELECT_SPRITE)
                m_buttonBack.spriteName = WisperFriendBar.SELECT_SPRITE;
			// The sprite is set only when it differs, but the colour is set on every call.
			m_buttonBack.color = SELECT_COLOR;
			return;
		}

		//選択していない人の色
		if(m_buttonBack.spriteName != WisperFriendBar.NON_SELECT_SPRITE)
			m_buttonBack.spriteName = WisperFriendBar.NON_SELECT_SPRITE;

		m_buttonBack.color = NON_SELECT_COLOR;
	}
}
