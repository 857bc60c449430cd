/*
 * Only holds label references for a weapon selection window, set through Unity serialization of
 * private fields, and defines no methods.
 */
using UnityEngine;

/// <summary>
/// 興奮系武器選択ウィンドウ
/// </summary>
public class EquipArousalItemSelectWindow : MonoBehaviour
{
	[SerializeField] private UILabel m_LeftTileLabel;
	[SerializeField] private UILabel m_RightTileLabel;
	[SerializeField] private UILabel m_ItemList;
	[SerializeField] private UILabel m_SelectItem;
	[SerializeField] private UILabel m_SelectItemInfoLebel;
	[SerializeField] private UILabel m_LeftButtonLabel;
	[SerializeField] private UILabel m_RightButtonLabel;
}
