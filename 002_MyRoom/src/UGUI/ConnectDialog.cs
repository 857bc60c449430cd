/*
 * Connecting dialog that shows its label text in a UGUI Text. Destroy clears the shared
 * ConnectingDialogBase.Inst before destroying itself immediately, and SetModal does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class ConnectDialog : ConnectingDialogBase
	{
		[SerializeField]
		private Text _messageText;
		private Text messageText { get { return _messageText; } }

		protected override string labelText
		{
			get
			{
				return messageText.text;
			}
			set
			{
				messageText.text = value;
			}
		}

		public override void Destroy()
		{
			ConnectingDialogBase.Inst = null;
			GameObject.DestroyImmediate(gameObject);
		}

		public override void SetModal()
		{
		}
	}
}
