/*
 * Shows a dialog listing the campaigns an NPC's shop offers and lets the player apply for one or
 * open its detail page. Init must be called before the first frame, because the Start coroutine
 * reads the NPC's shopNo to fetch the campaign list. Start keeps only campaigns known to the
 * global campaign data, then builds the window and selects the first bar. The isExecuting flag
 * blocks overlapping clicks while a close or apply is running. Destroying this object removes the
 * window and sets the flag that IsFinish reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using static StringTable;

public class CampaignApplyControl : MonoBehaviour {
  /// <summary>
  /// バーの情報クラス
  /// </summary>
  public class CampaignApplyBarData {
    public CampaignElement element { get; private set; }
    public bool isApplied { get; private set; }

    /// <summary>
    /// Pairs a campaign's master data with the server's applied state for that campaign; both are
    /// fixed at construction.
    /// </summary>
    public CampaignApplyBarData(CampaignElement element, bool isApplied) {
      this.element = element;
      this.isApplied = isApplied;
    }
  }


  protected virtual CampaignApplyWindow window { get; set; }
  /// <summary>
  /// Set while a close or an apply runs; every click handler and task returns early while it is
  /// true.
  /// </summary>
  private bool isExecuting { get; set; } = false;
  private NPCElement npcElement { get; set; } = null;
  /// <summary>
  /// The bar last passed to OnClickBar; it is null until a list is shown, and again after an empty
  /// list is shown.
  /// </summary>
  private CampaignApplyBarData selectedData { get; set; } = null;

  public void Init(NPCElement npcElement) {
    this.npcElement = npcElement;
  }


  private IEnumerator Start() {
    CampaignApplyBarData[] showData = null;
    {
      GetCampaignListResponsePacket response = null;
      CommonUtilBase.CreateConnectDialog();
      // The callback stores the packet, and the yield waits for the request coroutine, so response
      // is read only after the request has run.
      yield return CommonApi.CampaignListGetSrart((res) => response = res, npcElement.shopNo);
      showData = FilterCampaign(response.CampaignInfoList);
    }

    // ローディングを閉じてから情報を生成する
    CommonUtilBase.DeleteConnectDialog();

    CreateWindow();
    // With no usable campaigns, an empty window is still created, and then this object is
    // destroyed, which also removes the window through OnDestroy.
    if (showData.Length > 0) {
      SetElements(showData);
    } else {
      var okWindow = OkWindowExec.Create(null, GetStringTable(TableData._5752_AppSys00100_Title), GetStringTable(TableData._5758_WEB_CAMPAIGNAPPLY_NOCAMPAIGN));
      // Unity's bool conversion on the object makes this wait end once the OK window has been
      // destroyed.
      yield return new WaitWhile(() => okWindow);
      Destroy(this.gameObject);
    }
  }

  /// <summary>
  /// 解放処理
  /// </summary>
  void OnDestroy() {
    DestroyWindow();
    // Callers polling IsFinish see true only after the window has been removed.
    isFinish = true;
  }

  private bool isFinish = false;

  /// <summary>
  /// The dialog has been closed (the control destroyed).
  /// </summary>
  public bool IsFinish() {
    return isFinish;
  }

  /// <summary>
  /// ダイアログ生成
  /// </summary>
  protected virtual void CreateWindow() {
    var rootObject = GameSystemBase.UIRoot.gameObject;
    var dialog = CommonApiBase.CreateUi(rootObject, null, "CampaignApplyDialog", true);

    window = dialog.GetComponent<CampaignApplyWindow>();
    window.onClickBar.AddListener(OnClickBar);

    window.onClickClose.AddListener(OnClickCloseButton);
    window.onClickApply.AddListener(OnClickApplyButton);
    window.onClickUrl.AddListener(OnClickDetailButton);
  }

  /// <summary>
  /// ダイアログ解放
  /// </summary>
  public virtual void DestroyWindow() {
    // Unity's null check skips cleanup when Start destroyed the object before it created the
    // window.
    if (window) {
      window.onClickBar.RemoveListener(OnClickBar);
      Destroy(window.gameObject);
      window.onClickClose.RemoveListener(OnClickCloseButton);
      window.onClickApply.RemoveListener(OnClickApplyButton);
      window.onClickUrl.RemoveListener(OnClickDetailButton);
    }
  }


  /// <summary>
  /// グループをタップ時の挙動
  /// </summary>
  /// <param name="barData"></param>
  private void OnClickBar(CampaignApplyBarData barData) {
    // Ignored during an apply, so the selection cannot change under ApplyTask.
    if (isExecuting) return;

    selectedData = barData;
    window.SetDetailElement(barData);
  }

  /// <summary>
  /// 閉じるボタンをタップ時の挙動
  /// </summary>
  private void OnClickCloseButton() {
    if (isExecuting) return;
    isExecuting = true;
    // isExecuting is never reset here, because the object is being destroyed and OnDestroy
    // finishes the cleanup.
    Destroy(this.gameObject);
  }

  /// <summary>
  /// 申し込みボタンタップ時の挙動
  /// </summary>
  private void OnClickApplyButton() {
    if (isExecuting) return;
    if (selectedData == null) return;

    StartCoroutine(ApplyTask(selectedData.element));
  }

  /// <summary>
  /// 詳細ボタンタップ時の挙動
  /// </summary>
  private void OnClickDetailButton() {
    if (isExecuting) return;
    if (selectedData == null) return;

    StartCoroutine(OpenUrlTask(selectedData.element));
  }


  /// <summary>
  /// キャンペーンにある全リストをフィルター
  /// </summary>
  /// <param name="list"></param>
  /// <returns></returns>
  private CampaignApplyBarData[] FilterCampaign(List<CampaignInfo> list) {
    var temp = new List<CampaignApplyBarData>();

    // Server entries missing from the local campaign data are dropped and order is kept; for
    // example, if the server returns 3, 7 and 9 and only 3 and 9 are found, two bars remain.
    for (int i = 0; i < list.Count; i++) {
      var info = list[i];
      var element = GlobalResources.GLOBAL_RESOURCES.campaignData.find(info.CampaignNo);
      if (element != null) {
        temp.Add(new CampaignApplyBarData(element, info.IsApplied));
      }
    }
    return temp.ToArray();
  }

  /// <summary>
  /// 要素を挿入後に先頭を選択状態にする処理
  /// 基本的にはこの関数を呼ぶ
  /// </summary>
  /// <param name="elements"></param>
  private void SetElements(CampaignApplyBarData[] elements) {
    window.SetElements(elements);
    // Selecting the first bar fills the detail pane; an empty array passes null, which clears
    // selectedData.
    OnClickBar(elements.Length > 0 ? elements[0] : null);
  }

  /// <summary>
  /// Re-fetches and redraws the list without its own connect dialog; ApplyTask wraps it in one.
  /// </summary>
  private IEnumerator UpdateCampaignList() {
    GetCampaignListResponsePacket response = null;
    yield return CommonApi.CampaignListGetSrart((res) => response = res, npcElement.shopNo);
    var updateCampaignList = FilterCampaign(response.CampaignInfoList);
    SetElements(updateCampaignList);
  }


  /// <summary>
  /// キャンペーンの詳細URLをブラウザで開く
  /// </summary>
  /// <param name="element"></param>
  /// <returns></returns>
  private IEnumerator OpenUrlTask(CampaignElement element) {
    if (isExecuting) yield break;
    // The body never yields a value, so the browser opens inside the StartCoroutine call.
    CommonUtilBase.SpawnBrowser(element.url, false);
  }

  /// <summary>
  /// キャンペーン申し込みタスク
  /// </summary>
  /// <param name="element"></param>
  /// <returns></returns>
  private IEnumerator ApplyTask(CampaignElement element) {
    if (isExecuting) yield break;

    isExecuting = true;
    // The window is hidden while the confirm and result dialogs show, and it is shown again on
    // cancel or after the refresh.
    window.gameObject.SetActive(false);

    bool isOkay = false;
    {
      var okCancel = YesNoExec.Create((res) => isOkay = res, GetStringTable(TableData._5752_AppSys00100_Title), string.Format(GetStringTable(TableData._5755_WEB_CAMPAIGNAPPLY_QUESTIONAPPLY), element.name));
      okCancel.SetButtonText(GetStringTable(TableData._5754_WEB_CAMPAIGNAPPLY_APPLY), StringTable.GetStringTable(TableData._1_OK_TableId));
      yield return new WaitWhile(() => okCancel);
    }
    if (isOkay == false) {
      isExecuting = false;
      window.gameObject.SetActive(true);
      yield break;
    }

    {
      ServerApiResult result = ServerApiResult.None;
      string title = null;
      string message = null;

      CommonUtilBase.CreateConnectDialog();
      // If the callback never runs, result stays None and falls into the default failure message.
      yield return CommonApi.CampaignApplySrart((res) => result = res.Result, element.id);
      CommonUtilBase.DeleteConnectDialog();

      title = GetStringTable(TableData._5752_AppSys00100_Title);
      // Each known server code gets its own message, and each message is formatted with the
      // campaign name.
      switch (result) {
        case ServerApiResult.GAMEAPIRESULT_OK:
          message = string.Format(GetStringTable(TableData._5756_WEB_CAMPAIGNAPPLY_COMPLETE), element.name);
          break;

        case ServerApiResult.GAMEAPIRESULT_CAMPAIGN_OUT_OF_TERM:
          message = string.Format(GetStringTable(TableData._5767_WEB_APPERRORMESSAGE01), element.name);
          break;

        case ServerApiResult.GAMEAPIRESULT_CAMPAIGN_INVALID_LANGUAGE:
          message = string.Format(GetStringTable(TableData._5768_WEB_APPERRORMESSAGE02), element.name);
          break;

        case ServerApiResult.GAMEAPIRESULT_CAMPAIGN_DUPLICATION:
          message = string.Format(GetStringTable(TableData._5770_WEB_APPERRORMESSAGE04), element.name);
          break;

        default:
          message = string.Format(GetStringTable(TableData._5757_WEB_CAMPAIGNAPPLY_FAILED), element.name);
          break;
      }

      var okWindow = OkWindowExec.Create(null, title, message);
      yield return new WaitWhile(() => okWindow);
    }

    // The flag is cleared before the refresh, but the window stays hidden until the refresh ends,
    // so no click can reach it meanwhile.
    isExecuting = false;
    CommonUtilBase.CreateConnectDialog();
    // The refresh shows the new applied state, and SetElements selects the first bar again, so the
    // earlier selection is lost.
    yield return UpdateCampaignList();
    CommonUtilBase.DeleteConnectDialog();
    window.gameObject.SetActive(true);
  }


  /// <summary>
  /// キャンペーンの説明文を取得する
  /// </summary>
  /// <param name="element"></param>
  /// <returns></returns>
  public static string CreateDetailText(CampaignElement element) {
    // Builds the detail text in this order: date heading, description, detail heading, a blank
    // line, period heading, a "start ～ end" line, then the entry heading and the tutorial-clear
    // condition.
    var tmp = new StringBuilder();

    tmp.AppendLine(GetStringTable(TableData._5760_WEB_CAMPAIGN_DATE));
    tmp.AppendLine(element.description);
    tmp.Append(string.Empty);
    tmp.AppendLine(GetStringTable(TableData._5759_WEB_CAMPAIGN_DETAIL));

    tmp.AppendLine(string.Empty);
    tmp.AppendLine(GetStringTable(TableData._5761_WEB_PERIOD));
    tmp.Append(string.Empty);
    tmp.AppendFormat("{0} ～ {1}", element.startDate, element.endDate);
    tmp.AppendLine(string.Empty).AppendLine();

    tmp.AppendLine(GetStringTable(TableData._5762_WEB_ENTRY_DATE));
    tmp.Append(string.Empty);

    // When both tutorial dates are non-empty the range format is used; when only the end date is
    // set the end-only format is used; otherwise the entry line stays blank. For example, an empty
    // start with an end date set uses the end-only format.
    if (!string.Empty.Equals(element.startTutorialCleardDate) && !string.Empty.Equals(element.endTutorialCleardDate)) {
      tmp.AppendFormat(GetStringTable(TableData._5765_WEB_END_TUTORIAL), element.startTutorialCleardDate, element.endTutorialCleardDate);
    } else if (!string.Empty.Equals(element.endTutorialCleardDate)) {
      tmp.AppendFormat(GetStringTable(TableData._5763_WEB_ENDTUTORIAL_DATE), element.endTutorialCleardDate);
    }
    tmp.AppendLine(string.Empty);

    return tmp.ToString();
  }
}
