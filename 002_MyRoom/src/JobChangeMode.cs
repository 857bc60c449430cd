/*
 * Runs a job-change screen: it lists candidate jobs, previews the chosen job on a model avatar
 * that cycles through the job's default skills, and on confirmation asks the server to change the
 * job and then re-syncs equipment, shortcuts and the avatar. Create then Init set it up, Start
 * builds the window and wires panel events, and selection, skill clicks, the per-frame skill loop
 * and the confirm coroutines all go through the shared isExecuting flag, which blocks input while
 * an async step runs. Results go back through resultAction(changed, equipStripped), after which
 * the component destroys itself.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

public class JobChangeMode : MonoBehaviour
{

    /// <summary>
    /// Only FirstChange and ReChange produce a job list and react to the Okay button; for Second,
    /// GetDispJobList returns null and OnClickOkayButton does nothing.
    /// </summary>
    public enum Mode { FirstChange, ReChange, Second }

    /// <summary>
    /// Set once by CreateWindow; every panel property below reads through it, so CreateWindow must
    /// run before any of them is used.
    /// </summary>
    PreviewJobChangeWindow window { get; set; }

    protected virtual SkillAvatarPreview avatarPreview { get { return window.avatarPreview; } }
    protected virtual JobChangeButtonPanel buttonPanel { get { return window.buttonPanel; } }
    protected virtual JobSkillSelectPanel skillPanel { get { return window.skillPanel; } }
    protected virtual JobDescriptionPanel descriptionPanel { get { return window.descriptionPanel; } }
    protected virtual JobSelectPanel selectPanel { get { return window.selectPanel; } }

    public Mode mode { get; private set; }
    public JobElement currentJobElement { get; private set; }
    public int currentJobNo { get { return currentJobElement.id; } }
    public JobElement selectedJobElement { get; private set; }
    public int selectedJobNo { get { return selectedJobElement.id; } }

    /// <summary>
    /// イベント条件を満たしたスキルリストを持った保存用リスト
    /// </summary>
    private List<SkillTreeNodeElement> currentSkillList { get; set; }
    /// <summary>
    ///最後に発動したスキルを保持する
    /// </summary>
    private SkillTreeNodeElement lastInvokeSkill { get; set; }
    /// <summary>
    /// ヘルプ情報を保持する
    /// </summary>
    private HelpBookElement helpBookElement { get; set; }
    /// <summary>
    /// スキルローディング済みリスト
    /// </summary>
    private List<SkillTreeNodeElement> effectLoadedSkillList { get; set; }

    /// <summary>
    /// Holds the running SkillEffectLoadAndInvoke coroutine; while it is non-null, LoopSkillUpdate
    /// does not advance to the next skill.
    /// </summary>
    private Coroutine effectLoadTask { get; set; }
    /// <summary>
    /// First argument is whether the job changed, second whether the server reported equipment was
    /// taken off; called at most once before this object is destroyed.
    /// </summary>
    private Action<bool, bool> resultAction { get; set; }

    private JobWindowManager jobWindowManager { get { return JobWindowManager.instance; } }
    private EffectManager effectManager { get { return SceneManager.effectManager; } }

    /// <summary>
    /// 表示状態
    /// </summary>
    private bool visible { get { return window.visible; } set { window.visible = value; } }
   /// <summary>
   /// 処理中はtrue
   /// </summary>
    private bool isExecuting { get; set; }

    /// <summary>
    /// Awake runs inside AddComponent, but Start runs later, so Init must be called on the returned
    /// component before Start, because Start reads mode and currentJobNo.
    /// </summary>
    public static JobChangeMode Create()
    {
        var obj = new GameObject(Module.gxp<string>(3601985979u));
        GameObject obj1 = obj;
        // Passing false keeps the local transform values instead of preserving world position
        // under the UI root.
        obj1.transform.SetParent(GameSystemBase.UIRoot.transform, false);
        return obj.AddComponent<JobChangeMode>();
    }

    public void Init(Action<bool, bool> resultAction, Mode mode, int currentJobNo)
    {
        this.resultAction = resultAction;
        this.mode = mode;
        // currentJobNo reads through this element, so a job id that the table cannot find leaves
        // later reads of currentJobNo without an element to read from.
        currentJobElement = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(currentJobNo);
    }

    void Awake()
    {
        currentSkillList = new List<SkillTreeNodeElement>();
        effectLoadedSkillList = new List<SkillTreeNodeElement>();

        CommonApiBase.AddDeleteUIObject(gameObject);
    }

    void Start()
    {
        CreateWindow();

        // For the first listed job, OnSelectJob fills the skill, select and description panels;
        // with a null or empty list nothing is selected and selectedJobElement stays null, which
        // makes the Okay button do nothing.
        JobElement[] dispJobList = GetDispJobList(mode, currentJobNo);
        if (dispJobList != null)
        {
            if (dispJobList.Length > 0)
            {
                selectPanel.SetJobList(dispJobList);
                // OnSelectJob returns at once if the preview model is not yet marked as loaded, in
                // which case no job is selected here.
                OnSelectJob(dispJobList[0]);
            }
        }

        SetHelpBookElement();

        RegistEvent();

        avatarPreview.ResetPreviewCamera(new Rect(0, 0, 1, 1));

        window.SetFocus();
    }

    void Update()
    {
        LoopSkillUpdate();
    }

    void OnDestroy()
    {
        UnregistEvent();

        // The window was instantiated under the UI root rather than under this object, so it has
        // to be destroyed explicitly.
        if (window) Destroy(window.gameObject);
    }

    protected virtual void CreateWindow()
    {
		GameObject winObj = null;
        UnityEngine.Object prfab = Resources.Load(Module.gxn<string>(1938514254u));
        {
            // The instance is parented under the UI root, not under this component's object.
            winObj = (GameObject)Instantiate(prfab);

            prfab = null;

            Transform trans = winObj.transform;
            {
                trans.SetParent(GameSystemBase.UIRoot.transform, false);
            }
        }
        window = winObj.GetComponent<PreviewJobChangeWindow>();
    }

    protected virtual void RegistEvent()
    {
        selectPanel.onSelectJob.AddListener(OnSelectJob);
        skillPanel.onClickSkillIcon.AddListener(OnClickSkillButton);
        buttonPanel.onBackButtonClick.AddListener(OnClickCancelButton);
        buttonPanel.onOkayButtonClick.AddListener(OnClickOkayButton);
        buttonPanel.onHelpButtonClick.AddListener(OnClickHelpButton);
        window.onBackKey.AddListener(OnClickCancelButton);
    }

    protected virtual void UnregistEvent()
    {
        // Unity's overloaded null check: if the window is already destroyed there is nothing left
        // to unhook.
        if (!window) return;

        if (selectPanel) selectPanel.onSelectJob.RemoveListener(OnSelectJob);
        if (skillPanel) skillPanel.onClickSkillIcon.RemoveListener(OnClickSkillButton);
        if (buttonPanel) buttonPanel.onBackButtonClick.RemoveListener(OnClickCancelButton);
        if (buttonPanel) buttonPanel.onOkayButtonClick.RemoveListener(OnClickOkayButton);
        if (buttonPanel) buttonPanel.onHelpButtonClick.RemoveListener(OnClickHelpButton);
        // Ends the preview and destroys the preview object here, so it is torn down along with the
        // listeners.
        if (avatarPreview) avatarPreview.PreviewEnd();
        if (avatarPreview) Destroy(avatarPreview.gameObject);
        window.onBackKey.RemoveListener(OnClickCancelButton);
    }

    /// <summary>
    /// 転職先の一覧を返す
    /// </summary>
    /// <param name="mode">転職モード種別</param>
    /// <param name="currentJobNo">転職元のジョブNo</param>
    /// <returns></returns>
    private JobElement[] GetDispJobList(Mode mode, int currentJobNo)
    {
        if (mode == Mode.FirstChange)
        {
            // Jobs whose former job is the current one, i.e. the next step up from it.
            return GlobalResources.GLOBAL_RESOURCES.jobData.FindElementsByFormer(currentJobNo);
        }

        if (mode == Mode.ReChange)
        {
            // 自分の条件を取得
            var jobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(currentJobNo);

            // 転職条件を満たす親となる転職先を取得
            int preLoadJob = 0;
            // When the current job is not found, former id 0 is used for the sibling search.
            if (jobInfo != null) preLoadJob = jobInfo.formerJobId;
            var jobList = GlobalResources.GLOBAL_RESOURCES.jobData.FindElementsByFormer(preLoadJob);
            
            //自分以外を除いた一覧を返す
            return Array.FindAll(jobList, element => element.id != currentJobNo);
        }

        return null;
    }

    /// <summary>
    /// ジョブ選択された時に走る処理
    /// </summary>
    /// <param name="element"></param>
    private void OnSelectJob(JobElement element)
    {
        // 処理中ならば処理を流さない
        if (isExecuting) return;

        // Selection is ignored while the previous preview model is still loading, so rapid clicks
        // cannot start overlapping loads.
        if (!avatarPreview.ModelLoadEnd) return;

        currentSkillList = GetDispSkillList(element.id);

        if (effectLoadTask != null)
        {
            StopCoroutine(effectLoadTask);
            effectLoadTask = null;
        }

        // Set before the coroutine starts so panel events fired by the calls below are blocked;
        // PreviewLoadTask clears it when the model and first effect are ready.
        isExecuting = true;
        // This coroutine is not stored in effectLoadTask, so OnClickSkillButton cannot stop it;
        // isExecuting blocks that path until it ends.
        StartCoroutine(PreviewLoadTask(element, currentSkillList));

        //スキルボタンに状態を通知
        skillPanel.SetSkills(currentSkillList);
        selectPanel.SetSelect(element);
        descriptionPanel.SetJobInfo(element);
        selectedJobElement = element;
    }

    private void OnClickOkayButton()
    {
        // 処理中ならば処理を流さない
        if (isExecuting) return;

        // Null when no job was ever selected, e.g. an empty list or Second mode.
        if (selectedJobElement == null) return;

        //通常モードならば転職実行確認ダイアログへ
        if (mode == Mode.FirstChange)
        {
            StartCoroutine(JobFirstChangeExec());
        }

        //再転職モードならば転職実行へ
        if (mode == Mode.ReChange)
        {
            StartCoroutine(JobRechangeExec());
        }
    }

    private void OnClickCancelButton()
    {
        // 処理中ならば処理を流さない
        if (isExecuting) return;

        // Blocks every other handler between here and destruction so no second result is sent.
        isExecuting = true;

        resultAction(false, false);

        Destroy(gameObject);
    }

    private void OnClickHelpButton()
    {
        // 処理中ならば処理を流さない
        if (isExecuting) return;

        if (helpBookElement == null) return;

        isExecuting = true;

        window.visible = false;

        // The callback restores visibility and input once the help content closes.
        HelpContentExec.Create(res => { isExecuting = false; window.visible = true; }, helpBookElement);
    }

    private void OnClickSkillButton(SkillTreeNodeElement element)
    {
        // 処理中ならば処理を流さない
        if (isExecuting) return;

        //スキル一覧と選択状態の表示
        skillPanel.SetSelect(element);

        //前に動いているコルーチンを終了
        if (effectLoadTask != null)
        {
            StopCoroutine(effectLoadTask);
            effectLoadTask = null;
        }

        // The first click on a skill loads its effects and then plays it; later clicks play it at
        // once from the loaded list.
        if (!effectLoadedSkillList.Contains(element))
        {
            effectLoadTask = StartCoroutine(SkillEffectLoadAndInvoke(element));
        }
        else
        {
            InvokeSkill(element);
        }
    }

    /// <summary>
    /// 一次クラスからの転職
    /// </summary>
    /// <returns></returns>
    private IEnumerator JobFirstChangeExec()
    {
        // 処理中ならば処理を流さない
        if (isExecuting) yield break;

        // OnClickOkayButton already returned if this was true, so the check above only guards
        // against a second start; setting it here blocks input until every branch below clears it
        // or destroys the object.
        isExecuting = true;

        GameObject confirmDlg = null;
        GameObject resultDlg = null;

        //クラスチェンジ可能か問い合わせ。
        //YesNo
        bool result = false;

        // The dialog's callback writes result; the loop below waits until the dialog is hidden or
        // destroyed, and result stays false if no answer was given.
        confirmDlg = CreateFirstChangeConfirmDialog(res => { result = res; });

        while (confirmDlg && confirmDlg.activeSelf) yield return null;

        Destroy(confirmDlg);

        //true:yes 
        //      クラスを変更する処理
        //false:no
        //      Close
        if (!result)
        {
            isExecuting = false;

            yield break;
        }

        CommonUtilBase.CreateConnectDialog();

        //選択実行

        bool equipStripped = false;
        // Starts as failure so that, if the callback never sets it, the failure branch runs.
        ServerApiResult changeResult = ServerApiResult.GAMEAPIRESULT_FAIL;

        yield return CommonApi.JobChangeStart((apiResult, _takeOff) =>
        {
            changeResult = apiResult;
            // equipStripped is true only when the server's take-off value is exactly 1; it becomes
            // the second argument of resultAction.
            equipStripped = _takeOff == 1;
        }, selectedJobNo);

        //結果で展開
        if (changeResult != ServerApiResult.GAMEAPIRESULT_OK)
        {
            // Even on failure the avatar is rebuilt from fresh equipment and inventory data before
            // the error dialog appears.
            yield return CommonUtilBase.StartCoroutine(JobChangeFailureTask(selectedJobNo));

            CommonUtilBase.DeleteConnectDialog();

            // The job window is hidden while the error dialog is up and shown again after it
            // closes.
            visible = false;

            resultDlg = CreateFirstChangeFailDialog();

            while (resultDlg.activeSelf) yield return null;

            Destroy(resultDlg);

            visible = true;
            isExecuting = false;
            yield break;
        }

        // The avatar, shortcuts and weapons are refreshed before the caller hears of success.
        yield return CommonUtilBase.StartCoroutine(JobChangeSuccessTask(selectedJobNo));

        CommonUtilBase.DeleteConnectDialog();

        JobWindowManager.instance.jobName = selectedJobElement.name;

        resultAction(true, equipStripped);

        Destroy(gameObject);
    }

    /// <summary>
    /// 一次クラスからの転職の問合せダイアログメッセージの生成関数
    /// </summary>
    /// <param name="res">yes/no応答</param>
    /// <returns></returns>
    private GameObject CreateFirstChangeConfirmDialog(Action<bool> res)
    {
        var obj = CommonApiBase.CreateUi(Module.gxl<string>(3341118687u), Module.gxn<string>(2636676844u));
        {
            YesNoWindow window = obj.AddComponent<YesNoWindow>();
            {
                //確認ダイアログを生成する
                //不変パーツを書き換え
                window.SetModal();
                // The body is the selected job's name formatted into one text entry, then a fixed
                // string, a second text entry and another fixed string.
                window.SetText(jobWindowManager.textDictionary[9],
                    string.Format(jobWindowManager.textDictionary[11], selectedJobElement.name)
                    + Module.gxo<string>(3070061683u)
                    + jobWindowManager.textDictionary[12]
                    + Module.gxn<string>(2294942150u));

                window.SetButtonText(jobWindowManager.textDictionary[10], jobWindowManager.textDictionary[34]);

                window.ResFunc = res;
            }
        }
        return obj;
    }

    /// <summary>
    /// 一次クラスからの転職の失敗通知ダイアログメッセージの生成関数
    /// </summary>
    /// <returns></returns>
    private GameObject CreateFirstChangeFailDialog()
    {
        var obj = CommonApiBase.CreateUi(Module.gxo<string>(3310789000u), Module.gxn<string>(4023869477u));
        {
            OKWindow window = obj.AddComponent<OKWindow>();
            {
                //確認ダイアログを生成する
                //不変パーツを書き換え
                window.SetModal();
                window.SetText(jobWindowManager.textDictionary[13], jobWindowManager.textDictionary[14]);
            }
        }
        return obj;
    }

    /// <summary>
    /// 再転職リクエスト
    /// </summary>
    /// <returns></returns>
    private IEnumerator JobRechangeExec()
    {
        // 処理中ならば処理を流さない
        if (isExecuting) yield break;

        isExecuting = true;

        GameObject confirmDlg = null;
        GameObject resultDlg = null;

        //クラスチェンジ可能か問い合わせ。
        //YesNo
        bool result = false;

        // Same confirm, wait and branch flow as JobFirstChangeExec, but for ReChange with a
        // different server call and dialog.
        confirmDlg = CreateRechangeConfirmDialog(res => { result = res; });

        while (confirmDlg && confirmDlg.activeSelf) yield return null;

        Destroy(confirmDlg);

        //true:yes 
        //       転職実行
        //false:no
        //       Close
        if (!result)
        {
            isExecuting = false;

            yield break;
        }

        bool equipStripped = false;
        ServerApiResult changeResult = ServerApiResult.GAMEAPIRESULT_FAIL;

        CommonUtilBase.CreateConnectDialog();

        //選択実行
        yield return CommonApi.BeginnerJobChangeStart((apiResult, _takeOff) =>
        {
            changeResult = apiResult;
            equipStripped = _takeOff == 1;
        }, selectedJobNo);

        //結果で展開
        if (changeResult != ServerApiResult.GAMEAPIRESULT_OK)
        {
            yield return CommonUtilBase.StartCoroutine(JobChangeFailureTask(selectedJobNo));

            CommonUtilBase.DeleteConnectDialog();

            visible = false;

            resultDlg = CreateRechangeFailDialog();

            while (resultDlg.activeSelf) yield return null;

            Destroy(resultDlg);

            visible = true;
            isExecuting = false;
            yield break;
        }

        yield return CommonUtilBase.StartCoroutine(JobChangeSuccessTask(selectedJobNo));

        CommonUtilBase.DeleteConnectDialog();

        resultAction(true, equipStripped);

        Destroy(gameObject);

        // The job name is assigned after resultAction and after Destroy is requested.
        JobWindowManager.instance.jobName = selectedJobElement.name;
    }
    
    /// <summary>
    /// 再転職の問合せダイアログメッセージの生成関数
    /// </summary>
    /// <param name="res">yes/no応答</param>
    /// <returns></returns>
    private GameObject CreateRechangeConfirmDialog(Action<bool> res)
    {
        var obj = CommonApiBase.CreateUi(Module.gxm<string>(109596958u), Module.gxm<string>(4168079698u));

        YesNoWindow window = obj.AddComponent<YesNoWindow>();
        {
            //確認ダイアログを生成する
            //不変パーツを書き換え
            window.ResFunc = res;
            window.SetModal();
        }
        string base_text;
        {
            // The old name comes from JobWindowManager's stored job number, not from this
            // component's currentJobNo.
            var befor = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(JobWindowManager.instance.jobNo);
            var after = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(selectedJobNo);

            base_text = string.Format(jobWindowManager.textDictionary[30], befor, after);
        }

        window.SetText(jobWindowManager.textDictionary[9],
            base_text
            + Module.gxn<string>(1841482025u)
            + jobWindowManager.textDictionary[31]
            + Module.gxm<string>(3709955212u));

        window.SetButtonText(jobWindowManager.textDictionary[10], jobWindowManager.textDictionary[34]);

        return obj;
    }

    /// <summary>
    /// 再転職の失敗通知ダイアログメッセージの生成関数
    /// </summary>
    /// <returns></returns>
    private GameObject CreateRechangeFailDialog()
    {
        var obj = CommonApiBase.CreateUi(Module.gxl<string>(3341118687u), Module.gxo<string>(928981991u));

        {
            OKWindow window = obj.AddComponent<OKWindow>();
            {
                //確認ダイアログを生成する
                //不変パーツを書き換え
                window.SetModal();
                window.SetText(jobWindowManager.textDictionary[13], jobWindowManager.textDictionary[14]);
            }
        }
        return obj;
    }

    /// <summary>
    /// 転職成功時に処理を行う
    /// </summary>
    /// <param name="jobNo">転職先の番号</param>
    /// <returns></returns>
    private IEnumerator JobChangeSuccessTask(int jobNo)
    {
        EquipListResponsePacket eqResPacket = null;
        InventoryListResponsePacket inventoryListResPacket = null;

        yield return CommonUtil.GetEquipList(listResult => { eqResPacket = listResult; });

        inventoryListResPacket = null;
        yield return CommonApi.GetInventoryItemListStart(listResult => { inventoryListResPacket = listResult; });
 
        // Default shortcuts for the new job, looked up by jobNo cast to byte; they replace the
        // shortcut data using the current bag contents.
        JobDefaultShortcutElement[] shortcutData = GlobalResources.GLOBAL_RESOURCES.jobDefaultShortcutData.Find((byte)jobNo);
        ShortCutManager.m_inst.SetShortcutData(inventoryListResPacket.inBag, shortcutData);

        // Uses the equip list fetched before the shortcuts were set; the refetch below picks up
        // any weapon it equips.
        yield return EquipUseWeapon(shortcutData, eqResPacket, inventoryListResPacket);

        eqResPacket = null;
        yield return CommonUtil.GetEquipList(listResult => { eqResPacket = listResult; });

        yield return AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst, eqResPacket, inventoryListResPacket.inBag);

        // After the avatar is rebuilt, the shortcut skills are checked against what was learned
        // and the skill boost list is reloaded.
        yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck();

        yield return PlayerController.inst.LoadSkillBoostList();
    }

    /// <summary>
    /// 転職失敗時に処理を行う
    /// </summary>
    /// <param name="jobNo">転職先の番号</param>
    /// <returns></returns>
    private IEnumerator JobChangeFailureTask(int jobNo)
    {
        EquipListResponsePacket eqResPacket = null;
        InventoryListResponsePacket inventoryListResPacket = null;

        yield return CommonUtil.GetEquipList(listResult => { eqResPacket = listResult; });
        yield return CommonApi.GetInventoryItemListStart(listResult => { inventoryListResPacket = listResult; });
        yield return AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst, eqResPacket, inventoryListResPacket.inBag);
    }

    /// <summary>
    /// ジョブ変更後にセットされた装備状態に対して武器を持っていなかったら武器を装備させる
    /// </summary>
    private IEnumerator EquipUseWeapon(IShortcutElement[] shortcutData, EquipListResponsePacket eqResPacket, InventoryListResponsePacket inventoryListResPacket)
    {
        // Nothing to do if the new job has no default shortcuts or none of them resolve to skills.
        if (shortcutData == null)
        {
            yield break;
        }

        SkillItemElement[] targetSkills = GetShortcutSkills(shortcutData);

        if (targetSkills.Length == 0)
        {
            yield break;
        }

        var rightType = PlayerController.inst.equip_weapon_category;
        var leftType = PlayerController.inst.left_weapon_type;
        var dualType = PlayerController.inst.dual_weapon_type;
        // If any shortcut skill works with the weapon types held now, equipment is left alone.
        if (CheckSkillCanUse(targetSkills, rightType, leftType, dualType))
        {
            yield break;
        }

        // Slot index 1 of the equip list is taken off first when it holds a non-zero item.
        if (eqResPacket.inEquipItemList[1] != 0)
        {
            var takeOffReqPct = new EquipTakeOffRequestPacket(eqResPacket.inEquipItemList[1]);
            EquipTakeOffResponsePacket equipTakeOffResPacket = null;
            yield return NetManager.inst.ExchangePacket<EquipTakeOffResponsePacket>(dst => equipTakeOffResPacket = dst, takeOffReqPct);

            // Only on this result code is the equip list fetched again before equipping.
            if (equipTakeOffResPacket.inResult == 16)
            {
                // 武器をはずしたら武器がないので今から装備します
                yield return CommonUtil.GetEquipList(obj => eqResPacket = obj);
            }
        }

        // ショートカットの武器
        leftType = 0;
        dualType = 0;
        // The bag search treats each weapon's subkind as the right-hand type, with the left and
        // dual types cleared to 0.
        InventoryListResponsePacket.Bag? equipItem = GetUseableWeaponFromBag(inventoryListResPacket.inBag, targetSkills, leftType, dualType);
        if (equipItem != null)
        {
            //装備への変更処理を投げてみる。
            yield return CommonUtil.ItemEquip(ret => { }, equipItem.Value, inventoryListResPacket.inBag, EquipPutOnRequestPacket.EquipPoint.WEAPON_MAIN, eqResPacket);
        }
    }

    /// <summary>
    /// ショートカットに設定されたスキルを詰め直した配列を取得
    /// </summary>
    /// <param name="elements"></param>
    /// <returns></returns>
    private SkillItemElement[] GetShortcutSkills(IShortcutElement[] elements)
    {
        List<SkillItemElement> shortcuts = new List<SkillItemElement>();

        SkillItemElement item;
        for (int i = 0; i < elements.Length; i++)
        {
            IShortcutElement element = elements[i];
            // Only entries with kind 1 are looked up as skill items; other kinds and ids missing
            // from skillItemData are skipped, so the result may be empty.
            if (element.kind != 1) continue;
            item = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(element.id);
            if (item == null) continue;

            shortcuts.Add(item);
        }

        return shortcuts.ToArray();
    }

    /// <summary>
    /// 指定した武器属性が設定されているスキルがあるかチェック
    /// </summary>
    /// <param name="targetSkills">調べるスキルの一覧</param>
    /// <param name="rightType">右武器の属性</param>
    /// <param name="leftType">左武器の属性</param>
    /// <param name="dualType">二刀流フラグ</param>
    /// <returns></returns>
    private bool CheckSkillCanUse(SkillItemElement[] targetSkills, byte rightType, byte leftType, byte dualType)
    {
        // True as soon as one skill accepts the given weapon types; an empty array gives false.
        for (int i = 0; i < targetSkills.Length; i++)
        {
            if (targetSkills[i].IsUsedSkill(rightType, dualType, leftType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 所持アイテムからスキルを使用できる武器を探し、見つかれば該当のアイテムを返す
    /// </summary>
    /// <param name="bags">所持アイテム情報</param>
    /// <param name="targetSkills">照合するスキルの武器属性</param>
    /// <param name="leftType">左手武器の置き換え検索時に渡す武器属性</param>
    /// <param name="dualType">置き換え検索時にVS専用武器かどうかを渡す</param>
    /// <returns></returns>
    private InventoryListResponsePacket.Bag? GetUseableWeaponFromBag(InventoryListResponsePacket.Bag[] bags, SkillItemElement[] targetSkills, byte leftType, byte dualType)
    {
        ItemElement element;
        // Returns the first match in bag order; items missing from itemData and non-weapons are
        // skipped, and null means no usable weapon was found.
        for (int i = 0; i < bags.Length; i++)
        {
            element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[i].itemNo);
            if (element == null)
            {
                continue;
            }

            if (!element.isWeapon)
            {
                continue;
            }

            if (!CheckSkillCanUse(targetSkills, (byte)element.itemsubKind, leftType, dualType))
            {
                continue;
            }

            return bags[i];
        }

        return null;
    }

    /// <summary>
    /// 対象のスキルを発動させてみる。
    /// </summary>
    /// <param name="element"></param>
    private void InvokeSkill(SkillTreeNodeElement element)
    {
        // モデル読込中ならば処理を流さない
        if (!avatarPreview.ModelLoadEnd) return;

        // lastInvokeSkill is what LoopSkillUpdate advances from; nothing is recorded while the
        // model is loading or for a null element.
        if (element != null)
        {
            avatarPreview.StartSkill(element.skillItem, 0);
            lastInvokeSkill = element;
        }
    }

    /// <summary>
    /// Runs every frame and plays the next skill only once the previous one finished and no load or
    /// action is pending, so the preview cycles the job's skills.
    /// </summary>
    private void LoopSkillUpdate()
    {
        // 処理中ならば回さない
        if (isExecuting) return;

        if (avatarPreview.isAttacking) return;

        if (lastInvokeSkill == null) return;

        if (effectLoadTask != null) return;

        if (currentSkillList == null) return;

        if (currentSkillList.Count == 0) return;

        int nextIndex;

        {
            int index = currentSkillList.IndexOf(lastInvokeSkill);

            // The last skill belongs to a previous job's list, so cycling stops until a skill of
            // the current list is played.
            if (index < 0) return;

            // Wraps around: with 3 skills, after index 2 the next is 0, after index 0 it is 1.
            if (index + 1 == currentSkillList.Count)
            {
                nextIndex = 0;
            }
            else
            {
                nextIndex = index + 1;
            }
        }

        // Goes through the click handler so the panel selection follows and unloaded effects are
        // loaded first.
        OnClickSkillButton(currentSkillList[nextIndex]);
    }

    /// <summary>
    /// 指定した職のジョブのスキルリストを返す
    /// </summary>
    /// <param name="jobNo">検索する職ジョブNo</param>
    /// <returns></returns>
    private List<SkillTreeNodeElement> GetDispSkillList(int jobNo)
    {
        // Skill tree nodes for this job only; the loop below picks from them in the order of the
        // job's default skill item numbers.
        List<SkillTreeNodeElement> jobSkillList = ((List<SkillTreeNodeElement>)GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList).FindAll(ele => { return ele.jobNo == jobNo; });
        List<SkillTreeNodeElement> hitSkillList = new List<SkillTreeNodeElement>();

        int[] jobSkillItemNos = GlobalResources.GLOBAL_RESOURCES.jobDefaultSkillData.Find((byte)jobNo);
        // A job without default skill data gets an empty list, which stops the skill loop.
        if (jobSkillItemNos == null)
        {
            return hitSkillList;
        }

        for (int i = 0; i < jobSkillItemNos.Length; i++)
        {
            SkillTreeNodeElement skill = null;
            {
                int itemNo = jobSkillItemNos[i];

                // The first node with that item number wins; a number with no node is dropped,
                // e.g. defaults [A, B, C] with nodes for A and C give [A, C].
                skill = jobSkillList.Find(ele => { return ele.skillItem.skill_item_no == itemNo; });
            }

            if (skill != null)
            {
                hitSkillList.Add(skill);
            }
        }

        return hitSkillList;
    }

    /// <summary>
    /// プレビューモデルの読込コルーチン
    /// </summary>
    /// <param name="element">表示する転職先の情報</param>
    /// <param name="skillList">表示する転職先のスキル対象情報</param>
    /// <returns></returns>
    private IEnumerator PreviewLoadTask(JobElement element, List<SkillTreeNodeElement> skillList)
    {
        isExecuting = true;

        CommonUtilBase.CreateConnectDialog();

        //プレビュー用で表示する装備情報を取得
        JobExampleAvatarElement jea = GlobalResources.GLOBAL_RESOURCES.jobExampleAvatarData.Find((byte)element.id);

        // Jobs without an example avatar are previewed with an empty avatar display.
        AvatarDisplay avatarData = jea == null ? AvatarDisplay.CreateNull() : jea.avatarDisplay;

        //表示停止
        window.previewVisible = false;

        avatarPreview.PreviewStart(avatarData);

        //モデル表示完了待ち
        yield return new WaitUntil(() => { return avatarPreview.ModelLoadEnd; });

        CommonUtilBase.DeleteConnectDialog();

        //1個目のスキルのエフェクト表示を開始
        if (skillList.Count > 0 && !effectLoadedSkillList.Contains(skillList[0]))
        {
            yield return SkillEffectLoadTask(skillList[0]);
        }

        window.previewVisible = true;//表示開始

        // Plays whatever the skill panel reports as selected at this point, which may differ from
        // skillList[0].
        InvokeSkill(skillPanel.selectedSkillElement);

        isExecuting = false;
    }

    /// <summary>
    /// スキルに必要なエフェクトを読み込んで再生して使用可
    /// </summary>
    /// <param name="element">実行するスキル</param>
    /// <returns></returns>
    private IEnumerator SkillEffectLoadAndInvoke(SkillTreeNodeElement element)
    {
        isExecuting = true;

        yield return SkillEffectLoadTask(element);

        InvokeSkill(element);

        isExecuting = false;

        // Cleared last so LoopSkillUpdate, which waits on this field, resumes only after the skill
        // has started.
        effectLoadTask = null;
    }

    /// <summary>
    /// スキルに必要なエフェクトを読み込んで保持して使用可
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    private IEnumerator SkillEffectLoadTask(SkillTreeNodeElement element)
    {
        //実際につかっているスキルのエフェクトのみ対象
        ItemElement _org_rightweapon = GlobalResources.GLOBAL_RESOURCES.itemData.find(avatarPreview.PreviewModel.GetAvatar.rightweapon_id_org);
        ItemElement _org_leftweapon = GlobalResources.GLOBAL_RESOURCES.itemData.find(avatarPreview.PreviewModel.GetAvatar.leftweapon_id_org);

        int _org_right_weapon_type = _org_rightweapon == null ? 0 : _org_rightweapon.itemsubKind;
        int _org_left_weapon_type = _org_leftweapon == null ? 0 : _org_leftweapon.itemsubKind;

        List<EffectElement> effectList = GetEffectElementsFromSkillTree(element, _org_right_weapon_type, _org_left_weapon_type);

        AvatarUtilBase.GraphicsQualityType quality = SceneManager.inst.GetEffectQualityType(-1);
        // Effects load one after another at the current effect quality; the skill is marked loaded
        // only after all of them finish.
        for (int i = 0; i < effectList.Count; i++)
            yield return effectManager.LoadEffectPrehabStart(effectList[i], quality);
        effectLoadedSkillList.Add(element);
    }

    private static List<EffectElement> GetEffectElementsFromSkillTree(SkillTreeNodeElement skill, int right_weapon_type, int left_weapon_type)
    {
        // Collects the skill's ids plus their derived skills for the given weapon types, then
        // gathers the effects those skills use.
        List<SkillElement> hit = SkillElement.GetSkillElementsAddDeriveSkills(skill.skillItem.GetSkillIds(), right_weapon_type, left_weapon_type);

        return SkillElement.GetEffectsBySkills(hit);
    }

    private static List<EffectElement> GetEffectElementsFromSkillTreeList(List<SkillTreeNodeElement> skillList, int right_weapon_type, int left_weapon_type)
    {
        // Skill ids are merged without duplicates before the same lookup as
        // GetEffectElementsFromSkillTree.
        List<string> skillIds = new List<string>();

        for (int i = 0; i < skillList.Count; i++)
        {
            SkillItemElement skillItem = skillList[i].skillItem;
            AddRangeUnique(skillIds, skillItem.GetSkillIds());
        }

        List<SkillElement> hit = SkillElement.GetSkillElementsAddDeriveSkills(skillIds, right_weapon_type, left_weapon_type);

        return SkillElement.GetEffectsBySkills(hit);
    }

    /// <summary>
    /// ヘルプを保持
    /// </summary>
    private void SetHelpBookElement()
    {
        //共通のヘルプIDを取得
        var tempInviteElementWindow = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.JobChangeWindow);
        if (tempInviteElementWindow != null)
        {
            // A disabled entry hides the help button but the help book is still looked up; the
            // button is also hidden whenever no help book is found.
            if (tempInviteElementWindow.Value.isEnable == false) buttonPanel.helpButton.SetActive(false);
            helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(tempInviteElementWindow.Value.help_book_id);
        }

        if (helpBookElement == null) buttonPanel.helpButton.SetActive(false);
    }

    /// <summary>
    /// 重複しないように配列を回して追加する
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="inst"></param>
    /// <param name="target"></param>
    private static void AddRangeUnique<T>(List<T> inst, IList<T> target)
    {
        // Keeps the first occurrence and also skips repeats inside target: inst [a] with target
        // [a, b, b] becomes [a, b].
        for (int i = 0; i < target.Count; i++)
        {
            if (inst.Contains(target[i])) continue;
            inst.Add(target[i]);
        }
    }
}
