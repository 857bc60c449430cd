using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using PaidShop;

namespace GachaDirection
{
/// ガチャ演出用のカード一覧画面.
/// One card per prize, back side up, turned over one after another (at once when the opening is
/// skipped). Close and continue answer only once every card is open and the manager is free.
public class GachaDirectionGrid : MonoBehaviour
{
	#region Static Method.
	/// <summary>
	/// Loads the grid prefab from Resources; the effects come from the direction's resource cache.
	/// </summary>
	public static GachaDirectionGrid Create(CompactDictionary<string, GameObject> resourcesTable, AvatarPreviewPack previewPack, GemData gemData, GachaDirection.DispData dispData)
	{
		var original = Resources.Load<GameObject>("Gizmos/Prefab/Direction/GachaDirectionGrid");
		var grid = GameObject.Instantiate(original).GetComponent<GachaDirectionGrid>();
		grid.resourcesTable = resourcesTable;
		grid.previewPack = previewPack;
		grid.frameArea.SetGem(gemData.gem, gemData.ticket);
		grid.frameArea.SetGemEnable(dispData.gemOk, dispData.ticketOk);
		grid.continueButton.gameObject.SetActive(dispData.continueOk);
		return grid;
	}
	#endregion

	#region Inspector Field.
	[SerializeField] PaidShopFrameArea _frameArea;
	[SerializeField] GameObject _cardRoot;
	[SerializeField] GameObject _effectRoot;
	[SerializeField] Button _closeButton;
	[SerializeField] Button _continueButton;
	#endregion

	#region Public Property.
	public PaidShopFrameArea frameArea { get { return _frameArea; } }
	public Button.ButtonClickedEvent onClickClose { get { return _onClickClose; } }
	public Button.ButtonClickedEvent onClickContinue { get { return _onClickContinue; } }
	/// マネージャー処理中か.
	public Func<bool> isManagerBusy { get; set; }
	/// The character the tutorial lottery previews its prizes on.
	public AvatarPreviewPack previewPack { get; private set; }
	public GameObject cloudEffect
	{
		get { return _cloudEffect; }
		set { _cloudEffect = SetEffect(_cloudEffect, value); }
	}
	public GameObject backgroundObject
	{
		get { return _backgroundObject; }
		set { _backgroundObject = SetEffect(_backgroundObject, value); }
	}
	#endregion

	#region Private Field.
	Button.ButtonClickedEvent _onClickClose = new Button.ButtonClickedEvent();
	Button.ButtonClickedEvent _onClickContinue = new Button.ButtonClickedEvent();
	GameObject _cloudEffect;
	GameObject _backgroundObject;
	CompactDictionary<string, GameObject> resourcesTable;
	List<GachaDirectionCard> cards = new List<GachaDirectionCard>();
	bool isOpening;
	#endregion

	#region Private Property.
	Button continueButton { get { return _continueButton; } }
	#endregion

	#region MonoBehaiveur Method.
	void Awake()
	{
		_closeButton.onClick.AddListener(() => OnClickButton(onClickClose));
		_continueButton.onClick.AddListener(() => OnClickButton(onClickContinue));
	}
	#endregion

	#region Public Method.
	/// <summary>
	/// Lays out the prizes of the spin and starts turning the cards over.
	/// </summary>
	public void SetInfo(PaidShop.GachaPurchaseInfo info, bool skipOpen)
	{
		foreach (var card in cards)
		{
			Destroy(card.gameObject);
		}
		cards.Clear();
		foreach (var prize in info.gacha_prize)
		{
			var card = GachaDirectionCard.Create(_cardRoot.transform);
			card.prizeElement = prize;
			card.itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(prize.game_id);
			card.backEffect = InstantiateFromResourceTable(GachaDirection.GetBacksideEffectPath(prize.rare));
			card.openState = GachaDirectionCard.State.Closed;
			cards.Add(card);
		}
		StartCoroutine(OpenTask(skipOpen));
	}
	#endregion

	#region Private Method.
	IEnumerator OpenTask(bool skipOpen)
	{
		isOpening = true;
		foreach (var card in cards)
		{
			if (!skipOpen)
			{
				card.openState = GachaDirectionCard.State.Opening;
				card.frontEffect = InstantiateFromResourceTable(GachaDirection.GetOpenEffectPath(card.prizeElement.rare, card.prizeElement.dispRare));
				yield return new WaitForSeconds(GachaDirection.GetEventTime(card.frontEffect, GachaDirection.DefaultOpenWaitSec));
			}
			card.openState = GachaDirectionCard.State.Opened;
		}
		isOpening = false;
	}

	void OnClickButton(Button.ButtonClickedEvent clickEvent)
	{
		if (isOpening || (isManagerBusy != null && isManagerBusy()))
		{
			return;
		}
		clickEvent.Invoke();
	}

	/// <summary>
	/// The new effect replaces the old one under the effect root.
	/// </summary>
	GameObject SetEffect(GameObject current, GameObject next)
	{
		if (current)
		{
			Destroy(current);
		}
		if (next)
		{
			next.transform.SetParent(_effectRoot.transform, false);
		}
		return next;
	}

	GameObject InstantiateFromResourceTable(string key)
	{
		GameObject resource;
		if (!resourcesTable.TryGetValue(key, out resource) || !resource)
		{
			return null;
		}
		return GameObject.Instantiate(resource);
	}
	#endregion
}
}
