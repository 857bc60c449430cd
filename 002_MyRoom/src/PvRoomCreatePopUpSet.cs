/*
 * Only holds references to a pop-up list, label and sprite.
 */
using UnityEngine;

public class PvRoomCreatePopUpSet : MonoBehaviour
{
	public PvPopUpList m_PopUpList;

	public UILabel m_NameLabel;

	public UISprite m_BackGroundSprite;
}
