/*
 * Shows a confirmation dialog for pet synthesis and, once confirmed, asks the server to merge the
 * material pets into the base pet. Create instantiates the prefab and passes the base pet,
 * materials, experience and cost to Init. Init fills in the labels and adds the material UIDs to a
 * list that Awake must already have created. Clicks arrive through OnChildClick and run as a
 * coroutine keyed on the clicked object's name. A successful merge refetches the pet list and
 * opens a result window, and OK reaches the caller only when that window closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PetSynthesisConfirmWindow : UiPanelControl
{
    [SerializeField]    UILabel m_TitleLabel;
    [SerializeField]    UILabel m_SynthesisButtonLabel;
    [SerializeField]    UILabel m_CancelButtonLabel;

    // 対象ラベル
    [SerializeField]    UILabel m_BaseTextLabel;
    [SerializeField]    UILabel m_MaterialPetTextLabel;
    [SerializeField]    UILabel m_CostTextLabel;
    [SerializeField]    UILabel m_CostLabel;

    // テキスト
    [SerializeField]    UILabel m_TextLabel;

    // 対象ペットバー
    [SerializeField]    SynthesisPetBar m_BasePetBar;

    // 素材ペットの説明パネル
    [SerializeField]    ItemDescPanel m_MaterialPetDescPanel;




    PetData m_BasePetData;  // 対象
    List<long> m_MatPetUidList;     // 素材ペットのUIDリスト

    UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Stays null until Init runs, and every path that reports a result calls it without a check,
    /// so the window expects to be built through Create.
    /// </summary>
    Action<GameConstants.WindowResult> m_Result = null;




    public PetSynthesisConfirmWindow()
    {
    }


    /// <summary>
    /// Builds the window from its prefab and initializes it in one step; exp goes to the base pet
    /// bar's level calculation, and cost is displayed exactly as given.
    /// </summary>
    public static PetSynthesisConfirmWindow Create(
            Action<GameConstants.WindowResult>  result,
            PetData                 data,
            List < PetData >        list,
            int                     exp,
            string                  cost)
    {
        var window = CommonApi.CreateUi(
            "PetSynthesisConfirmWindow",
            "Prefab/UiPanelControl/PetSynthesisConfirmWindow").GetComponent<PetSynthesisConfirmWindow>();

        window.Init(result, data, list, exp, cost);
        return window;
    }

    void Init(
            Action<GameConstants.WindowResult>  result,
            PetData                             data,
            List<PetData>                       list,
            int                                 exp,
            string                              cost)
    {
        m_Result = result;

        m_BasePetData = data;
        m_BasePetBar.PetData = data;
        m_BasePetBar.CalculateSynthesisLv(exp);

        m_CostLabel.text = cost;

        // Each material appends its name, the level label, its level and a closing table string to
        // whatever text the panel already holds, so two materials give two back-to-back entries;
        // the UIDs are kept in list order for the server call.
        foreach(var data_elem in list) {
            var pets_elem = GlobalResources.GLOBAL_RESOURCES.petsData.find(data_elem.pet_no);
            m_MaterialPetDescPanel.DescText = m_MaterialPetDescPanel.DescText+pets_elem.pet_name+ StringTable.GetStringTable(StringTable.TableData.Lv) + data_elem.st_lv + StringTable.GetStringTable(StringTable.TableData.PetListSoufu);

            m_MatPetUidList.Add(data_elem.pet_uid);
        }
    }


    protected override void Awake()
    {
        base.Awake();

        // Created here rather than in Init because Init only appends to it.
        m_MatPetUidList = new List<long>();

        // 文字列登録
        m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.PetSynthesisConfirmWindowTitle);
        m_SynthesisButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PetSynthesisButton);
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Cancel);

        m_CostTextLabel.text = StringTable.GetStringTable( StringTable.TableData.PetSynthesisConfirmWindowCostLabel);

        m_BaseTextLabel.text = StringTable.GetStringTable( StringTable.TableData.PetSynthesisConfirmWindowBaseLabel);
        m_MaterialPetTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PetSynthesisConfirmWindowMaterialLabel);

        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PetSynthesisConfirmWindowMessage);


        // Focus is built here in Awake, before Init has run.
        SetFocus();
    }


    /// <summary>
    /// 子要素が押された
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component) );
    }


    IEnumerator OnClickTask(GameObject component)
    {
        // The button is matched by its GameObject name, so renaming SynthesisButton or
        // CancelButton in the prefab leaves that branch unreachable.
        var from                        = component.name;

        // 合成ボタン
        if(from == "SynthesisButton") {

            CommonUtilBase.CreateConnectDialog();

            // Starts at None so that if the callback never sets it, the check below treats the
            // call as failed.
            ServerApiResult     apiRes          = ServerApiResult.None;
            bool                isGreatSuccess  = false;

            yield return CommonApi.PetMixStart(
                (arg1, critical_suc) => {
                    apiRes = arg1;
                    isGreatSuccess = critical_suc;
                },
                m_BasePetData.pet_uid,
                m_MatPetUidList.ToArray());

            if (apiRes != ServerApiResult.GAMEAPIRESULT_OK)
            {
                // エラー表示
                if (apiRes == ServerApiResult.GAMEAPIRESULT_FAIL)
                {
                    OkWindowExec.Create(
                        (res) => { },
                        StringTable.GetStringTable(StringTable.TableData.PetSynthesisFailedTitle),
                        StringTable.GetStringTable(StringTable.TableData.PetSynthesisFailedMessage2));
                }
                else
                {
                    OkWindowExec.Create(
                        (res) => { },
                        StringTable.GetStringTable(StringTable.TableData.PetSynthesisFailedTitle),
                        StringTable.GetStringTable(StringTable.TableData.PetSynthesisFailedMessage));
                }
            }
            else
            {
                // Falls back to the pre-merge data if the refreshed list has no entry with the
                // base pet's UID.
                PetData             after_pet       = m_BasePetData;

                // ペット登録再要求
                yield return CommonApi.PetListingStart(
                    (arg1) => {   // 成功
                        PetData[]       data = arg1;

                        foreach(var chk_data in data) {
                            if(m_BasePetData.pet_uid == chk_data.pet_uid) {
                                after_pet = chk_data;
                            }
                        }
                    });

                CommonUtilBase.DeleteConnectDialog();

                // The result window gets both the old and the refreshed pet data; OK is reported
                // and this window destroyed only when it closes.
                PetSynthesisResultWindow.Create(
                    (res ) =>
                    {   // 閉じる
                        m_Result(GameConstants.WindowResult.OK);
                        Destroy(gameObject);
                    }, m_BasePetData, after_pet, isGreatSuccess);

                // 大成功か？
                if (isGreatSuccess)
                {
                    EffectManager.inst.StartExcellentSuccessEffect();
                }
                else
                {
                    EffectManager.inst.StartSuccessEffect();
                }

                UISoundManager.PlaySound(UISoundManager.SoundType.BuildUp);

                // Hidden rather than destroyed, so the object is still alive when the result
                // window's close callback runs.
                gameObject.SetActive(false);
            }

            // Runs after either branch, so the connecting dialog is also removed on the error
            // path.
            CommonUtilBase.DeleteConnectDialog();
        }
        // キャンセルボタン
        else if(from == "CancelButton") {
            m_Result.Invoke(GameConstants.WindowResult.Cancel);
            Destroy(gameObject);
        }
    }



    public override void OnBackKey()
    {
        // An open overlay takes the back key first; only when none exists is Cancel reported, and
        // unlike the cancel button this path leaves the window in place.
        if(OverlayUiPanelControl.isExist) {
            Destroy(FindObjectOfType<OverlayUiPanelControl>().gameObject);
            return;
        }

        m_Result.Invoke( GameConstants.WindowResult.Cancel);
    }


    /// <summary>
    /// 選択肢に初期フォーカス
    /// </summary>
    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.VERTICAL,
            gameObject);
        // The cancel key moves focus to the cancel button instead of closing; the button is the
        // parent of its label.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);
        };

    }


    /// <summary>
    /// フォーカスするオブジェクトのリスト
    /// </summary>
    /// <returns></returns>
    List<GameObject> GetFocusObjList()
    {
        // The order sets vertical navigation: material panel entries first, then synthesis, then
        // cancel.
        List<GameObject> list = new List<GameObject>();
        list.AddRange( m_MaterialPetDescPanel.GetFocusObjList() );
        list.Add(m_SynthesisButtonLabel.transform.parent.gameObject);

        list.Add(m_CancelButtonLabel.transform.parent.gameObject);
        return list;
    }


}
