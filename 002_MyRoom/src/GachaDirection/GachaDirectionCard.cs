/*
 * A gacha result card that shows a prize's effects, icon and name. Create instantiates the card
 * prefab under a given parent. Awake then builds the ItemIcon, so the itemElement and openState
 * setters work only after Awake has run. Effects assigned to the card are reparented under their
 * root objects and given a sorting layer. prizeElement must be set before openState becomes
 * Opened, because the name fade-in reads its rarity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using PaidShop;

namespace GachaDirection
{
using uTools;
/// ガチャ演出用のカードクラス.
public class GachaDirectionCard : ButtonControlBase<GachaDirectionCard>
{
	#region Static Method.
	public static GachaDirectionCard Create(Transform root)
	{
		// Load returns null if no prefab exists at this Resources path.
		var original = Resources.Load<GameObject>("Gizmos/Prefab/Direction/GachaDirectionCard");
		var instance = GameObject.Instantiate(original, root);
		return instance.GetComponent<GachaDirectionCard>();
	}
	#endregion

	#region Inspector Field.
	[SerializeField] GameObject _backEffectRoot;
	[SerializeField] GameObject _itemIconRoot;
	[SerializeField] GameObject _frontEffectRoot;
	[SerializeField] Text _itemNameLabel;
	#endregion

	#region Public Property.
	public ItemIcon itemIcon { get; private set; }
	public GameObject backEffect
	{
		get{ return _backEffect; }
		set{
			// Replacing the back effect destroys the previous one. Assigning null only clears it.
			if(_backEffect) Destroy(_backEffect);
			_backEffect = value;
			if(_backEffect)
			{
				// Passing false keeps the effect's local transform, so it sits relative to the
				// root.
				_backEffect.transform.SetParent(backEffectRoot.transform, false);
				GachaDirection.SetSortingOrder(_backEffect, GachaDirection.OrderLayer.BackEffect);
			}
		}
	}
	public GameObject frontEffect
	{
		get{ return _frontEffect; }
		set{
			// This setter only replaces the reference. It does not destroy the previous front
			// effect object.
			_frontEffect = value;
			if(_frontEffect)
			{
				_frontEffect.transform.SetParent(frontEffectRoot.transform, false);
				GachaDirection.SetSortingOrder(_frontEffect, GachaDirection.OrderLayer.FrontEffect);
			}
		}
	}
	public PaidShop.GachaProductObtain prizeElement { 
		get { return _prizeElement; }
		set { _prizeElement = value;
			// Reads product_name straight away, so a null prize is not handled here.
			UIUtil.SetTextWithMultiLineBestFit(itemNameLabel, _prizeElement.product_name);
		}
	}
	public ItemElement itemElement {
		get { return _itemElement; }
		set { _itemElement = value;
			itemIcon.SetItemInfo(value);
		}
	}
	public State openState {
		get { return _openState; }
		set { 
			_openState = value;
			// Every state first hides both the icon and the label. Closed leaves them hidden.
			itemIcon.gameObject.SetActive(false);
			itemNameLabel.gameObject.SetActive(false);

			if(value == State.Opening)
			{
				itemIcon.gameObject.SetActive(true);
			}else if(value == State.Opened)
			{
				itemIcon.gameObject.SetActive(true);
				itemNameLabel.gameObject.SetActive(true);
				// The delay comes from the prize's rare and dispRare, so prizeElement must already
				// be set.
				TweenAlpha.Begin(itemNameLabel.gameObject, 0f, 1f, 0.4f, GachaDirection.GetNameDispWait(prizeElement.rare, prizeElement.dispRare));
			}
		}
	}
	#endregion

	#region Private Field.
	GameObject _backEffect;
	GameObject _frontEffect;
	PaidShop.GachaProductObtain _prizeElement;
	ItemElement _itemElement;
	State _openState;
	#endregion

	#region Private Property.
	GameObject backEffectRoot {get{ return _backEffectRoot; }}
	GameObject itemIconRoot {get{ return _itemIconRoot; }}
	GameObject frontEffectRoot {get{ return _frontEffectRoot; }}
	Text itemNameLabel {get{ return _itemNameLabel; }}
	#endregion

	#region MonoBehaiveur Method.
	protected override void Awake()
	{
		// base.Awake runs before the icon is built.
		base.Awake();
		itemIcon = ItemIcon.Create(itemIconRoot.transform);
	}
	#endregion

	#region Public Enum.
	public enum State
	{
		Closed,
		Opening,
		Opened
	}
	#endregion
}
}
