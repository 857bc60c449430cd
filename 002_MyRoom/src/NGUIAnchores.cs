/*
 * Wraps a Resources prefab that holds five UIAnchor references for screen layout and exposes them
 * read-only. Create instantiates the prefab under a parent, and Awake then binds every active
 * child anchor to the NGUI main camera.
 */
using UnityEngine;

public class NGUIAnchores : MonoBehaviour
{
	[SerializeField]
	private UIAnchor m_anchor_bottom_left;

	[SerializeField]
	private UIAnchor m_anchor_center;

	[SerializeField]
	private UIAnchor m_anchor_party;

	[SerializeField]
	private UIAnchor m_anchor_npc_name;

	[SerializeField]
	private UIAnchor m_anchor_mob_name;

	public UIAnchor anchor_bottom_left => m_anchor_bottom_left;

	public UIAnchor anchor_center => m_anchor_center;

	public UIAnchor anchor_party => m_anchor_party;

	public UIAnchor anchor_npc_name => m_anchor_npc_name;

	public UIAnchor anchor_mob_name => m_anchor_mob_name;

	public static NGUIAnchores Create(Transform parent)
	{
		GameObject original = Resources.Load<GameObject>("NGUI_Anchores");
		return Object.Instantiate(original, parent).GetComponent<NGUIAnchores>();
	}

	public void Awake()
	{
		// Instantiate appends "(Clone)" to the name, so the prefab's name is restored here.
		base.gameObject.name = "NGUI_Anchores";
		UIAnchor[] componentsInChildren = GetComponentsInChildren<UIAnchor>();
		int num = componentsInChildren.Length - 1;
		while (num >= 0)
		{
			componentsInChildren[num].uiCamera = UICamera.mainCamera;
			num--;
		}
	}
}
