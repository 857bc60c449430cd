/*
 * Shows the confirmation step before a recycle and sends the player's choice back to the
 * AvatarRecycle2Manager found on the parent object in Awake. Start connects the window's
 * "RecycleButton" and "BackButton" clicks to the manager's DoRecycle and
 * ChangeMaterialAvatarSelect. Init fills both child windows from the chosen base and material
 * items, then rebuilds keyboard focus over their controls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 素材アバター確認画面
/// </summary>
public class AvatarRecycle2MaterialAvatarConfirmation : UiPanelControl
{
	[SerializeField] AvatarRecycle2MaterialAvatarConfirmationWindow m_confirmation_window = default;
	[SerializeField] AvatarRecycle2RecycleResultWindow m_result_window = default;

	AvatarRecycle2Manager m_manager;
	UIFocusableComponent m_focus;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AvatarRecycle2MaterialAvatarConfirmation()
	{
		// None.
	}

	protected override void Awake()
	{
		base.Awake();
		m_manager = transform.parent.gameObject.GetComponent<AvatarRecycle2Manager>();
	}

	void Start()
	{
		// 錬成ボタン
		m_confirmation_window.AddButtonClickCallBack("RecycleButton", delegate ()
		{
			// Runs only when the window's OnChildClick sees a child named "RecycleButton"; the
			// window's dictionary already exists because its Awake runs before this Start.
			m_manager.DoRecycle();
		});

		// 戻るボタン
		m_confirmation_window.AddButtonClickCallBack("BackButton", delegate ()
		{
			m_manager.ChangeMaterialAvatarSelect();
		});
	}

	//========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="base_item">Base item.</param>
	/// <param name="material_items">Material items.</param>
	public void Init(AvatarRecycle2Manager.MaterialItemInfo base_item, AvatarRecycle2Manager.MaterialItemInfo[] material_items)
	{
		m_confirmation_window.SetItems(base_item, material_items);

		// The result window shows the item that the base item's recycle entry creates, not the
		// base item itself.
		AvatarRecycle2Element element = GlobalResources.GLOBAL_RESOURCES.avatarRecycle2Data.find(base_item.id);
		m_result_window.SetItem(element.create_item);

		SetForcus();
	}

	void SetForcus()
	{
		List<GameObject> l_forcus_object = new List<GameObject>();

		l_forcus_object.AddRange(m_confirmation_window.GetForcusObjectList());
		l_forcus_object.AddRange(m_result_window.GetForcusObjectList());

		// Init can run again for a new selection, so the old focus object is destroyed before a
		// new one is made over the fresh control list.
		if (m_focus != null)
		{
			Destroy(m_focus.gameObject);
		}

		// The confirmation window's objects come first and the result window's follow, and focus
		// moves vertically through them in that order.
		m_focus = UIFocusableComponent.CreateAndSetFocus(l_forcus_object.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	//========================================================================
	/// <summary>
	/// バックキー時の動作
	/// </summary>
	override public void OnBackKey()
	{
		// The back key does the same thing as the on-screen back button.
		m_manager.ChangeMaterialAvatarSelect();
	}
	//========================================================================
}
