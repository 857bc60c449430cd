/*
 * Displays the string table's CopyWrite text on a UI element under the UI root; Start chooses its
 * layout by screen orientation.
 */
using UnityEngine;


public class CopyWrite : MonoBehaviour {

	[SerializeField] private UILabel            m_label;

	public static CopyWrite Create() {
		return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH , "CopyWrite" ).GetComponent<CopyWrite>();
	}

	void Start() {
		if( GameSystem.inst.portraitMode ) {
			var          tf    = transform;
			var          scale = tf.localScale;
			m_label.text = StringTable.GetStringTable( StringTable.TableData.CopyWrite );
			tf.localScale = scale * 0.90f;
		} else {
			m_label.text = StringTable.GetStringTable( StringTable.TableData.CopyWrite );
			// Offsets by minus half the UI root's size, e.g. (-640,-360,0) for a 1280 by 720 root.
			transform.localPosition = new Vector3( - GameSystemBase.UIRootWidth * 0.5f , - GameSystemBase.UIRootHeight * 0.5f , 0 );
		}
	}
}
