/*
 * Builds a modal guild search dialog. The caller passes a callback, a starting keyword and a z
 * depth to Init. The Search, Reset and Back buttons and the back key each send their ButtonAction
 * to that callback, with the typed name sent only for Search, and then destroy the dialog at once.
 * The search button is greyed out and its collider turned off while the name input is empty. This
 * state is checked on enable, at Start and on each input submit. Start applies the z stored by
 * Init again, so a depth of 0 is used if Init has not run by then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SiegeAllianceGuildSearchDialog : UiPanelControl
{
    public enum ButtonAction
    {
        Back,
        Search,
        Reset
    }

    [SerializeField]
    private UIInput m_NameInput;
    [SerializeField]
    private GameObject m_SearchButton;

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_TapMessageLabel;

    [SerializeField]
    private UILabel m_SearchButtonLabel;
    [SerializeField]
    private UILabel m_ResetButtonLabel;
    [SerializeField]
    private UILabel m_BackButtonLabel;
    [SerializeField]
    private GameObject m_BackGround;

    private UISlicedSprite m_SearchButtonBack;

    private float modalPosZ; // method: Initから渡す値を参照するために記録しておく

    /// <summary>
    /// Every handler checks this for null, so a dialog that never got Init still closes but
    /// notifies no one.
    /// </summary>
    private System.Action<ButtonAction, string> btnAction;

    public void Init(System.Action<ButtonAction, string> btnAct, string selectedKeyword, float z)
    {
        btnAction = btnAct;

        m_NameInput.text = selectedKeyword;
        this.modalPosZ = z;
        this.SetModal(z);
    }

    protected override void Awake()
    {
        base.Awake();
        // Needs a child named BackImage under the search button; if none exists, Find returns null
        // and this line throws.
        m_SearchButtonBack = m_SearchButton.transform.Find("BackImage").GetComponent<UISlicedSprite>();
        this.SetFocus();
    }

	IEnumerator Start()
    {
        this.m_TitleLabel.text          = StringTable.GetStringTable((StringTable.TableData.SSID__GUILD_SEARCH));
        this.m_TapMessageLabel.text     = StringTable.GetStringTable((StringTable.TableData.SSID__TAP_GUILDNAME_AMBIGUOUS_SEARCH));
        this.m_SearchButtonLabel.text   = StringTable.GetStringTable((StringTable.TableData.SSID__SEARCH));
        this.m_ResetButtonLabel.text    = StringTable.GetStringTable((StringTable.TableData.SSID__RESET));
        this.m_BackButtonLabel.text     = StringTable.GetStringTable((StringTable.TableData.SSID__BACK));

        this.SetModal(this.modalPosZ);
        // Called directly so the search button state matches the keyword that Init placed in the
        // input.
        this.OnEnable();
        yield return null;
    }

    void  OnEnable()
    {
        if(string.IsNullOrEmpty(this.m_NameInput.text))
        {
            this.m_TapMessageLabel.enabled  = true;
            this.m_SearchButtonLabel.color  = Color.gray;
            this.m_SearchButtonBack.color   = Color.black;
            // Turning off the collider is what blocks taps; the colors only show the state.
            this.m_SearchButton.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            this.m_TapMessageLabel.enabled  = false;
            this.m_SearchButtonLabel.color  = Color.white;
            this.m_SearchButtonBack.color   = Color.white;
            this.m_SearchButton.GetComponent<BoxCollider>().enabled = true;
        }
    }

    public override void OnChildClick(GameObject component)
    {
        string btnName = component.name;
        // Buttons are matched by GameObject name, so renaming them in the scene silently disables
        // these branches.
        if(btnName == "ResetButton")
        {
            if(this.btnAction != null)
                this.btnAction(ButtonAction.Reset, null);
            // The callback runs before the destroy, so it can still read the dialog.
            DestroyImmediate(this.gameObject, true);
        }
        else if(btnName == "SearchButton")
        {
            if(this.btnAction != null)
                this.btnAction(ButtonAction.Search, this.m_NameInput.text);
            DestroyImmediate(this.gameObject, true);
        }
        else if(btnName == "BackButton")
        {
            if(this.btnAction != null)
                this.btnAction(ButtonAction.Back, null);
            DestroyImmediate(this.gameObject, true);
        }
        else if(btnName == this.m_NameInput.gameObject.name)
        {
            // Only the hint is hidden here; the search button keeps its state until the next
            // submit re-runs OnEnable.
            this.m_TapMessageLabel.enabled = false;
        }
    }

    public override void OnBackKey()
    {
        if (this.btnAction != null)
            this.btnAction(ButtonAction.Back, null);
        DestroyImmediate(this.gameObject, true);
    }

    public override void OnChildSubmit(GameObject component)
    {
        this.OnEnable();
    }

    // フォーカス対象を取得する
    private void        SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
    }

    private List<GameObject>    GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();
        ret.Add(this.m_NameInput.gameObject);
        ret.Add(this.m_SearchButton);
        // The Reset and Back buttons are found through their labels' parents, so each label must
        // be a direct child of its button.
        ret.Add(this.m_ResetButtonLabel.transform.parent.gameObject);
        ret.Add(this.m_BackButtonLabel.transform.parent.gameObject);
        return ret;
    }

    public void SetModal(float modalPosZ)
    {
        float windowHeight = GameSystemBase.UIRootHeight;
        float windowWidth = GameSystemBase.UIRootWidth;
        //BACKGROUNDオブジェクトを若干大きく取っているので, ギリギリ移動限界を算出するように補正
        //(倍率はUIComponentがincognitoになっているのをいいことに, 調整でざっくり)。
        float maxWidth = windowWidth / this.m_BackGround.transform.localScale.x * 1.5f;
        // For example, a root height of 640 with a background scale of 1 gives a collider height
        // of 960.
        float maxHeight = windowHeight / this.m_BackGround.transform.localScale.y * 1.5f;
        this.m_BackGround.GetComponentInChildren<BoxCollider>().size = new Vector3(maxWidth, maxHeight, 1.0f);
        Vector3 pos = this.transform.position;

        Vector3 localScale = this.transform.lossyScale;
        // Only z changes. For example, a modalPosZ of -10 with a world z scale of 0.002 gives a
        // world z of -0.02, while x and y stay where they were.
        pos.z = modalPosZ * localScale.z;

        this.transform.position = pos;
    }
}
