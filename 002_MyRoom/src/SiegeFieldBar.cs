/*
 * Init shows a field's name in the label and stores its field number, which stays zero until then.
 */
using UnityEngine;

public class SiegeFieldBar : MonoBehaviour {
	[SerializeField] UILabel nameLabel = null;

	public int	filedNo { get; private set; }

	public void	Init( FieldElement ele ) {
		SetLabelText(nameLabel, ele.field_jname);

		filedNo = ele.field_no;
	}

	internal static void SetLabelText(UILabel label, string text) {
		label.text = text;
	}
}
