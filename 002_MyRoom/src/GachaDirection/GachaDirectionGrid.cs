/*
 * Shows gacha prizes as cards that flip one after another. Create instantiates the panel prefab,
 * stores the resource cache, preview pack and display data, fills the gem frame and disables the
 * buttons. SetInfo then adds one card per prize and starts OpenTask, which reveals each card with
 * effects, a flash and a sound, and then enables the buttons. Close and continue clicks reach the
 * public UnityEvents, and a card click opens a GachaResultWindow, unless isManagerBusy returns
 * true. OnDestroy removes the result window and the reparented cloud and background objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UGUI;

namespace GachaDirection {

  /// <summary>
  /// カード表示UI。景品ごとにカードを並べて順にめくり、めくり終えると閉じる／もう１回を押せる。
  /// めくったカードを押すと景品の詳細(GachaResultWindow)を開く。
  /// </summary>
  public class GachaDirectionGrid : UGUI.UIPanel {

    /// <summary>
    /// Prefab path handed to UIUtil.CreatePanelUI in Create.
    /// </summary>
    private static readonly string RESOURCES_PATH = "Gizmos/Prefab/Direction/GachaDirectionGrid";

    [SerializeField] private PaidShop.PaidShopFrameArea _frameArea;
    [SerializeField] private Transform _cardRoot;
    [SerializeField] private Button _closeButton;
    [SerializeField] private Button _continueButton;

    /// <summary>
    /// 枠(タイトル、ジェム表示)
    /// </summary>
    public PaidShop.PaidShopFrameArea frameArea { get { return _frameArea; } }

    /// <summary>
    /// マネージャーが処理中か。処理中は閉じる／もう１回／カードを受け付けない
    /// </summary>
    public System.Func<bool> isManagerBusy { private get; set; }

    /// <summary>
    /// Both events are created in Awake and fire from the button listeners only when IsBusy is
    /// false.
    /// </summary>
    public UnityEvent onClickClose { get; private set; }
    public UnityEvent onClickContinue { get; private set; }

    /// <summary>
    /// 煙。UIの後ろに描く
    /// </summary>
    public GameObject cloudEffect {
      get { return _cloudEffect; }
      // Assigning null just clears the field; otherwise the object becomes a child of this panel
      // and keeps its local transform, and OnDestroy destroys it along with the panel.
      set {
        _cloudEffect = value;
        if (_cloudEffect) {
          _cloudEffect.transform.SetParent(transform, false);
          GachaDirection.SetSortingOrder(_cloudEffect, GachaDirection.OrderLayer.CloudEffect);
        }
      }
    }

    /// <summary>
    /// 演出終了後背面
    /// </summary>
    public GameObject backgroundObject {
      get { return _backgroundObject; }
      set {
        // Same handling as cloudEffect, but the object is sorted into the BackgroundMap layer.
        _backgroundObject = value;
        if (_backgroundObject) {
          _backgroundObject.transform.SetParent(transform, false);
          GachaDirection.SetSortingOrder(_backgroundObject, GachaDirection.OrderLayer.BackgroundMap);
        }
      }
    }

    /// <summary>
    /// 並べたカード。景品の順
    /// </summary>
    private List<GachaDirectionCard> cards { get; set; }

    /// <summary>
    /// 全カードをめくり終えたか
    /// </summary>
    private bool isOpened { get; set; }

    private GameObject _cloudEffect;
    private GameObject _backgroundObject;
    private CompactDictionary<string, GameObject> resourcesTable { get; set; }
    private PaidShop.AvatarPreviewPack previewPack { get; set; }
    private GachaDirection.DispData dispData { get; set; }
    private GachaResult.GachaResultWindow resultWindow { get; set; }

    /// <summary>
    /// カード表示UIを作る。ボタンはめくり終えるまで押せない
    /// </summary>
    public static GachaDirectionGrid Create(CompactDictionary<string, GameObject> resourcesTable, PaidShop.AvatarPreviewPack previewPack, PaidShop.GemData gemData, GachaDirection.DispData dispData) {
      var result = UIUtil.CreatePanelUI<GachaDirectionGrid>(RESOURCES_PATH, CanvasManager.Layer.Content);
      result.resourcesTable = resourcesTable;
      result.previewPack = previewPack;
      result.dispData = dispData;
      result.frameArea.SetGem(gemData.gem, gemData.ticket);
      result.frameArea.SetGemEnable(dispData.gemOk, dispData.ticketOk);
      // The buttons stay disabled until OpenTask ends; this call also hides the continue button
      // unless dispData.continueOk is set.
      result.SetButtonsInteractable(false);
      return result;
    }

    private void Awake() {
      onClickClose = new UnityEvent();
      onClickContinue = new UnityEvent();
      cards = new List<GachaDirectionCard>();
      if (_closeButton) {
        // IsBusy is checked at click time, so a click made while the manager is busy is dropped,
        // not queued.
        _closeButton.onClick.AddListener(() => { if (!IsBusy()) onClickClose.Invoke(); });
      }
      if (_continueButton) {
        _continueButton.onClick.AddListener(() => { if (!IsBusy()) onClickContinue.Invoke(); });
      }
    }

    private void OnDestroy() {
      if (resultWindow) {
        Destroy(resultWindow.gameObject);
      }
      if (_cloudEffect) {
        Destroy(_cloudEffect);
      }
      if (_backgroundObject) {
        Destroy(_backgroundObject);
      }
    }

    /// <summary>
    /// 景品ごとにカードを並べてめくり始める。skipOpenなら全部めくった状態で出す
    /// </summary>
    public void SetInfo(PaidShop.GachaPurchaseInfo info, bool skipOpen) {
      // Cards are added in prize order, which is also the order in which OpenTask reveals them.
      for (var i = 0; i < info.gacha_prize.Count; ++i) {
        var prize = info.gacha_prize[i];
        var card = GachaDirectionCard.Create(_cardRoot);
        card.prizeElement = prize;
        // If itemElement is null, OnClickCard ignores this card.
        card.itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(prize.game_id);
        card.openState = GachaDirectionCard.State.Closed;
        // A reversed card shows the reversal backside over its shown rarity's one.
        card.backEffect = InstantiateResource(prize.dispRare != prize.rare ?
          GachaDirection.GetReversalBacksideEffectPath(prize.dispRare) :
          GachaDirection.GetBacksideEffectPath(prize.dispRare));
        card.onClick.AddListener(OnClickCard);
        cards.Add(card);
      }
      // StartCoroutine runs until the first yield. With skipOpen true the loop never yields, so
      // every card is Opened and the buttons are enabled before SetInfo returns.
      StartCoroutine(OpenTask(skipOpen));
    }

    /// <summary>
    /// 順にめくる。めくるたびに枠フラッシュと結果SE、表示時間はカードの演出に従う
    /// </summary>
    private IEnumerator OpenTask(bool skipOpen) {
      for (var i = 0; i < cards.Count; ++i) {
        var card = cards[i];
        var prize = card.prizeElement;
        if (!skipOpen) {
          card.openState = GachaDirectionCard.State.Opening;
          card.frontEffect = InstantiateResource(GachaDirection.GetOpenEffectPath(prize.rare, prize.dispRare));
          var flash = InstantiateResource(GachaDirection.GetFlashEffectPath(prize.rare, prize.dispRare));
          if (flash) {
            // The flash is parented to the panel, not to the card, and sorted into the FlashEffect
            // layer.
            flash.transform.SetParent(transform, false);
            GachaDirection.SetSortingOrder(flash, GachaDirection.OrderLayer.FlashEffect);
          }
          var se = PlayOpenSE(prize);
          // For example, a prize with rare 5 and dispRare 3 passes DefaultReversalOpenWaitSec as
          // the second argument, and a prize with equal rarities passes DefaultOpenWaitSec.
          var wait = GachaDirection.GetEventTime(card.frontEffect,
            prize.rare == prize.dispRare ? GachaDirection.DefaultOpenWaitSec : GachaDirection.DefaultReversalOpenWaitSec);
          yield return new WaitForSeconds(wait);
          // The flash and the sound last for one wait and are destroyed before the next card
          // starts.
          if (flash) {
            Destroy(flash);
          }
          if (se) {
            Destroy(se.gameObject);
          }
        }
        card.openState = GachaDirectionCard.State.Opened;
      }
      // Set only after the last card, so no card can be clicked while any card is still turning.
      isOpened = true;
      SetButtonsInteractable(true);
    }

    /// <summary>
    /// めくったカードの景品詳細を開く
    /// </summary>
    private void OnClickCard(GachaDirectionCard card) {
      // Only one result window can be open at a time, and only once all cards are open and the
      // manager is idle.
      if (!isOpened || IsBusy() || resultWindow || card.itemElement == null) {
        return;
      }
      // The close callback destroys the window and clears the field, which lets the next card
      // click pass the guard above.
      resultWindow = GachaResult.GachaResultWindow.Create(() => {
        if (resultWindow) {
          Destroy(resultWindow.gameObject);
          resultWindow = null;
        }
      });
      if (resultWindow) {
        resultWindow.SetItemInfo(card.itemElement, previewPack);
        StartCoroutine(resultWindow.OpenTask());
      }
    }

    private void SetButtonsInteractable(bool interactable) {
      if (_closeButton) {
        _closeButton.interactable = interactable;
      }
      if (_continueButton) {
        // Visibility follows dispData.continueOk on every call, whatever the interactable value
        // is.
        _continueButton.gameObject.SetActive(dispData.continueOk);
        _continueButton.interactable = interactable;
      }
    }

    private bool IsBusy() {
      return isManagerBusy != null && isManagerBusy.Invoke();
    }

    /// <summary>
    /// リソースキャッシュから生成。読めていないものはnull
    /// </summary>
    private GameObject InstantiateResource(string key) {
      GameObject resource;
      // Each failure case returns null instead of throwing: an empty key, no table, an unknown
      // key, or a destroyed prefab. Callers check the result for null.
      if (string.IsNullOrEmpty(key) || resourcesTable == null || !resourcesTable.TryGetValue(key, out resource) || !resource) {
        return null;
      }
      return Instantiate(resource);
    }

    private AudioSource PlayOpenSE(PaidShop.GachaProductObtain prize) {
      var gameObject = InstantiateResource(GachaDirection.GetOpenSE(prize.rare, prize.dispRare));
      if (!gameObject) {
        return null;
      }
      var audioSource = gameObject.GetComponent<AudioSource>();
      if (audioSource) {
        // Mute and volume are taken from the UI sound config and set before Play.
        audioSource.mute = GameSystem.inst.uiSoundConfig.isMuteUi;
        audioSource.volume = GameSystem.inst.uiSoundConfig.uiVolume;
        audioSource.Play();
      }
      // Null when the key yields no object or the object has no AudioSource.
      return audioSource;
    }
  }
}
