/*
 * Drives one row of the character list. Select and NotSelect swap the background sprite and its
 * tint. SetInfo fills the row from a deleted-character record: it sets the name and player number
 * and builds the info text. NotPlayerInfo clears the name and moves the info label to a second,
 * larger layout for an empty row. The key sprite stays hidden until SetCharaExtentionBar shows it.
 */
using UnityEngine;

public class CharacterSelectBar : MonoBehaviour
{
	//背景(UIのサイズ固定のため)
	[SerializeField]
	private GameObject m_Back;

	//情報表示用ラベルオブジェクト
	[SerializeField]
	private GameObject m_infoInpurLabel;

	//名前表示用ラベル
	[SerializeField]
	private UILabel m_nameLabel;

	private Color m_OriginalColor;

	private int m_BarNo = 0;

	private int m_PlayerNo;

	[SerializeField]
	private UISprite m_KeySprite = null;

	/// <summary>
	/// Set in Awake to green at alpha 80 of 255 and used only by Select; NotSelect goes back to
	/// white.
	/// </summary>
	private Color m_SelectColor;

	[SerializeField]
	private GameObject m_reincarnationRoot = null;


	[SerializeField]
	private UILabel m_reincarnationNumText;

	private CharacterSelectWindow.ChrSelectBarType m_BarType;

	public int BarNo {
		get{ return m_BarNo; }
		set{ m_BarNo = value; }
	}

	public int PlayerNo {
		get{ return m_PlayerNo; }
		set{ m_PlayerNo = value; }
	}

	public string InfoInputLabel {
		set{
			m_infoInpurLabel.GetComponent<UILabel> ().text = value;
			// With a name shown the info label sits at (-180, -20) at scale 26; NotPlayerInfo uses
			// (-200, 0) at scale 28.
			m_infoInpurLabel.transform.SetLocalPosX (-180);
			m_infoInpurLabel.transform.SetLocalPosY (-20);
			m_infoInpurLabel.transform.localScale = new Vector3 (26,26,1);
		}
	}

	public string NameLabel {
		set{ 
			m_nameLabel.text = value;
		}
	}

	public CharacterSelectWindow.ChrSelectBarType BarType {
		get { return m_BarType; }
		set { m_BarType = value; }
	}

	public UISprite KeySprite {
		get{ return m_KeySprite;}
	}

    // Use this for initialization
    void Awake()
	{

		m_PlayerNo = 0;
		//キャラ拡張キー入力時の色
		m_SelectColor = new Color32(84,255,0,80);

		// The key sprite is optional here, but SetCharaExtentionBar uses it without a check, so
		// rows that call it need it assigned.
		if (m_KeySprite != null) {
			m_KeySprite.enabled = false;
		}

	}

	/// <summary>
	/// バー選択時の処理
	/// </summary>
	public void Select()
	{
		m_Back.GetComponent<UISlicedSprite>().spriteName = "common_select";
		m_Back.GetComponent<UISlicedSprite>().color = m_SelectColor;
	}

	/// <summary>
	/// バー未選択時の処理
	/// </summary>
	public void NotSelect()
	{
		m_Back.GetComponent<UISlicedSprite>().spriteName = "common_nonselect";
		m_Back.GetComponent<UISlicedSprite>().color = Color.white;
	}

	public void NotPlayerInfo()
	{
		m_nameLabel.text = string.Empty;
		m_infoInpurLabel.transform.SetLocalPosX (-200);
		m_infoInpurLabel.transform.SetLocalPosY (0);
		m_infoInpurLabel.transform.localScale = new Vector3 (28,28,1);

        SetReincarnationNum(0);
	}

	public void SetCharaExtentionBar()
	{
		m_KeySprite.enabled = true;
		m_infoInpurLabel.GetComponent<UILabel> ().color = Color.yellow;
	}

    public void SetReincarnationNum(int reincarnationNum)
    {
        //転生画像の表示をいったん廃止
        m_reincarnationRoot.SetActive(false);
    }

	/// <summary>
	/// バーに情報を登録する
	/// </summary>
	public void SetInfo(ref DeleteChrListResponse.DeleteCharacterInfo deletedCharaInfo)
	{
		// PlayerNo is set before playerNoText is built, because the format reads the property. For
		// example, number 3 and level 50 give "<BarletText with 3>  50<job name>".
		NameLabel = deletedCharaInfo.name;
		PlayerNo = deletedCharaInfo.number;
        string jobName = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(deletedCharaInfo.feature_no);
        SetReincarnationNum(deletedCharaInfo.reincarnationCount);

        string playerNoText = string.Format(StringTable.GetStringTable( StringTable.TableData.BarletText ), string.Format("{0}", PlayerNo));

        // Through the setter this also switches the info label to the named-row layout.
        InfoInputLabel = string.Format("{0}  {1}{2}", playerNoText, deletedCharaInfo.level, jobName);
	}



}
